using System;
using System.ComponentModel;
using System.Drawing;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Represents an image region.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ImageRegionTypeConverter))]
    public class ImageRegion : IBoundedObject
    {

        #region Fields

        /// <summary>
        /// Type is the only member that can change after construction; the geometry can be set only
        /// through a constructor.
        /// </summary>
        ImageRegionType _type = ImageRegionType.Undefined;

        int _x;

        int _y;

        int _width;

        int _height;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageRegion"/> class.
        /// </summary>
        public ImageRegion() : this(0, 0, 0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageRegion"/> class.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the regions.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the regions.</param>
        /// <param name="width">The width of the regions.</param>
        /// <param name="height">The height of the regions.</param>
        public ImageRegion(int x, int y, int width, int height)
            : this(ImageRegionType.Undefined, x, y, width, height)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageRegion"/> class.
        /// </summary>
        /// <param name="type">The type of the region.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the regions.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the regions.</param>
        /// <param name="width">The width of the regions.</param>
        /// <param name="height">The height of the regions.</param>
        public ImageRegion(ImageRegionType type, int x, int y, int width, int height)
        {
            _type = type;
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the image region type.
        /// </summary>
        /// <value>
        /// The image region type.
        /// </value>
        [Description("Region type.")]
        public ImageRegionType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Gets the x-coordinate of the left-top corner of this region.
        /// </summary>
        /// <returns>
        /// X-coordinate of the left-top corner of this region.
        /// </returns>
        [Description("X coordinate of the left-top corner of the region.")]
        [ReadOnly(true)]
        public int X
        {
            get
            {
                return _x;
            }
        }

        /// <summary>
        /// Gets the y-coordinate of left-top corner of this region.
        /// </summary>
        /// <returns>
        /// Y-coordinate of the left-top corner of this region.
        /// </returns>
        [ReadOnly(true)]
        [Description("Y coordinate of the left-top corner of the region.")]
        public int Y
        {
            get
            {
                return _y;
            }
        }

        /// <summary>
        /// Gets a x-coordinate of the right-bottom corner of this region.
        /// </summary>
        /// <returns>
        /// X-coordinate of the right-bottom corner of this region.
        /// </returns>
        [Browsable(false)]
        public int Right
        {
            get
            {
                // Exclusive edge: a region at x 10 with width 5 covers columns 10 to 14, and Right
                // is 15. The sum is not checked for overflow.
                return _x + _width;
            }
        }

        /// <summary>
        /// Gets a y-coordinate of the right-bottom corner of this region.
        /// </summary>
        /// <returns>
        /// Y-coordinate of the right-bottom corner of this region.
        /// </returns>
        [Browsable(false)]
        public int Bottom
        {
            get
            {
                // Exclusive edge, computed the same way as Right.
                return _y + _height;
            }
        }

        /// <summary>
        /// Gets the width of this region.
        /// </summary>
        /// <returns>
        /// Width of this region.
        /// </returns>
        [Description("Width of the region.")]
        [ReadOnly(true)]
        public int Width
        {
            get
            {
                return _width;
            }
        }

        /// <summary>
        /// Gets the height of this region.
        /// </summary>
        /// <returns>
        /// Height of this region.
        /// </returns>
        [Description("Height of the region.")]
        [ReadOnly(true)]
        public int Height
        {
            get
            {
                return _height;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a <see cref="System.Drawing.Rectangle"/>, representing this image region.
        /// </summary>
        /// <returns>
        /// <see cref="System.Drawing.Rectangle"/> that represents this image region.
        /// </returns>
        public Rectangle GetBoundingBox()
        {
            // Negative sizes are passed through unchanged, since the constructors do no
            // validation.
            return new Rectangle(_x, _y, _width, _height);
        }

        #endregion

    }
}
