using System;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// The base class of the colors of the image color spaces.
    /// </summary>
    [Serializable]
    public abstract class ColorBase
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorBase"/> class.
        /// </summary>
        protected ColorBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorBase"/> class
        /// with the specified serialization info and streaming context.
        /// </summary>
        protected ColorBase(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the color as <see cref="System.Drawing.Color"/>.
        /// </summary>
        public abstract System.Drawing.Color ToColor();

        /// <summary>
        /// Returns the color as <see cref="Argb32Color"/>.
        /// </summary>
        public abstract Argb32Color ToArgb32Color();

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the color.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Converts a 16-bit channel value to 8-bit value.
        /// </summary>
        public static byte LinearConvert16BitTo8Bit(int value)
        {
            return (byte)(value >> 8);
        }

        /// <summary>
        /// Converts an 8-bit channel value to 16-bit value (0 gives 0, 255 gives 65535).
        /// </summary>
        public static int LinearConvert8BitTo16Bit(byte value)
        {
            return value << 8 | value;
        }

        /// <summary>
        /// Returns the luminance (0..255) of an RGB color.
        /// </summary>
        public static byte GetLuminance(int red, int green, int blue)
        {
            return (byte)((19595 * red + 38470 * green + 7471 * blue) >> 16);
        }

        /// <summary>
        /// Returns the luminance (0..255) of an ARGB color value.
        /// </summary>
        public static int GetBrightness(int argb)
        {
            return GetLuminance((argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF);
        }

        /// <summary>
        /// Returns the 16-bit luminance (0..65535) of an ARGB color value.
        /// </summary>
        public static int ConvertToGrayscale16(int argb)
        {
            return LinearConvert8BitTo16Bit((byte)GetBrightness(argb));
        }

        /// <summary>
        /// Returns an opaque ARGB color value of an RGB color value.
        /// </summary>
        public static int RGBToARGB(int rgb)
        {
            return unchecked((int)0xFF000000) | (rgb & 0xFFFFFF);
        }

        /// <summary>
        /// Converts a 16-bit sample of a GDI+ bitmap (0..8192) to a 16-bit sample (0..65535).
        /// </summary>
        internal static int ConvertGdiPlusSampleTo16Bit(int value)
        {
            return Math.Min(65535, (value * 65535 + 4096) / 8192);
        }

        /// <summary>
        /// Converts a 16-bit sample (0..65535) to a 16-bit sample of a GDI+ bitmap (0..8192).
        /// </summary>
        internal static int Convert16BitToGdiPlusSample(int value)
        {
            return (value * 8192 + 32767) / 65535;
        }

        #endregion

    }
}
