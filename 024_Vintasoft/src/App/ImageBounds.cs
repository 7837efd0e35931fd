/*
 * Holds a rectangle as inclusive left, top, right and bottom coordinates, plus a flag set through
 * SetMarked and read back as Transposed.
 */
namespace App
{
	class ImageBounds
	{
		#region Fields

		int _left;
		int _top;
		int _right;
		int _bottom;
		bool _isMarked;

		#endregion



		#region Constructors

		/// <summary>
		/// Copies the four coordinates only, so the copy's marked flag starts false.
		/// </summary>
		internal ImageBounds(ImageBounds bounds)
		{
			_left = bounds._left;
			_top = bounds._top;
			_right = bounds._right;
			_bottom = bounds._bottom;
		}

		internal ImageBounds(int left, int top, int right, int bottom)
		{
			_left = left;
			_top = top;
			_right = right;
			_bottom = bottom;
		}

		#endregion



		#region Properties

		internal int Left
		{
			get
			{
				return _left;
			}
		}

		internal int Right
		{
			get
			{
				return _right;
			}
		}

		internal int Top
		{
			get
			{
				return _top;
			}
		}

		internal int Bottom
		{
			get
			{
				return _bottom;
			}
		}

		/// <summary>
		/// The direction of search set by SetMarked: true when the area was found on the transposed mask.
		/// </summary>
		internal bool Transposed
		{
			get
			{
				return _isMarked;
			}
		}

		internal int Width
		{
			get
			{
				// Right is inclusive, so left 2 and right 5 give width 4.
				return _right - _left + 1;
			}
		}

		#endregion



		#region Methods

		internal void SetMarked(bool value)
		{
			_isMarked = value;
		}

		#endregion
	}
}
