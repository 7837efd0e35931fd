/*
 * Normalizes the text to the Unicode normalization form chosen at construction, using
 * string.Normalize.
 */
using System;
using System.Text;

namespace App.Text
{
	internal class NormalizationTransform : StringValidator
	{
		private readonly System.Text.NormalizationForm form;

		internal NormalizationTransform(System.Text.NormalizationForm form)
		{
			this.form = form;
		}

		internal override string Apply(string text)
		{
			return text.Normalize(this.form);
		}
	}
}
