using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Vintasoft.Imaging.UI.VisualTools.UserInteraction;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
	#region InteractiveObjectArea

	/// <summary>
	/// The area of control, which represents a part of control's interactive object.
	/// </summary>
	public class InteractiveObjectArea : InteractionArea
	{

		#region Fields

		/// <summary>
		/// The interactive object.
		/// </summary>
		IInteractiveObject interactiveObject;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InteractiveObjectArea"/> class.
		/// </summary>
		/// <param name="interactionName">The name of the new interaction.</param>
		/// <param name="interactiveObject">The interactive object, to which belongs new object.</param>
		/// <param name="areaType">Type of the area.</param>
		public InteractiveObjectArea(string interactionName, IInteractiveObject interactiveObject, InteractionAreaType areaType)
			: this(interactionName, interactiveObject, areaType, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InteractiveObjectArea"/> class.
		/// </summary>
		/// <param name="interactionName">The name of the new interaction.</param>
		/// <param name="interactiveObject">The interactive object, to which belongs new object.</param>
		/// <param name="areaType">Type of the area.</param>
		/// <param name="cursor">The cursor.</param>
		public InteractiveObjectArea(string interactionName, IInteractiveObject interactiveObject, InteractionAreaType areaType, Cursor cursor)
			: base(interactionName, areaType)
		{
			// The cursor is assigned after the base constructor has run; the shorter constructor
			// passes null here.
			this.Cursor = cursor;
			this.interactiveObject = interactiveObject;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="InteractiveObjectArea"/> class.
		/// </summary>
		/// <param name="interactionName">The name of the new interaction.</param>
		protected InteractiveObjectArea(string interactionName)
			: base(interactionName)
		{
		}

		#endregion



		#region Methods

        #region PUBLIC


		/// <summary>
		/// Defines whether the area contains the specified point.
		/// </summary>
		/// <param name="viewer">The image viewer.</param>
		/// <param name="x">The x mouse coordinate.</param>
		/// <param name="y">The y mouse coordinate.</param>
		/// <returns>
		/// <b>True</b> - if object contains specified point; otherwise, <b>false</b>.
		/// </returns>
		public override bool IsPointOnArea(ImageViewer viewer, int x, int y)
		{
			Utils.PointFTransform objectTransform = interactiveObject.GetPointTransform(viewer);
			// The object's transform maps object coordinates to viewer coordinates, so its inverse
			// is needed to bring the mouse point into the object's own space before testing it.
			Utils.PointFTransform viewTransform = objectTransform.GetInverseTransform();

			// convert control coordinates to object coordinates
			PointF coord = viewTransform.TransformPoint(new PointF(x, y));

			// The hit test is done by the object itself in its own coordinates; this area adds no
			// tolerance or shape of its own.
			return interactiveObject.IsPointOnObject(coord.X, coord.Y);
		}

		/// <summary>
		/// Returns the copy of this <see cref="InteractionArea"/> object.
		/// </summary>
		public override InteractionArea Clone()
		{
			// The protected constructor is used because the interactive object and other values
			// are filled in by CopyTo right after.
			InteractiveObjectArea clonedObject = new InteractiveObjectArea(InteractionName);
			this.CopyTo(clonedObject);

			return clonedObject;
		}

		/// <summary>
		/// Copies the values of this object to the specified <see cref="InteractionArea"/> object.
		/// </summary>
		/// <param name="area">The <see cref="InteractionArea"/> object.</param>
		protected override void CopyTo(InteractionArea area)
		{
			base.CopyTo(area);

			// The cast result is used without a null check, so CopyTo expects an
			// InteractiveObjectArea or a derived type as its target.
			InteractiveObjectArea iArea = area as InteractiveObjectArea;
			// The clone refers to the same interactive object as this area, so both areas hit-test
			// against one shared object.
			iArea.interactiveObject = this.interactiveObject;
		}

		#endregion

		#endregion

	}
	#endregion
}
