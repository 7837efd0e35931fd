using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Represents text box figure: a rectangle figure with a text written in it, from its top left
	/// corner, wrapped at the width of the rectangle.
	/// </summary>
	public class TextBoxFigure : RectangleFigure
	{
		#region Fields

		string text;
		PdfFont font;
		float fontSize;
		PdfBrush textBrush;
		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TextBoxFigure"/> class.
		/// </summary>
		/// <param name="font">A font.</param>
		/// <param name="size">A font size.</param>
		/// <param name="text">A text.</param>
		/// <param name="brush">A text brush.</param>
		public TextBoxFigure(PdfFont font, float size, string text, PdfBrush brush)
			: base()
		{
			this.font = font;
			this.fontSize = size;
			this.text = text;
			this.textBrush = brush;
		}
		#endregion


		#region Methods

		/// <summary>
		/// Draws the rectangle, then the text in it.
		/// </summary>
		/// <param name="graphics">A graphic object, to which this figure will be drawed.</param>
		public override void DrawFigure(PdfGraphics graphics)
		{
			base.DrawFigure(graphics);
			if (text != null && font != null && fontSize > 0 && textBrush != null)
				graphics.DrawString(text, font, fontSize, textBrush, GetDrawRectangle(), PdfContentAlignment.Left | PdfContentAlignment.Top, true);
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		public override object Clone()
		{
			TextBoxFigure result = new TextBoxFigure(font, fontSize, text, textBrush);
			CopyTo(result);
			return result;
		}
		#endregion
	}
}
