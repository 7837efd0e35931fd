/*
 * Defines an assembly-internal exception whose constructors pass the message, inner exception or
 * serialized data to Exception.
 */
using System;
namespace ColorConversion
{
	internal class AppException : Exception
	{
		internal AppException() { }
		internal AppException(string message) : base(message) { }
		/// <summary>
		/// Restores a serialized instance by handing info and context to the base constructor.
		/// </summary>
		internal AppException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
		internal AppException(string message, Exception innerException) : base(message, innerException) { }
	}
}
