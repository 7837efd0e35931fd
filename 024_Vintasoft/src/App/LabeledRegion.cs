/*
 * Extends the library's ImageRegion with three plain settable values: a label index, a component
 * size and a score. The constructors only forward their arguments to the matching base
 * constructors.
 */
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing.Info;

namespace App
{
	class LabeledRegion : ImageRegion
	{
		#region Fields

		private int _labelIndex;
		private int _componentSize;

		private double _score;

		#endregion



		#region Constructors

		internal LabeledRegion()
			: base()
		{ }

		/// <summary>
		/// The extra values start at zero until they are set.
		/// </summary>
		internal LabeledRegion(int x, int y, int width, int height)
			: base(x, y, width, height)
		{
		}

		internal LabeledRegion(ImageRegionType regionType, int x, int y, int width, int height)
			: base(regionType, x, y, width, height)
		{
		}

		#endregion



		#region Properties

		internal int LabelIndex
		{
			get { return _labelIndex; }
			set { _labelIndex = value; }
		}

		internal int ComponentSize
		{
			get { return _componentSize; }
			set { _componentSize = value; }
		}

		internal double Score
		{
			get { return _score; }
			set { _score = value; }
		}

		#endregion
	}
}
