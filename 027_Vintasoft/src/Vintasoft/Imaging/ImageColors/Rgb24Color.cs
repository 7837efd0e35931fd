using System;
using System.Drawing;
using System.Runtime.Serialization;
using Vintasoft.Imaging.ImageProcessing;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// Represents the 24 bit color in RGB color space.
    /// </summary>
    [Serializable()]
    public class Rgb24Color : ColorBase, ISerializable
    {
        #region Fields
        /// <summary>
        /// Red component of color.
        /// </summary>
        byte red;

        /// <summary>
        /// Green component of color.
        /// </summary>
        byte green;

        /// <summary>
        /// Blue component of color.
        /// </summary>
        byte blue;
        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb24Color"/> class.
        /// </summary>
        public Rgb24Color()
            : this(0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb24Color"/> class.
        /// </summary>
        /// <param name="rgb">24-bit RGB value.</param>
        public Rgb24Color(int rgb)
        {
            // Only bits 0..23 are used: red is bits 16..23, green 8..15 and blue 0..7. The byte
            // casts drop any higher bits, so 0x12AABBCC gives (0xAA, 0xBB, 0xCC).
            red = (byte)(rgb >> 16);
            green = (byte)(rgb >> 8);
            blue = (byte)(rgb);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb24Color"/> class.
        /// </summary>
        /// <param name="red">Red component value.</param>
        /// <param name="green">Green component value.</param>
        /// <param name="blue">Blue component value.</param>
        public Rgb24Color(byte red, byte green, byte blue)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb24Color"/> class.
        /// </summary>
        /// <param name="color"><see cref="Color"/> object.</param>
        public Rgb24Color(Color color)
            : this(color.R, color.G, color.B)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb24Color"/> class.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context information.</param>
        public Rgb24Color(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // GetByte needs the stored values to convert to byte; the keys must match the ones
            // written in GetObjectData.
            red = info.GetByte("Red");
            green = info.GetByte("Green");
            blue = info.GetByte("Blue");
        }
        #endregion


        #region Properties

        /// <summary>
        /// Gets the red component value of this color.
        /// </summary>
        /// <value>
        /// The red component value of this color in the range from 0 to 255.
        /// </value>
        public byte Red
        {
            get
            {
                return red;
            }
        }

        /// <summary>
        /// Gets the green component value of this color.
        /// </summary>
        /// <value>
        /// The green component value of this color in the range from 0 to 255.
        /// </value>
        public byte Green
        {
            get
            {
                return green;
            }
        }

        /// <summary>
        /// Gets the blue component value of this color.
        /// </summary>
        /// <value>
        /// The blue component value of this color in the range from 0 to 255.
        /// </value>
        public byte Blue
        {
            get
            {
                return blue;
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Converts an color to RGB System.Drawing.Color type.
        /// </summary>
        /// <returns>
        /// RGB System.Drawing.Color type.
        /// </returns>
        public override Color ToColor()
        {
            // Color.FromArgb with three arguments gives a fully opaque color.
            return Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// Converts the color object to a <see cref="Argb32Color"/> object.
        /// </summary>
        /// <returns>
        /// Converted <see cref="Argb32Color"/> color.
        /// </returns>
        public override Argb32Color ToArgb32Color()
        {
            return new Argb32Color(red, green, blue);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="Rgb24Color"/>.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare with the current <see cref="Rgb24Color"/>.</param>
        /// <returns>
        /// true if the specified <see cref="Object"/> is equal to the current <see cref="Rgb24Color"/>; 
        /// otherwise, false.
        /// </returns> 
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // An exact type match is required, so subclass instances never compare equal to an
            // Rgb24Color.
            if (GetType() != obj.GetType())
                return false;

            return ((Rgb24Color)obj).Red == Red &&
                ((Rgb24Color)obj).Green == Green &&
                ((Rgb24Color)obj).Blue == Blue;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>
        /// The hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // The components do not take part in the hash, so equal colors can hash differently if
            // the base hash is identity-based.
            return base.GetHashCode();
        }

        internal byte ComputeLuminance(LuminanceComputationMode luminanceComputationMode)
        {
            switch (luminanceComputationMode)
            {
                case LuminanceComputationMode.Ntsc1953:
                    // The weights add up to 1.0, so the rounded result stays in 0..255. For
                    // example, pure white gives 0.299*255 + 0.587*255 + 0.114*255 = 255.
                    return (byte)Math.Round(0.299 * red + 0.587 * green + 0.114 * blue);

                default:
                    // Widening to int before adding avoids byte overflow, since the sum can reach
                    // 765. Integer division truncates, so (1, 1, 2) gives 1.
                    return (byte)(((red + green + blue) / 3));
            }
        }

        /// <summary>
        /// Converts the current 24-bit RGB color to it's string reprsentation.
        /// </summary>
        /// <returns>
        /// A <see cref="String"/> representing the current 24-bit RGB color.
        /// </returns>
        public override string ToString()
        {
            return string.Format("24-bit RGB: ({0},{1},{2})", red, green, blue);
        }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info"><see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // The base data is written before the component keys, matching the order the
            // deserializing constructor reads in.
            base.GetObjectData(info, context);

            info.AddValue("Red", Red);
            info.AddValue("Green", Green);
            info.AddValue("Blue", Blue);
        }
        #endregion
    }
}
