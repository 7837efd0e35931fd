using System;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// Represents a 64-bit ARGB (RGB) color.
    /// This is a serializable class.
    /// </summary>
    [Serializable]
    public class Argb64Color : Rgb48Color, ISerializable
    {

        #region Fields

        /// <summary>
        /// Alpha is 16 bits wide; the three-argument constructor uses 65535 as full opacity.
        /// </summary>
        private int alpha;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Argb64Color"/> class
        /// with the specifide alpha, red, green and blue values.
        /// </summary>
        /// <param name="alpha">The alpha component value.</param>
        /// <param name="red">The red component value.</param>
        /// <param name="green">The green component value.</param>
        /// <param name="blue">The blue component value.</param>
        public Argb64Color(int alpha, int red, int green, int blue)
            : base(red, green, blue)
        {
            this.alpha = alpha;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Argb64Color"/> class
        /// with the specifide red, green and blue values and the maximum alpha value.
        /// </summary>
        /// <param name="red">The red component value.</param>
        /// <param name="green">The green component value.</param>
        /// <param name="blue">The blue component value.</param>
        public Argb64Color(int red, int green, int blue)
            : this(65535, red, green, blue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Argb64Color"/> class
        /// with the specifide color.
        /// </summary>
        /// <param name="color">The <see cref="Argb32Color"/> color.</param>
        public Argb64Color(Argb32Color color)
            : this(ColorBase.LinearConvert8BitTo16Bit(color.Alpha), ColorBase.LinearConvert8BitTo16Bit(color.Red), ColorBase.LinearConvert8BitTo16Bit(color.Green), ColorBase.LinearConvert8BitTo16Bit(color.Blue))
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Argb64Color"/> class
        /// with the specified serialization info and streaming context.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        public Argb64Color(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // The base constructor has already read the RGB entries. The key must match the
            // "Alpha" entry from GetObjectData.
            this.alpha = info.GetInt32("Alpha");
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets alpha component of this color.
        /// </summary>
        public int Alpha
        {
            get
            {
                return alpha;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Converts this color to <see cref="System.Drawing.Color"/>.
        /// </summary>
        public override System.Drawing.Color ToColor()
        {
            // Goes through ToArgb32Color, so the resulting Color carries the narrowed 8-bit
            // channels.
            return ToArgb32Color().ToColor();
        }


        /// <summary>
        /// Converts this color to the <see cref="Argb32Color"/> instance.
        /// </summary>
        public override Argb32Color ToArgb32Color()
        {
            // Every channel, alpha included, is narrowed to 8 bits by the same linear conversion.
            // Detail finer than one 8-bit step is lost.
            return new Argb32Color(
                ColorBase.LinearConvert16BitTo8Bit(this.Alpha),
                ColorBase.LinearConvert16BitTo8Bit(this.Red),
                ColorBase.LinearConvert16BitTo8Bit(this.Green),
                ColorBase.LinearConvert16BitTo8Bit(this.Blue)
            );
        }


        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Only an exact type match can be equal. An Argb64Color never equals an Rgb48Color or
            // an instance of a derived type.
            if (GetType() != obj.GetType())
                return false;
            Argb64Color rgb = obj as Argb64Color;
            return rgb.Alpha == this.Alpha && rgb.Red == this.Red && rgb.Green == this.Green && rgb.Blue == this.Blue;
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
            return string.Format("A:{0} R:{1} G:{2} B:{3}", this.Alpha, this.Red, this.Green, this.Blue);
        }

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:StreamingContext" />) for this serialization.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            // Base RGB data is written first, then alpha under the key that the serialization
            // constructor reads.
            base.GetObjectData(info, context);
            info.AddValue("Alpha", this.Alpha);
        }

        #endregion

    }
}
