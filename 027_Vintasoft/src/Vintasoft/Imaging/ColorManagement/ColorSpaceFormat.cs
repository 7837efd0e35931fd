using System;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Specifies a color space and a color channel data order of the pixel.
    /// </summary>
    public class ColorSpaceFormat
    {
        #region Fields

        /// <summary>
        /// Color space type.
        /// </summary>
        private ColorSpaceType colorSpaceType;

        /// <summary>
        /// Color channels order.
        /// </summary>
        private ColorChannelsOrder colorChannelsOrder = new ColorChannelsOrder(new int[0]);
        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSpaceFormat"/> class.
        /// </summary>
        public ColorSpaceFormat()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSpaceFormat"/> class.
        /// </summary>
        /// <param name="channelsOrder">The color channels order.</param>
        public ColorSpaceFormat(ColorChannelsOrder channelsOrder)
        {
            // The color space is marked Unsupported. Unlike the two-argument constructor, this one
            // does not check channelsOrder for null.
            this.colorSpaceType = ColorSpaceType.Unsupported;
            this.colorChannelsOrder = channelsOrder;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSpaceFormat"/> class.
        /// </summary>
        /// <param name="colorSpace">The color space.</param>
        /// <param name="channelsOrder">The color channels order.</param>
        public ColorSpaceFormat(ColorSpaceType colorSpace, params int[] channelsOrder)
            : this(colorSpace, new ColorChannelsOrder(channelsOrder))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSpaceFormat"/> class.
        /// </summary>
        /// <param name="colorSpace">The color space.</param>
        /// <param name="channelsOrder">The color channels order.</param>
        public ColorSpaceFormat(ColorSpaceType colorSpace, ColorChannelsOrder channelsOrder)
        {
            // Null is rejected so ColorChannelCount and Equals can always dereference the order.
            if (channelsOrder == null)
                throw new ArgumentNullException("channelsOrder");

            this.colorSpaceType = colorSpace;
            this.colorChannelsOrder = channelsOrder;

        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets the color space type.
        /// </summary>
        public ColorSpaceType ColorSpace
        {
            get
            {
                return this.colorSpaceType;
            }
        }


        /// <summary>
        /// Gets the color channels order.
        /// </summary>
        /// <value>The color channels order.</value>
        public ColorChannelsOrder ColorChannelsOrder
        {
            get
            {
                return this.colorChannelsOrder;
            }
        }

        /// <summary>
        /// Gets the count of color channels.
        /// </summary>
        public int ColorChannelCount
        {
            get
            {
                // The channel count comes from the order, so the parameterless constructor gives 0
                // channels.
                return colorChannelsOrder.Count;
            }
        }
        #endregion



        #region Methods

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The result is "type:order", for example the color space name followed by the order's
            // own text.
            return string.Format("{0}:{1}", colorSpaceType, colorChannelsOrder);
        }


        /// <summary>
        /// Determines whether the specified value is equal.
        /// </summary>
        /// <param name="obj">The value.</param>
        /// <returns>
        /// <b>True</b> if obj is equal to the current instance; otherwise, <b>False</b>.
        /// </returns>
        public override bool Equals(object obj)
        {
            ColorSpaceFormat otherFormat = obj as ColorSpaceFormat;
            if (otherFormat == null)
                return false;

            // Two formats are equal only when both the color space and the channel order are
            // equal.
            if (otherFormat.ColorSpace != ColorSpace)
                return false;

            if (!otherFormat.ColorChannelsOrder.Equals(this.ColorChannelsOrder))
                return false;

            return true;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            return colorSpaceType.GetHashCode();
        }
        #endregion

    }
}
