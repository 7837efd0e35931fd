/*
 * Exception for decode failures; DecodeBlock throws it when the bit window cannot be reloaded.
 */
using System;

namespace App.Strings
{
	internal class DecodeException : Exception
	{
		internal DecodeException()
		{
		}

		internal DecodeException(string message) : base(message)
		{
		}

		internal DecodeException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
