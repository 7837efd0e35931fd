/*
 * Process-wide table mapping a Type to a title string; SetName overwrites, and GetName returns
 * null for a type never set.
 */
using System;
using System.Collections;
using System.Drawing.Design;

namespace App.Strings
{
	internal sealed class TypeNameRegistry
	{
		internal static string GetName(Type type)
		{
			return (string)TypeNameRegistry.names[type];
		}
		internal static void SetName(Type type, string title)
		{
			TypeNameRegistry.names[type] = title;
		}

		private static Hashtable names = new Hashtable();
	}
}
