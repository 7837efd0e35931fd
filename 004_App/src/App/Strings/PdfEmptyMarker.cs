/*
 * Declares a class with no state and only a public parameterless constructor.
 */
namespace App.Strings
{
	internal class PdfEmptyMarker
	{

		public PdfEmptyMarker()
		{
		}
	}
}
