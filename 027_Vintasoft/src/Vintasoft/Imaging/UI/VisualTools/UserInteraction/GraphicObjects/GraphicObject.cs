using System;
using System.Drawing;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction.GraphicObjects
{
	/// <summary>
	/// Represents a base for graphic objects.
	/// </summary>
	public abstract class GraphicObject : IInteractiveObject
	{
		#region Events

		/// <summary>
		/// Occurs when state of interactive object state is changed.
		/// </summary>
		public event EventHandler StateChanged;

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphicObject"/> class.
		/// </summary>
		public GraphicObject()
		{
		}

		#endregion



		#region Methods

		/// <summary>
		/// Raises the <see cref="StateChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		protected virtual void OnStateChanged(EventArgs e)
		{
			// Checks for subscribers first, because invoking an event with no handlers would throw
			// a NullReferenceException.
			if (StateChanged != null)
			{
				StateChanged(this, e);
			}
		}

		#endregion



		#region Abstract methods

		/// <summary>
		/// Gets a value indicating that interactive object is visible.
		/// </summary>
		/// <value>
		/// <b>True</b> if interactive object is visible;
		/// otherwise, <b>false</b>.
		/// </value>
		public abstract bool IsVisible { get; set; }

		/// <summary>
		/// Gets a transformation of points between viewer and interactive object coordinates.
		/// </summary>
		/// <param name="viewer">Image viewer.</param>
		/// <value>
		/// The interactive object point transform.
		/// </value>
		public abstract InteractiveObjectPointTransform GetPointTransform(ImageViewer viewer);

		/// <summary>
		/// Indicates whether a point is contained in an interactive object.
		/// </summary>
		/// <param name="x">The X co-ordinate of the point to test.</param>
		/// <param name="y">The Y co-ordinate of the point to test.</param>
		/// <returns>
		/// <b>True</b> if the specified point is contained in an interactive object;
		/// otherwise, <b>false</b>.
		/// </returns>
		public abstract bool IsPointOnObject(float x, float y);

		/// <summary>
		/// Returns a bounding box before drawing of an interactive object.
		/// </summary>
		/// <returns>
		/// The rectangle that represents a bounding box before drawing of an interactive object.
		/// </returns>
		public abstract RectangleF GetBoundingBox();

		/// <summary>
		/// Returns a bounding box after drawing of an interactive object.
		/// </summary>
		/// <param name="viewer">Image viewer.</param>
		/// <returns>
		/// The rectangle that represents a bounding box after drawing of an interactive object.
		/// </returns>
		public abstract RectangleF GetDrawingBox(ImageViewer viewer);

		/// <summary>
		/// Draws the interactive object.
		/// </summary>
		/// <param name="viewer">Image viewer.</param>
		/// <param name="g"><see cref="System.Drawing.Graphics"/> used to paint the interactive object.</param>
		public abstract void Draw(ImageViewer viewer, Graphics g);

		#endregion



		#region IInteractiveObject Members

		/// <summary>
		/// Returns the object-to-viewer transform of <see cref="GetPointTransform"/> as the interface gives it.
		/// </summary>
		Vintasoft.Imaging.Utils.PointFTransform IInteractiveObject.GetPointTransform(ImageViewer viewer)
		{
			InteractiveObjectPointTransform transform = GetPointTransform(viewer);
			return transform == null ? null : new InteractiveObjectPointFTransform(transform, false);
		}

		/// <summary>
		/// Gets or sets an interactive object interaction controller.
		/// </summary>
		public IInteractionController InteractionController
		{
			// Callers reading this property must handle null.
			get
			{
				// Graphic objects never supply an interaction controller; the getter always
				// returns null and the setter discards the value.
				return null;
			}
			set
			{
			}
		}

		#endregion
	}
}
