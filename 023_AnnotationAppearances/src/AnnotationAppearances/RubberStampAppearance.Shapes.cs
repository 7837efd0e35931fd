using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AnnotationAppearances
{
	internal partial class RubberStampAppearance
	{

		#region Fields

		/// <summary>
		/// The text of the stamp.
		/// </summary>
		string _stampText;

		/// <summary>
		/// The radius of the corners, in PDF points.
		/// </summary>
		float _cornerRadius;

		#endregion



		#region Properties

		/// <summary>Sets the text of the stamp.</summary>
		internal string Text
		{
			set { _stampText = value; }
		}

		/// <summary>Gets the text of the stamp.</summary>
		protected string StampText
		{
			get { return _stampText; }
		}

		/// <summary>Sets the font of the text.</summary>
		internal Font Font
		{
			set { _shadowFont = value; }
		}

		/// <summary>Gets the font of the text.</summary>
		protected Font FontFamilyTextName
		{
			get { return _shadowFont; }
		}

		/// <summary>Sets the colour of the text.</summary>
		internal Color TextColor
		{
			set { _shadowColor = value; }
		}

		/// <summary>Gets the colour of the text.</summary>
		protected Color ShadowColor
		{
			get { return _shadowColor; }
		}

		/// <summary>Sets the radius of the corners, in PDF points.</summary>
		internal float CornerRadius
		{
			set { _cornerRadius = value; }
		}

		#endregion



		#region Methods

		/// <summary>
		/// Returns the frame of the stamp (the ring between the outer and the inner rounded
		/// rectangle), the inner rounded rectangle and its bounds.
		/// </summary>
		/// <param name="size">The size of the appearance.</param>
		/// <param name="penWidth">The width of the frame.</param>
		/// <param name="borderRectangle">The bounds of the inner rounded rectangle.</param>
		/// <param name="borderPath">The inner rounded rectangle.</param>
		GraphicsPath GetAngledRectanglePath(SizeF size, float penWidth, out RectangleF borderRectangle, out GraphicsPath borderPath)
		{
			RectangleF outer = new RectangleF(_stampMargin, _stampMargin, size.Width - 2 * _stampMargin, size.Height - 2 * _stampMargin);
			borderRectangle = RectangleF.Inflate(outer, -penWidth, -penWidth);
			GraphicsPath framePath = new GraphicsPath(FillMode.Alternate);
			AddRoundedRectangle(framePath, outer, _cornerRadius);
			AddRoundedRectangle(framePath, borderRectangle, Math.Max(0, _cornerRadius - penWidth));
			borderPath = new GraphicsPath();
			AddRoundedRectangle(borderPath, borderRectangle, Math.Max(0, _cornerRadius - penWidth));
			return framePath;
		}

		/// <summary>
		/// Returns the outline of a path widened by a margin on each side.
		/// </summary>
		GraphicsPath GetNewBorder(GraphicsPath path, float margin)
		{
			GraphicsPath result = (GraphicsPath)path.Clone();
			using (Pen pen = new Pen(Color.Black, margin * 2))
				result.Widen(pen);
			return result;
		}

		/// <summary>
		/// Adds a rectangle with rounded corners to a path.
		/// </summary>
		static void AddRoundedRectangle(GraphicsPath path, RectangleF rect, float radius)
		{
			radius = Math.Min(radius, Math.Min(rect.Width, rect.Height) / 2);
			if (radius <= 0)
			{
				path.AddRectangle(rect);
				return;
			}
			float d = radius * 2;
			path.StartFigure();
			path.AddArc(rect.X, rect.Y, d, d, 180, 90);
			path.AddArc(rect.Right - d, rect.Y, d, d, 270, 90);
			path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0, 90);
			path.AddArc(rect.X, rect.Bottom - d, d, d, 90, 90);
			path.CloseFigure();
		}

		#endregion

	}
}
