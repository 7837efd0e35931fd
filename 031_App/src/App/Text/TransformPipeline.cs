/*
 * Owns a list of StringValidator transforms, created empty with each instance.
 */
using System.Security.Cryptography;

namespace App.Text
{
	internal class TransformPipeline
	{
		private readonly System.Collections.Generic.IList<StringValidator> transforms = new System.Collections.Generic.List<StringValidator>();
	}
}
