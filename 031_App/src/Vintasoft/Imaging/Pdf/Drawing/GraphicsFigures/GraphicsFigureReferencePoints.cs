using System;
using System.Collections.Generic;
using System.Drawing;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// The reference points of a <see cref="GraphicsFigure"/>. A change made from outside the figure goes
	/// through the points editor of the figure, when it has one (the editor updates what the figure shows,
	/// then sets the points here); every change raises <see cref="GraphicsFigure.Changed"/>.
	/// </summary>
	public class GraphicsFigureReferencePoints
	{
		#region Fields

		GraphicsFigure figure;

		List<PointF> points;

		/// <summary>
		/// Whether the editor of the figure is changing the points (its own changes are stored as they are).
		/// </summary>
		bool editing;
		#endregion


		#region Constructors

		internal GraphicsFigureReferencePoints(GraphicsFigure figure, int count)
		{
			this.figure = figure;
			points = new List<PointF>(new PointF[count]);
		}
		#endregion


		#region Properties

		/// <summary>
		/// Gets the count of points.
		/// </summary>
		public int Count
		{
			get
			{
				return points.Count;
			}
		}

		/// <summary>
		/// Gets or sets the point at the specified index.
		/// </summary>
		public PointF this[int index]
		{
			get
			{
				return points[index];
			}
			set
			{
				if (Edit(editor => editor.SetPoint(index, value)))
					return;
				points[index] = value;
				figure.OnChanged();
			}
		}
		#endregion


		#region Methods

		/// <summary>
		/// Adds a point.
		/// </summary>
		public void Add(PointF point)
		{
			if (Edit(editor => editor.SetPoint(points.Count, point)))
				return;
			points.Add(point);
			figure.OnChanged();
		}

		/// <summary>
		/// Replaces all points by the specified points.
		/// </summary>
		public void ClearAndAddRange(PointF[] newPoints)
		{
			if (Edit(editor => editor.SetPoints(newPoints, true)))
				return;
			Reset(newPoints);
			figure.OnChanged();
		}

		/// <summary>
		/// Copies the points to an array, starting at the specified index of the array.
		/// </summary>
		public void CopyTo(PointF[] array, int arrayIndex)
		{
			points.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Returns the points as an array.
		/// </summary>
		public PointF[] ToArray()
		{
			return points.ToArray();
		}

		/// <summary>
		/// Replaces the points, without the editor and without raising the change.
		/// </summary>
		internal void Reset(PointF[] newPoints)
		{
			points.Clear();
			points.AddRange(newPoints);
		}

		/// <summary>
		/// Makes a change from outside through the editor of the figure; false (nothing done) when the
		/// figure has no editor or the editor itself is changing the points (its changes are stored as they are).
		/// </summary>
		bool Edit(Action<GraphicsFigurePointsEditor> change)
		{
			GraphicsFigurePointsEditor editor = figure.PointsEditor;
			if (editor == null || editing)
				return false;
			editing = true;
			try
			{
				change(editor);
			}
			finally
			{
				editing = false;
			}
			return true;
		}
		#endregion
	}
}
