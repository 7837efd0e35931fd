using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// Represents the 48 bit color in RGB color space.
    /// </summary>
    [Serializable()]
    public class Rgb48Color : ColorBase, ISerializable
    {
        /// <summary>
        /// Maximal value of component.
        /// </summary>
        internal const int MaxComponentValue = ushort.MaxValue;

        #region Fields

        /// <summary>
        /// Red component of color.
        /// </summary>
        int red;

        /// <summary>
        /// Green component of color.
        /// </summary>
        int green;

        /// <summary>
        /// Blue component of color.
        /// </summary>
        int blue;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb48Color"/> class.
        /// </summary>
        /// <param name="red">Red component value.</param>
        /// <param name="green">Green component value.</param>
        /// <param name="blue">Blue component value.</param>
        public Rgb48Color(int red, int green, int blue)
        {
            // Each component must fit in 16 bits, so the accepted range is 0..65535; checking
            // before any assignment means a failed call leaves no partly built color.
            if (red < 0 || red > MaxComponentValue)
                throw new ArgumentOutOfRangeException("red");
            if (green < 0 || green > MaxComponentValue)
                throw new ArgumentOutOfRangeException("green");
            if (blue < 0 || blue > MaxComponentValue)
                throw new ArgumentOutOfRangeException("blue");

            this.red = red;
            this.green = green;
            this.blue = blue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb48Color"/> class.
        /// </summary>
        /// <param name="color"><see cref="Rgb24Color"/> object.</param>
        public Rgb48Color(Rgb24Color color)
        {
            // LinearConvert8BitTo16Bit is not shown here, so the exact scale from 0..255 to
            // 0..65535 is not stated; no range check is needed because its result is trusted to
            // stay in range.
            red = LinearConvert8BitTo16Bit(color.Red);
            green = LinearConvert8BitTo16Bit(color.Green);
            blue = LinearConvert8BitTo16Bit(color.Blue);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb48Color"/> class.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context information.</param>
        public Rgb48Color(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Base deserialization runs first, so any field it reads is restored before this null
            // check is reached.
            if (info == null)
                throw new ArgumentNullException("info");

            // These keys must match the names written in GetObjectData. The values are not
            // range-checked here, so a stream can hold components outside 0..65535.
            red = info.GetInt32("Red");
            green = info.GetInt32("Green");
            blue = info.GetInt32("Blue");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the red component value of this color.
        /// </summary>
        /// <value>
        /// The red component value of this color in the range from 0 to 65535.
        /// </value>
        public int Red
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
        /// The green component value of this color in the range from 0 to 65535.
        /// </value>
        public int Green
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
        /// The blue component value of this color in the range from 0 to 65535.
        /// </value>
        public int Blue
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
            // This goes through the 8-bit ARGB form, so the low-order precision of each 16-bit
            // component is lost in the system color.
            return ToArgb32Color().ToColor();
        }

        /// <summary>
        /// Converts the numeric 48-bit ARGB value of an color to a <see cref="Argb32Color"/> object.
        /// </summary>
        /// <returns>
        /// Converted <see cref="Argb32Color"/> color.
        /// </returns>
        public override Argb32Color ToArgb32Color()
        {
            // Only red, green and blue are passed, so the alpha is whatever Argb32Color gives a
            // three-argument color.
            return new Argb32Color(LinearConvert16BitTo8Bit(Red),
                LinearConvert16BitTo8Bit(Green),
                LinearConvert16BitTo8Bit(Blue));
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="Rgb48Color"/>.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare with the current <see cref="Rgb48Color"/>.</param>
        /// <returns>
        /// true if the specified <see cref="Object"/> is equal to the current <see cref="Rgb48Color"/>; 
        /// otherwise, false.
        /// </returns> 
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // An exact type match is required, so a subclass instance never equals a base instance
            // even when the components match.
            if (GetType() != obj.GetType())
                return false;

            return ((Rgb48Color)obj).Red == Red &&
                ((Rgb48Color)obj).Green == Green &&
                ((Rgb48Color)obj).Blue == Blue;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>
        /// The hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash comes from the base class and does not use the components. Equal colors
            // only hash alike if the base hash does not depend on reference identity.
            return base.GetHashCode();
        }

        /// <summary>
        /// Converts the current 48-bit RGB color to it's string reprsentation.
        /// </summary>
        /// <returns>
        /// A <see cref="String"/> representing the current 48-bit RGB color.
        /// </returns>
        public override string ToString()
        {
            return string.Format("48-bit RGB: ({0},{1},{2})", red, green, blue);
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

            base.GetObjectData(info, context);

            // The key names are the contract with the deserializing constructor; renaming one
            // breaks reading older data.
            info.AddValue("Red", Red);
            info.AddValue("Green", Green);
            info.AddValue("Blue", Blue);
        }
        #endregion
    }
}
