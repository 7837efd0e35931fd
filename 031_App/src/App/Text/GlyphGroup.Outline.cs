using System.Drawing.Drawing2D;

namespace App.Text
{
	/// <summary>
	/// The components of a composite TrueType glyph, numbered one after another.
	/// </summary>
	internal partial class GlyphGroup
	{
		/// <summary>Adds a component.</summary>
		internal void AddChild(GlyphPathBase child)
		{
			// A null component gets no point numbers, so the indices of later components are not
			// shifted.
			if (child == null)
				return;
			children.Add(child);
			// Records the global index of the child's first point. For children with 5 and 3
			// points, the offsets are 0 and 5.
			childOffsets.Add(pointCount);
			pointCount += child.GetPointCount();
		}

		internal override int GetPointCount()
		{
			return pointCount;
		}

		/// <summary>
		/// Scans back from the last child to the first one whose first index is not past the given
		/// index. With offsets 0 and 5, index 6 maps to child 1. At least one child is needed.
		/// </summary>
		private int FindChild(int index)
		{
			int child = childOffsets.Count - 1;
			while (child > 0 && childOffsets[child] > index)
				child--;
			return child;
		}

		internal override int GetNextIndex(int index)
		{
			int child = FindChild(index);
			// Converts to the child's local index and converts the answer back to a global one.
			return children[child].GetNextIndex(index - childOffsets[child]) + childOffsets[child];
		}

		internal override void AddToPath(GraphicsPath path)
		{
			foreach (GlyphPathBase child in children)
				child.AddToPath(path);
		}

		internal override void SetPoint(int index, float x, float y)
		{
			int child = FindChild(index);
			children[child].SetPoint(index - childOffsets[child], x, y);
		}

		internal override void GetPoint(int index, out float x, out float y)
		{
			int child = FindChild(index);
			children[child].GetPoint(index - childOffsets[child], out x, out y);
		}
	}
}
