using System;
using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Base class of the figures that are drawn on a PDF page (or in its viewer) through a
	/// <see cref="PdfGraphics"/>; the figure is placed by its reference points, in page space.
	/// </summary>
	public abstract class GraphicsFigure : ICloneable
	{
		#region Fields

		GraphicsFigureReferencePoints referencePoints;

		bool isVisible = true;
		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphicsFigure"/> class.
		/// </summary>
		/// <param name="referencePointCount">The count of reference points the figure starts with (all at the origin).</param>
		/// <param name="isPointCountFixed">Whether the figure keeps its count of reference points (the figures pass it; nothing reads it).</param>
		protected GraphicsFigure(int referencePointCount, bool isPointCountFixed)
		{
			referencePoints = new GraphicsFigureReferencePoints(this, referencePointCount);
		}
		#endregion


		#region Properties

		/// <summary>
		/// Gets the reference points of the figure, in page space.
		/// </summary>
		public GraphicsFigureReferencePoints ReferencePoints
		{
			get
			{
				return referencePoints;
			}
		}

		/// <summary>
		/// Gets or sets whether the figure is drawn.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return isVisible;
			}
			set
			{
				isVisible = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Gets or sets the editor through which the reference points are changed from outside the figure
		/// (null: the points are set as they are).
		/// </summary>
		internal GraphicsFigurePointsEditor PointsEditor
		{
			get;
			set;
		}
		#endregion


		#region Methods

		/// <summary>
		/// Refreshes properties of the figure before it is drawn (nothing here).
		/// </summary>
		/// <param name="graphics">A graphics, in which context this figure will be drawed.</param>
		public virtual void RefreshProperties(PdfGraphics graphics)
		{
		}

		/// <summary>
		/// Draws the figure itself.
		/// </summary>
		/// <param name="graphics">A graphic object, to which this figure will be drawed.</param>
		public abstract void DrawFigure(PdfGraphics graphics);

		/// <summary>
		/// Draws the figure, when it is visible.
		/// </summary>
		/// <param name="graphics">A graphic object, to which this figure will be drawed.</param>
		public void Draw(PdfGraphics graphics)
		{
			if (!isVisible)
				return;
			RefreshProperties(graphics);
			DrawFigure(graphics);
		}

		/// <summary>
		/// Returns the area of the figure: here the box of its reference points.
		/// </summary>
		public virtual RegionF GetRegion()
		{
			if (referencePoints.Count == 0)
				return new RegionF(RectangleF.Empty);
			float left = referencePoints[0].X, top = referencePoints[0].Y, right = left, bottom = top;
			for (int i = 1; i < referencePoints.Count; i++)
			{
				PointF point = referencePoints[i];
				left = Math.Min(left, point.X);
				top = Math.Min(top, point.Y);
				right = Math.Max(right, point.X);
				bottom = Math.Max(bottom, point.Y);
			}
			return new RegionF(RectangleF.FromLTRB(left, top, right, bottom));
		}

		/// <summary>
		/// Returns the box the drawing of the figure covers, in page space.
		/// </summary>
		public virtual RectangleF GetDrawingBox()
		{
			return GetRegion().Bounds;
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		public abstract object Clone();

		/// <summary>
		/// Copies settings of current figure to target figure.
		/// </summary>
		/// <param name="target">Target figure.</param>
		protected virtual void CopyTo(GraphicsFigure target)
		{
			target.referencePoints.Reset(referencePoints.ToArray());
			target.isVisible = isVisible;
		}

		/// <summary>
		/// Raises the <see cref="Changed"/> event.
		/// </summary>
		protected internal virtual void OnChanged()
		{
			if (Changed != null)
				Changed(this, new GraphicsFigureChangedEventArgs());
		}
		#endregion


		#region Events

		/// <summary>
		/// Occurs when the figure is changed.
		/// </summary>
		public event EventHandler<GraphicsFigureChangedEventArgs> Changed;
		#endregion
	}
}
