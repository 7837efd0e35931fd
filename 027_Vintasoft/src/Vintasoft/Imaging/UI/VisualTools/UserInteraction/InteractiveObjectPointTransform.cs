using System.Drawing;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
	/// <summary>
	/// Transformation of points between viewer and interactive object coordinates.
	/// </summary>
	public abstract class InteractiveObjectPointTransform
	{

		#region Fields

		ImageViewer _viewer;

		#endregion

		#region Methods

		/// <summary>
		/// Converts the point from the object coordinate system to the viewer coordinate system.
		/// </summary>
		/// <param name="point">Point in the object coordinate system.</param>
		/// <returns>Point in the viewer coordinate system.</returns>
		public abstract PointF PointToViewer(PointF point);

		/// <summary>
		/// Converts the points from the object coordinate system to the viewer coordinate system.
		/// </summary>
		/// <param name="points">Points in the object coordinate system.</param>
		public abstract void PointsToViewer(PointF[] points);

		/// <summary>
		/// Converts the rectangle from the object coordinate system to the viewer coordinate system.
		/// </summary>
		/// <param name="rect">Rectangle in the object coordinate system.</param>
		/// <returns>Rectangle in the viewer coordinate system.</returns>
		public abstract RectangleF RectToViewer(RectangleF rect);

		/// <summary>
		/// Converts the point from the viewer coordinate system to the object coordinate system.
		/// </summary>
		/// <param name="point">Point in the viewer coordinate system.</param>
		/// <returns>Point in the object coordinate system.</returns>
		public abstract PointF PointToObject(PointF point);

		/// <summary>
		/// Converts the points from the viewer coordinate system to the object coordinate system.
		/// </summary>
		/// <param name="points">Points in the viewer coordinate system.</param>
		public abstract void PointsToObject(PointF[] points);

		/// <summary>
		/// Converts the rectangle from the viewer coordinate system to the object coordinate system.
		/// </summary>
		/// <param name="rect">Rectangle in the viewer coordinate system.</param>
		/// <returns>Rectangle in the object coordinate system.</returns>
		public abstract RectangleF RectToObject(RectangleF rect);

		/// <summary>
		/// Returns true when the object X axis runs opposite to the viewer X axis. Viewer points
		/// (1,0) and (2,0) are mapped into object space, and a larger X for the first point means
		/// the order was reversed, e.g. by a horizontal flip.
		/// </summary>
		internal bool IsHorOrderChanged()
		{
			// Uses two points one unit apart so that only the direction of the mapping matters,
			// not any offset it adds.
			PointF p1 = PointToObject(new PointF(1, 0));
			PointF p2 = PointToObject(new PointF(2, 0));
			return (p1.X > p2.X);
		}

		/// <summary>
		/// Same probe on the Y axis: viewer points (0,1) and (0,2) are mapped, and a larger Y for
		/// the first point means the vertical order is reversed.
		/// </summary>
		internal bool IsVerOrderChanged()
		{
			PointF p1 = PointToObject(new PointF(0, 1));
			PointF p2 = PointToObject(new PointF(0, 2));
			return (p1.Y > p2.Y);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InteractiveObjectPointTransform"/> class.
		/// </summary>
		protected InteractiveObjectPointTransform(ImageViewer viewer)
		{
			// The viewer is fixed for the life of this transform; CreateInstance is the way to get
			// a transform bound to another viewer.
			_viewer = viewer;
		}

		#endregion



		#region Prorerties

		/// <summary>
		/// Gets the interactive visual tool viewer.
		/// </summary>
		public ImageViewer Viewer
		{
			get
			{
				return _viewer;
			}
		}

		#endregion

		#region Abstract methods

		/// <summary>
		/// Creates a new instance of the <see cref="InteractiveObjectPointTransform"/> class.
		/// </summary>
		/// <param name="viewer">The interactive visual tool viewer.</param>
		public abstract InteractiveObjectPointTransform CreateInstance(ImageViewer viewer);
		#endregion
	}
}
