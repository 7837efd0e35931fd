using System;
using System.ComponentModel;
using System.Drawing;

using App.Text;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Represents image figure.
	/// </summary>
	public class ImageFigure : RectangleFigure, IAutoSizeGraphicsFigure
	{
		#region Fields

		/// <summary>
		/// calculatedBounds is recomputed in RefreshProperties, and DrawFigure uses it instead of
		/// the raw draw rectangle.
		/// </summary>
		RectangleF calculatedBounds;

		bool autoWidth;
		bool autoHeight;

		PdfImageResource imageResource;
		RectangleF containerRect;

		bool maintainAspectRatio;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageFigure"/> class.
		/// </summary>
		public ImageFigure()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageFigure"/> class.
		/// </summary>
		/// <param name="imageResource">The image resource.</param>
		public ImageFigure(PdfImageResource imageResource)
			: this()
		{
			ImageResource = imageResource;
		}


		#endregion

		#region Properties

		/// <summary>
		/// A value indicating whether the figure can calculate width automatically.
		/// </summary>
		[Description("A value indicating whether the figure can calculate width automatically.")]
		[DefaultValue(false)]
		public bool AutoWidth
		{
			get
			{
				return autoWidth;
			}
			set
			{
				autoWidth = value;
				OnChanged();
			}
		}

		/// <summary>
		/// A value indicating whether the figure can calculate height automatically.
		/// </summary>
		[DefaultValue(false)]
		[Description("A value indicating whether the figure can calculate height automatically.")]
		public bool AutoHeight
		{
			get
			{
				return autoHeight;
			}
			set
			{
				autoHeight = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Gets or sets the image resource.
		/// </summary>
		[Browsable(false)]
		public PdfImageResource ImageResource
		{
			get
			{
				return imageResource;
			}
			set
			{
				imageResource = value;

				if (imageResource == null)
				{
					containerRect = RectangleF.Empty;
				}
				else
				{
					// Setting a new image resets the shown region to the whole image.
					containerRect = new RectangleF(0, 0, value.Width, value.Height);
				}

				OnChanged();
			}
		}

		/// <summary>
		/// Gets or sets the image region, which is shown in the figure.
		/// </summary>
		RectangleF ContainerRect
		{
			get
			{
				return containerRect;
			}
			set
			{
				if (imageResource != null)
				{
					// The region is clipped to the image bounds, so a region partly outside the
					// image shrinks to the overlap.
					containerRect = value;

					containerRect.Intersect(new RectangleF(0, 0, imageResource.Width, imageResource.Height));
					OnChanged();
				}
				else
				{
					containerRect = RectangleF.Empty;
				}
			}
		}

		/// <summary>
		/// A value indicating whether the figure saves the aspect ratio of its image.
		/// </summary>
		[Description("A value indicating whether the figure saves the aspect ratio of its image.")]
		[DefaultValue(false)]
		public bool MaintainAspectRatio
		{
			get
			{
				return maintainAspectRatio;
			}
			set
			{
				maintainAspectRatio = value;
				OnChanged();
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Refreshes properties of the figure.
		/// </summary>
		/// <param name="graphics">A graphics, in which context this figure will be drawed.</param>
		public override void RefreshProperties(PdfGraphics graphics)
		{
			base.RefreshProperties(graphics);

			calculatedBounds = GetDrawRectangle();

			// With no image, ContainerRect is empty, and dividing by its zero size gives Infinity
			// or NaN.
			double factorH = (double)calculatedBounds.Width / (double)ContainerRect.Width;
			double factorV = (double)calculatedBounds.Height / (double)ContainerRect.Height;
			double autofactor = 0;

			// When both or neither auto flag is set, the smaller factor is used so the image fits
			// inside the bounds.
			if ((autoWidth && autoHeight) || (!autoWidth && !autoHeight))
			{
				autofactor = Math.Min(factorH, factorV);
			}
			else if (autoWidth)
			{
				autofactor = factorV;
			}
			else if (autoHeight)
			{
				autofactor = factorH;
			}

			// A zero factor with both flags set would collapse the size to zero, so 4/3 is used
			// instead.
			if (autofactor == 0 && autoWidth && autoHeight)
				autofactor = 4.0 / 3.0;

			if (maintainAspectRatio && imageResource != null && factorH != factorV)
			{
				// The image is scaled uniformly and centred; for example bounds 200x100 with a
				// 100x100 image gives factor 1, X += 50 and width 100.
				calculatedBounds.X += (float)((calculatedBounds.Width - containerRect.Width * autofactor) / 2.0);
				calculatedBounds.Y += (float)((calculatedBounds.Height - containerRect.Height * autofactor) / 2.0);
				calculatedBounds.Width = (float)(containerRect.Width * autofactor);
				calculatedBounds.Height = (float)(containerRect.Height * autofactor);
			}

			// The rectangle is read before Size changes so calculatedBounds keeps the position it
			// had before the resize.
			if (autoHeight)
			{
				RectangleF autosize = GetDrawRectangle();
				Size = new SizeF(Size.Width, (float)(containerRect.Height * autofactor));

				calculatedBounds.Y = autosize.Y;
			}
			if (autoWidth)
			{
				RectangleF autosize = GetDrawRectangle();
				Size = new SizeF((float)(containerRect.Width * autofactor), Size.Height);

				calculatedBounds.X = autosize.X;
			}
		}

		/// <summary>
		/// Draws a figure.
		/// </summary>
		/// <param name="graphics">A graphics, in which context this figure will be drawed.</param>
		public override void DrawFigure(PdfGraphics graphics)
		{
			if (imageResource != null)
			{
				RectangleF drawRect = GetDrawRectangle();
				// A zero-sized figure draws nothing, not even its border.
				if (drawRect.Width != 0 && drawRect.Height != 0)
				{
					graphics.DrawImage(imageResource, calculatedBounds);
					if (Pen != null && Pen.Width != 0)
					{
						graphics.DrawRectangle(Pen, calculatedBounds);
					}
				}
			}
		}

		/// <summary>
		/// Returns the area of the figure.
		/// </summary>
		/// <returns>An area of the figure.</returns>
		public override RegionF GetRegion()
		{
			return new RegionF(GetRectangleGeometry(Pen, GetDrawRectangle()));
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			ImageFigure result = new ImageFigure();
			CopyTo(result);

			return result;
		}

		/// <summary>
		/// Copies settings of current figure to target figure.
		/// </summary>
		/// <param name="target">Target figure.</param>
		protected override void CopyTo(GraphicsFigure target)
		{
			base.CopyTo(target);

			ImageFigure targetRectangle = target as ImageFigure;
			if (targetRectangle == null)
				throw new ArgumentException(StringTable.DecodeText296(), StringTable.DecodeText295());

			targetRectangle.imageResource = imageResource;

			targetRectangle.autoWidth = autoWidth;
			targetRectangle.autoHeight = autoHeight;
			targetRectangle.containerRect = containerRect;

			targetRectangle.maintainAspectRatio = maintainAspectRatio;
		}
		#endregion
	}
}
