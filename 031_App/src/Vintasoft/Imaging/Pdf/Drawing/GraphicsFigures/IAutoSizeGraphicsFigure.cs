namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// A figure that can calculate its width and height from what it shows.
	/// </summary>
	public interface IAutoSizeGraphicsFigure
	{
		/// <summary>
		/// A value indicating whether the figure calculates its width.
		/// </summary>
		bool AutoWidth { get; set; }

		/// <summary>
		/// A value indicating whether the figure calculates its height.
		/// </summary>
		bool AutoHeight { get; set; }
	}
}
