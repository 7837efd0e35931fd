using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.ImageRendering
{
	/// <summary>
	/// Determines whether it is necessary to render the JPEG image based on image size.
	/// </summary>
	public class JpegRenderingRequirement : ImageSizeRenderingRequirement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="JpegRenderingRequirement"/> class.
		/// </summary>
		/// <param name="imageSize">Image size (in megapixels).</param>
		public JpegRenderingRequirement(float imageSize)
			: base(imageSize)
		{
		}

		/// <summary>
		/// Determines whether it is necessary to render the image.
		/// </summary>
		/// <param name="metadata">Image metadata.</param>
		/// <returns><b>True</b> if it is necessary to render the image; otherwise, <b>false</b>.</returns>
		public override bool IsRenderingRequired(PageMetadata metadata)
		{
			// if normal rendering is required
			if (base.IsRenderingRequired(metadata))
				return true;

			// Only JPEG metadata gets the second, lower threshold. Other metadata types fall
			// through to false.
			JpegMetadata jpegMetadata = metadata as JpegMetadata;
			// A page with no restart interval is held to a lower size threshold than the general
			// one.
			if (jpegMetadata != null && jpegMetadata.RestartInterval == 0)
			{
				// get the page size
				float metadataImageSizeInMegaPixels = metadata.ImageWidth * metadata.ImageHeight / 1000000f;

				// get default image size
				float defaultImageSize = 5;
				// The effective threshold is min(5, ImageSize). For example, with ImageSize 20, a
				// 6 MP page with restart interval 0 still requires rendering.
				if (defaultImageSize > this.ImageSize)
					defaultImageSize = this.ImageSize;

				// if rendering of file with small image size page is required
				if (metadataImageSizeInMegaPixels >= defaultImageSize)
				{
					return true;
				}
			}
			return false;
		}
	}
}
