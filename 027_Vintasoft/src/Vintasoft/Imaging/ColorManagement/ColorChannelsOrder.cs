using System;
using System.Text;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Specifies the order of the color channels in the pixel data.
    /// </summary>
    public class ColorChannelsOrder
    {
        readonly int[] _order;

        /// <summary>
        /// The channel order of RGB data as the library stores it (blue, green, red).
        /// </summary>
        public static readonly ColorChannelsOrder sRGBorBGR = new ColorChannelsOrder(new int[] { 2, 1, 0 });

        /// <summary>
        /// The channel order of grayscale data.
        /// </summary>
        public static readonly ColorChannelsOrder Gray = new ColorChannelsOrder(new int[] { 0 });

        /// <summary>
        /// The channel order of CMYK data.
        /// </summary>
        public static readonly ColorChannelsOrder CMYK = new ColorChannelsOrder(new int[] { 0, 1, 2, 3 });

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorChannelsOrder"/> class.
        /// </summary>
        /// <param name="order">The channel index at each position.</param>
        public ColorChannelsOrder(int[] order)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            _order = (int[])order.Clone();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorChannelsOrder"/> class
        /// with the natural order of <paramref name="channelCount"/> channels.
        /// </summary>
        public ColorChannelsOrder(int channelCount)
        {
            _order = new int[channelCount];
            for (int i = 0; i < channelCount; i++)
                _order[i] = i;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorChannelsOrder"/> class
        /// with the default channel order of the color space.
        /// </summary>
        public ColorChannelsOrder(ColorSpaceType colorSpace)
            : this(GetDefaultOrder(colorSpace))
        {
        }

        static int[] GetDefaultOrder(ColorSpaceType colorSpace)
        {
            switch (colorSpace)
            {
                case ColorSpaceType.sRGB:
                    return sRGBorBGR._order;
                case ColorSpaceType.Gray:
                    return Gray._order;
                case ColorSpaceType.CMYK:
                case ColorSpaceType.YCbCrK:
                    return CMYK._order;
                case ColorSpaceType.Unsupported:
                    return new int[0];
                default:
                    return new int[] { 0, 1, 2 };
            }
        }

        /// <summary>
        /// Gets the count of channels.
        /// </summary>
        public int Count
        {
            get { return _order.Length; }
        }

        /// <summary>
        /// Gets the channel index at the specified position.
        /// </summary>
        public int this[int index]
        {
            get { return _order[index]; }
        }

        /// <summary>
        /// Returns the order as an array.
        /// </summary>
        public int[] ToArray()
        {
            return (int[])_order.Clone();
        }

        /// <summary>
        /// Determines whether the specified object is the same channel order.
        /// </summary>
        public override bool Equals(object obj)
        {
            ColorChannelsOrder other = obj as ColorChannelsOrder;
            if (other == null || other._order.Length != _order.Length)
                return false;
            for (int i = 0; i < _order.Length; i++)
                if (other._order[i] != _order[i])
                    return false;
            return true;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = _order.Length;
            for (int i = 0; i < _order.Length; i++)
                hash = hash * 31 + _order[i];
            return hash;
        }

        /// <summary>
        /// Returns the order as text, for example "2,1,0".
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < _order.Length; i++)
            {
                if (i > 0)
                    text.Append(',');
                text.Append(_order[i]);
            }
            return text.ToString();
        }
    }
}
