using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Represents ellipse figure.
	/// </summary>
	public class EllipseFigure : RectangleFigure
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EllipseFigure"/> class.
		/// </summary>
		public EllipseFigure()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EllipseFigure"/> class.
		/// </summary>
		/// <param name="pen">A pen.</param>
		/// <param name="brush">A brush.</param>
		public EllipseFigure(PdfPen pen, PdfBrush brush)
			: base(pen, brush)
		{
		}
		#endregion


		#region Methods

		/// <summary>
		/// Draws a figure.
		/// </summary>
		/// <param name="graphics">A graphic object, to which this figure will be drawed.</param>
		public override void DrawFigure(PdfGraphics graphics)
		{
			RectangleF rect = GetDrawRectangle();

			// Fill comes before stroke so the outline stays visible on top of the fill.
			if (Brush != null)
			{
				graphics.FillEllipse(Brush, rect);
			}

			// A zero-width pen draws no outline.
			if (Pen != null && Pen.Width != 0)
			{
				graphics.DrawEllipse(Pen, rect);
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			EllipseFigure result = new EllipseFigure();
			CopyTo(result);

			return result;
		}
		#endregion
	}
}
