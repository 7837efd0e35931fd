/*
 * Pairs a code value with its bit length; Empty is a shared entry with both set to zero.
 */
namespace App.Strings
{
	internal class CodeEntry
	{
		internal static readonly CodeEntry Empty = new CodeEntry(0, 0u);

		internal byte length;

		internal uint code;

		internal CodeEntry()
		{
		}

		internal CodeEntry(byte codeLength, uint codeValue)
		{
			length = codeLength;
			code = codeValue;
		}
	}
}
