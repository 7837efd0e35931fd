namespace Vintasoft.Imaging.ImageRendering
{
	/// <summary>
	/// Determines whether it is necessary to render the image based on image size.
	/// </summary>
	public class ImageSizeRenderingRequirement : ImageRenderingRequirement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageSizeRenderingRequirement"/> class.
		/// </summary>
		/// <param name="imageSize">Image size (in megapixels).</param>
		public ImageSizeRenderingRequirement(float imageSize)
		{
			this.ImageSize = imageSize;
		}

		/// <summary>
		/// Gets or sets an image size (in megapixels).
		/// </summary>
		public float ImageSize { get; set; }

		/// <summary>
		/// Determines whether it is necessary to render the image.
		/// </summary>
		/// <param name="metadata">Image metadata.</param>
		/// <returns><b>True</b> if it is necessary to render the image; otherwise, <b>false</b>.</returns>
		public override bool IsRenderingRequired(Vintasoft.Imaging.Metadata.PageMetadata metadata)
		{
			// Width and height are converted to float before multiplying, so large pages do not
			// overflow int. For example, 4000 x 3000 gives 12 megapixels.
			float metadataImageSizeInMegaPixels = metadata.ImageWidth * (float)metadata.ImageHeight / 1000000f;
			// A page exactly at the threshold counts as requiring rendering.
			return metadataImageSizeInMegaPixels >= this.ImageSize;
		}
	}
}
