/*
 * OutputBuffer with a row buffer of the given size that also keeps a BitmapBuffer target.
 */
namespace App.Strings
{
	internal partial class SourceOutputBuffer : OutputBuffer
	{
		private BitmapBuffer bitmap;

		internal SourceOutputBuffer(BitmapBuffer target, int size) : base(size)
		{
			bitmap = target;
		}
	}
}
