namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Represents text box figure: a rectangle figure whose view shows its bounding box (only the type is
	/// used: RectangleBasedFigureView tests for it; nothing makes one or sets its text).
	/// </summary>
	public class TextBoxFigure : RectangleFigure
	{
	}
}
