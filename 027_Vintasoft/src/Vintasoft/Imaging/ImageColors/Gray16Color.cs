using System;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// Represents a color in a 16-bit grayscale color space.
    /// This is a serializable class.
    /// </summary>
    [Serializable]
    public class Gray16Color : ColorBase, ISerializable
    {

        #region Fields

        private int luminance;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Gray16Color"/> class
        /// from the specified <see cref="Rgb24Color"/>.
        /// </summary>
        /// <param name="color">The color.</param>
        public Gray16Color(Rgb24Color color)
        {
            // Luminance computed from 8-bit channels never reaches 65535; white gives 65280 (see
            // ComputeLuminance).
            this.luminance = ComputeLuminance(color.Red, color.Green, color.Blue);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Gray16Color"/> class
        /// with the specifide luminance value.
        /// </summary>
        /// <param name="luminance">The luminance value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Luminance value is not in the range 0..65535.
        /// </exception>
        public Gray16Color(int luminance)
        {
            if (luminance < 0 || luminance > 65535)
                throw new ArgumentOutOfRangeException("luminance");
            this.luminance = luminance;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Gray16Color"/> class
        /// with the specified serialization info and streaming context.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        public Gray16Color(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            // The key must match the "Luminance" entry written by GetObjectData.
            this.luminance = info.GetInt32("Luminance");
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets luminance value of this color.
        /// </summary>
        public int Luminance
        {
            get
            {
                return luminance;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Converts this color to <see cref="System.Drawing.Color"/>.
        /// </summary>
        public override System.Drawing.Color ToColor()
        {
            return ToArgb32Color().ToColor();
        }


        /// <summary>
        /// Converts this color to the <see cref="Argb32Color"/> instance.
        /// </summary>
        public override Argb32Color ToArgb32Color()
        {
            // The 16-bit luminance is narrowed to one byte that is used for all three channels,
            // with full alpha.
            byte value = ColorBase.LinearConvert16BitTo8Bit(this.luminance);
            return new Argb32Color(value, value, value);
        }


        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        public override bool Equals(object obj)
        {
            // Uses 'as', so a subclass instance with the same luminance also compares equal.
            Gray16Color gray = obj as Gray16Color;
            if (gray == null)
                return false;
            return gray.Luminance == this.Luminance;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Luminance:{0}", this.luminance);
        }


        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:StreamingContext" />) for this serialization.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            base.GetObjectData(info, context);
            info.AddValue("Luminance", this.Luminance);
        }

        /// <summary>
        /// The weights sum to 65536, so the weighted sum is the luminance scaled by 65536, and the
        /// shift by 8 leaves a 16-bit result. White (255, 255, 255) gives 255 * 65536 &gt;&gt; 8 =
        /// 65280, the maximum; black gives 0.
        /// </summary>
        internal static ushort ComputeLuminance(int r, int g, int b)
        {
            return (ushort)((19595 * r + 38470 * g + 7471 * b) >> 8);
        }

        #endregion

    }
}
