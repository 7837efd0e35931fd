/*
 * Pairs copied ImageBounds coordinates with a list of rectangles that stays null until it is
 * assigned through Rectangles.
 */
using System.Collections.Generic;
using System.Drawing;

namespace App
{
	class RectangleRegion : ImageBounds
	{
		#region Fields

		List<Rectangle> _rectangles;

		#endregion



		#region Constructors

		internal RectangleRegion(ImageBounds bounds)
			: base(bounds)
		{
		}

		#endregion



		#region Properties

		internal List<Rectangle> Rectangles
		{
			get
			{
				return _rectangles;
			}
			set
			{
				// Stores the given list itself, so later changes to that list show here.
				_rectangles = value;
			}
		}

		#endregion
	}
}
