using System;
using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Represents rectangle figure: the rectangle its two reference points (opposite corners) span.
	/// </summary>
	public class RectangleFigure : GraphicsFigure
	{
		#region Fields

		PdfPen pen;
		PdfBrush brush;
		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RectangleFigure"/> class.
		/// </summary>
		public RectangleFigure()
			: base(2, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RectangleFigure"/> class.
		/// </summary>
		/// <param name="pen">A pen (null: no outline).</param>
		/// <param name="brush">A brush (null: no fill).</param>
		public RectangleFigure(PdfPen pen, PdfBrush brush)
			: this()
		{
			this.pen = pen;
			this.brush = brush;
		}
		#endregion


		#region Properties

		/// <summary>
		/// Gets the pen of the outline.
		/// </summary>
		public PdfPen Pen
		{
			get
			{
				return pen;
			}
		}

		/// <summary>
		/// Gets the brush of the fill.
		/// </summary>
		public PdfBrush Brush
		{
			get
			{
				return brush;
			}
		}

		/// <summary>
		/// Gets or sets the size of the rectangle; setting it keeps the first reference point and moves the second.
		/// </summary>
		public SizeF Size
		{
			get
			{
				return GetDrawRectangle().Size;
			}
			set
			{
				PointF location = GetDrawRectangle().Location;
				ReferencePoints.ClearAndAddRange(new PointF[] { location, new PointF(location.X + value.Width, location.Y + value.Height) });
			}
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
			if (brush != null)
				graphics.FillRectangle(brush, rect);
			if (pen != null && pen.Width != 0)
				graphics.DrawRectangle(pen, rect);
		}

		/// <summary>
		/// Returns the area of the figure.
		/// </summary>
		public override RegionF GetRegion()
		{
			return new RegionF(GetRectangleGeometry(pen, GetDrawRectangle()));
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		public override object Clone()
		{
			RectangleFigure result = new RectangleFigure();
			CopyTo(result);
			return result;
		}

		/// <summary>
		/// Returns the rectangle the reference points span.
		/// </summary>
		protected RectangleF GetDrawRectangle()
		{
			PointF p0 = ReferencePoints[0];
			PointF p1 = ReferencePoints[1];
			return RectangleF.FromLTRB(Math.Min(p0.X, p1.X), Math.Min(p0.Y, p1.Y), Math.Max(p0.X, p1.X), Math.Max(p0.Y, p1.Y));
		}

		/// <summary>
		/// Returns the rectangle that a drawing of the rectangle with the pen covers (the outline is centred on it).
		/// </summary>
		protected static RectangleF GetRectangleGeometry(PdfPen pen, RectangleF rect)
		{
			if (pen != null)
				rect.Inflate(pen.Width / 2, pen.Width / 2);
			return rect;
		}

		/// <summary>
		/// Copies settings of current figure to target figure.
		/// </summary>
		/// <param name="target">Target figure.</param>
		protected override void CopyTo(GraphicsFigure target)
		{
			base.CopyTo(target);
			RectangleFigure rectangle = (RectangleFigure)target;
			rectangle.pen = pen;
			rectangle.brush = brush;
		}
		#endregion
	}
}
