/*
 * Runs each transform in list order, feeding each output into the next one. An empty list returns
 * the input unchanged.
 */
using System.Security.Cryptography;

namespace App.Text
{
	internal class ChainedTransform : StringValidator
	{
		private readonly System.Collections.Generic.IList<StringValidator> transformations;

		internal ChainedTransform(System.Collections.Generic.IList<StringValidator> transformations)
		{
			this.transformations = transformations;
		}

		internal override string Apply(string text)
		{
			string x = text;
			foreach (StringValidator transform in transformations)
				x = transform.Apply(x);
			return x;
		}
	}
}
