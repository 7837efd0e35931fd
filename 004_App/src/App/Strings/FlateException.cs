/*
 * An Exception subclass that only passes a message to the base constructor.
 */
using System;

namespace App.Strings
{
	internal class FlateException : Exception
	{
		internal FlateException(string message) : base(message)
		{
		}
	}
}
