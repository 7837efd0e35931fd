using System;


namespace App.Text
{
	internal partial class IntegerParser
	{
		#region String representation of numbers

		private static byte[] zeroBytes = new byte[] { 48 }; // "0"

		private static byte[] minValueBytes = new byte[] { 45, 50, 49, 52, 55, 52, 56, 51, 54, 52, 56 }; // "-2147483648"

		private static byte[] digitBytes = new byte[] {
			48, 49, 50, 51, 52, 53, 54, 55, 56, 57 // "0123456789"
		};

		#endregion

		#region Static methods

		/// <summary>
		/// Throws FormatException whenever TryParseInt32 reports failure, so callers that need to handle bad
		/// input without an exception must call TryParseInt32 directly.
		/// </summary>
		internal static int ParseInt(string value)
		{
			int result;
			if (!TryParseInt32(value, out result))
				throw new FormatException();
			else
				return result;
		}

		#endregion

		internal delegate void ByteSegmentHandler(byte[] buffer, int offset, int length);

	}
}
