namespace Vintasoft.Imaging.ImageRendering
{
	/// <summary>
	/// Provides options for determining whether it is necessary to render an image.
	/// </summary>
	public abstract class ImageRenderingRequirement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageRenderingRequirement"/> class.
		/// </summary>
		public ImageRenderingRequirement()
		{
		}

		/// <summary>
		/// Determines whether it is necessary to render the image.
		/// </summary>
		/// <param name="metadata">Image metadata.</param>
		/// <returns><b>True</b> if it is necessary to render the image; otherwise, <b>false</b>.</returns>
		public abstract bool IsRenderingRequired(Vintasoft.Imaging.Metadata.PageMetadata metadata);
	}
}
