using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace AnnotationAppearances
{
	/// <summary>
	/// Renders the stamp annotation to the PDF document page.
	/// </summary>
	internal partial class RubberStampAppearance : AnnotationWrapper
	{

		#region Fields

		PdfRubberStampAnnotation _stampAnnotation;

		float _stampMargin = 0;

		bool _stampTransparent;

		Color _shadowColor = Color.Empty;

		Font _shadowFont;

		#endregion


		#region Constructors

		/// <overloads>Initializes a new instance of the <see cref="RubberStampAppearance"/> class.</overloads>
		/// <summary>
		/// Initializes a new instance of the <see cref="RubberStampAppearance"/> class.
		/// </summary>
		/// <param name="annotationData">Source annotation data.</param>
		/// <param name="page">The PDF page to which annotation belongs to.</param>
		internal RubberStampAppearance(StampAnnotationData annotationData, PdfPage page)
			: base(annotationData, new PdfRubberStampAnnotation(page))
		{
			_stampAnnotation = (PdfRubberStampAnnotation)Annotation;
		}

		#endregion



		#region Properties

		internal bool ShowBackground
		{
			// get the value of the ShowBackground property
			get
			{
				return _stampTransparent;
			}
			// set the value of the ShowBackground property
			set
			{
				_stampTransparent = value;
			}
		}

		#endregion



		#region Methods

		protected override void RenderPdfAppearance(PdfGraphics graphics)
		{
			PdfBrush _fillAnnotationBrush = null;
			if (SourceAnnotation.FillBrush is AnnotationSolidBrush)
			{
				_fillAnnotationBrush =
					new PdfBrush(((AnnotationSolidBrush)SourceAnnotation.FillBrush).Color);
			}

			PdfBrush _borderAnnotationBrush =
				new PdfBrush(((StampAnnotationData)SourceAnnotation).Outline.Color);

			PdfBrush _fontOutlineAnnotationBrush =
				new PdfBrush(ShadowColor);


			// The shadow is gray at half the alpha of the shadow color, multiplied onto the page
			// so it darkens what lies under it; for example, shadow alpha 200 gives gray alpha
			// 100.
			PdfBrush transparentBrush = (new PdfBrush(Color.FromArgb(ShadowColor.A / 2, Color.Gray),
				GraphicsStateBlendMode.Multiply));
			float penWidth =
				(this.AppearanceObject != null) ? AppearanceObject.Width : 0;


			RectangleF borderRectangle;
			GraphicsPath borderPath;
			// The angled rectangle is built once; the shadow path is kept for the outline and
			// background, while the border path is used only for the fill and then disposed.
			GraphicsPath shadowPath = GetAngledRectanglePath(AppearanceObject.Size, penWidth,
				out borderRectangle, out borderPath);

			// The background margin grows with the stamp height; for example, a 40 pt tall border
			// gives a 1 pt margin.
			float margintSize = borderRectangle.Height / 40;


			#region Fill



			// Only a solid fill brush becomes a PDF brush, so any other brush type leaves the
			// stamp unfilled.
			if (_fillAnnotationBrush != null)
			{
				// A fully transparent fill color is skipped rather than painted.
				if (_fillAnnotationBrush.Color.A != 0)
				{
					graphics.FillPath(_fillAnnotationBrush, borderPath);
				}

			}
			borderPath.Dispose();


			if (AppearanceObject != null)
			{

				#endregion

				#region Drawing

				// The background is filled before the outline so the outline stays on top of it.
				if (ShowBackground)
				{
					graphics.FillPath(transparentBrush,
						GetNewBorder(shadowPath, margintSize));
				}
				graphics.FillPath(_borderAnnotationBrush, shadowPath);



			}
			#endregion

			#region Rendering text
			// create path to draw the outline around the text.
			GraphicsPath path1 = new GraphicsPath();
			try
			{
				// The font size is scaled by 0.75, which turns a pixel size into points at 96 DPI
				// (for example, 16 px becomes 12 pt).
				path1.AddString(this.StampText, this.FontFamilyTextName.FontFamily,
					(int)this.FontFamilyTextName.Style,
					this.FontFamilyTextName.Size * 0.75f,
					new PointF(0.0F, 0.0F), StringFormat.GenericDefault);


				RectangleF ourTextBounds = path1.GetBounds();

				// calculate scale factors
				float scaleFactorWidth = borderRectangle.Width /
					(ourTextBounds.Width + ourTextBounds.X * 2.0f);
				// The text offset is counted on both sides, so the text is centered, and each axis
				// is stretched on its own to fill the border rectangle; the aspect ratio is not
				// kept.
				float scaleFactorHeight = borderRectangle.Height /
					(ourTextBounds.Height + ourTextBounds.Y * 2.0f);

				// make text size fit in the outline
				using (Matrix textPathMatrix = new Matrix())
				{
					// The translation is set before the scale, so the points are scaled first and
					// then moved to the border origin.
					textPathMatrix.Translate(borderRectangle.X, borderRectangle.Y);
					textPathMatrix.Scale(scaleFactorWidth, scaleFactorHeight);
					path1.Transform(textPathMatrix);
				}

				// if transparent font
				if (((StampAnnotationData)SourceAnnotation).FontTransparent)
				{
					// draw transparent text
					graphics.DrawPath(new PdfPen(_fontOutlineAnnotationBrush.Color, 0.75f), path1);
				}
				else
				{
					// The text background must be painted before the text fill, or it would cover
					// the letters.
					if (ShowBackground)
					{
						graphics.FillPath(transparentBrush,
							GetNewBorder(path1, margintSize));
					}
					// draw normal text
					graphics.FillPath(_fontOutlineAnnotationBrush, path1);
				}
			}
			finally
			{
				if (path1 != null)
					path1.Dispose();
			}
			#endregion
		}
		#endregion

	}
}
