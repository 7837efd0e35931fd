using System;
using System.ComponentModel;
using System.Drawing;

namespace Vintasoft.Imaging
{
	/// <summary>
	/// Specifies an rectangle in an image.
	/// </summary>
    [TypeConverter(typeof(RegionOfInterestTypeConverter))]
	[Serializable()]
	public class RegionOfInterest : IBoundedObject, ICloneable
	{

		#region Fields

        /// <summary>
        /// The fields accept any int, including negatives. The only range checks shown are in the
        /// commands that use the region.
        /// </summary>
        private int _x;
        private int _y;
        private int _width;
        private int _height;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RegionOfInterest"/> class. 
		/// </summary>
        public RegionOfInterest()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="RegionOfInterest"/> class.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        public RegionOfInterest(Rectangle rect)
        {
            // The four values are copied, so later changes to the rectangle do not affect this
            // region.
            _x = rect.X;
            _y = rect.Y;
            _width = rect.Width;
            _height = rect.Height;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegionOfInterest"/> class.
        /// </summary>
        /// <param name="x">X coordinate of the left top corner of the rectangle.</param>
        /// <param name="y">Y coordinate of the left top corner of the rectangle.</param>
        /// <param name="width">The with of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        public RegionOfInterest(int x, int y, int width, int height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

		#endregion

        #region Properties

        /// <summary>
        /// Gets or sets the X coordinate of the left top corner of the rectangular region of interest.
        /// </summary>
        [System.ComponentModel.Description("X coordinate of the left top corner of the rectangular region of interest.")]
        public int X
        {
            get
            {
                return _x;
            }
            set
            {
                // The coordinate and size setters do no checks. Changing a region already assigned
                // to a command bypasses that command's setter checks.
                _x = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the left top corner of the rectangular region of interest.
        /// </summary>
        [System.ComponentModel.Description("Y coordinate of the left top corner of the rectangular region of interest.")]
        public int Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the rectangular region of interest.
        /// </summary>
        [System.ComponentModel.Description("Width of the rectangular region of interest.")]
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the rectangular region of interest.
        /// </summary>
        [System.ComponentModel.Description("Height of the rectangular region of interest.")]
        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this RegionOfInterest is empty. 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsEmpty
        {
            get
            {
                // The region is empty if either size is zero. A negative size does not make it
                // empty.
                return _width == 0 || _height == 0;
            }
        }

        #endregion

        #region Methods

        #region PUBLIC

        /// <summary>
        /// Returns the bounding box of the region of interest.
        /// </summary>
        /// <returns>The bounding box of the region of interest.</returns>
        public Rectangle GetBoundingBox()
        {
            // The Rectangle is a value copy, so changing it does not change this region.
            return new Rectangle(_x, _y, _width, _height);
        }

        /// <summary>
        /// Returns a String that represents the current Object.
        /// </summary>
        /// <returns>A String that represents the current Object.</returns>
        public override string ToString()
        {
            return GetBoundingBox().ToString();
        }

		#endregion


		#region ICloneable Members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this RegionOfInterest.
		/// </returns>
		public object Clone()
		{
			// The clone is a new, independent instance with the same four values.
			return new RegionOfInterest(GetBoundingBox());
		}

		#endregion

		#endregion
	}
}
