/*
 * Real number object parsed with the invariant culture, so '.' is the decimal separator in any
 * locale. NumberStyles.Float also allows a sign, an exponent and surrounding whitespace, so "-.5"
 * gives -0.5.
 */
using System.Globalization;

namespace App.Strings
{
	internal class PdfReal : PdfNumeric
	{
		private float value;

		internal PdfReal()
		{
			this.Kind = PdfObjectType.Float;
		}

		internal PdfReal(float value)
		{
			this.Kind = PdfObjectType.Float;
			this.value = value;
		}

		internal override bool TryParse(PdfTokenSource source)
		{
			return float.TryParse(source.ReadToken(), NumberStyles.Float, CultureInfo.InvariantCulture, out this.value);
		}
	}
}
