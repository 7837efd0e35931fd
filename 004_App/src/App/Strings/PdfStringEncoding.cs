/*
 * Its cip and cio members are what PdfString.Value uses to decode hex bytes and literal text into
 * string values.
 */
namespace App.Strings
{
	internal class PdfStringEncoding
	{

		public PdfStringEncoding()
		{
		}
	}
}
