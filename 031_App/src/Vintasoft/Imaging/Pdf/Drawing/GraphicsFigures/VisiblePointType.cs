namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// The points of a figure that its view shows as handles.
	/// </summary>
	public enum VisiblePointType
	{
		/// <summary>
		/// The control (reference) points of the figure.
		/// </summary>
		ControlPoint
	}
}
