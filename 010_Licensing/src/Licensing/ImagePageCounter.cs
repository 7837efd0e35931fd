/*
 * Opens an image file with System.Drawing and returns the number of frames it holds along the page
 * dimension.
 */
using System.Drawing;

namespace Licensing
{
	internal static class ImagePageCounter
	{
		internal static int CountPages(
			string
				fileName)
		{
			var
				image =
					Image.FromFile(
					fileName);

			var
				pageCount =
					image.GetFrameCount(
					System.Drawing.Imaging.FrameDimension.Page);

			// Disposing releases the file handle that Image.FromFile keeps open for the life of
			// the image.
			image.Dispose();
			return
				pageCount;
		}
	}
}
