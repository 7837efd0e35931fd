using System;
using System.Runtime.Serialization;

using ColorConversion;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// The base class of the 16-bit RGB colors (5 bits of red and blue, 5 or 6 bits of green).
    /// The channel values are in the scale of the layout (0..31, green 0..31 or 0..63).
    /// </summary>
    [Serializable]
    public abstract class Rgb16ColorBase : ColorBase, ISerializable
    {

        #region Fields

        Rgb16Layout _layout;

        int _red;

        int _green;

        int _blue;

        #endregion



        #region Constructors

        internal Rgb16ColorBase(Rgb16Layout layout, short rgb16)
        {
            _layout = layout;
            _red = (rgb16 >> layout.GreenShift) & Rgb16Layout.ThirtyOneMaxA;
            _green = (rgb16 >> Rgb16Layout.FiveBitMaxA) & layout.GreenMask;
            _blue = rgb16 & Rgb16Layout.ThirtyOneMaxB;
        }

        internal Rgb16ColorBase(Rgb16Layout layout, byte red, byte green, byte blue)
        {
            _layout = layout;
            _red = red;
            _green = green;
            _blue = blue;
        }

        internal Rgb16ColorBase(Rgb16Layout layout, Rgb24Color color)
        {
            _layout = layout;
            _red = color.Red >> Rgb16Layout.ThreeBitsA;
            _green = color.Green >> layout.RemainderBits;
            _blue = color.Blue >> Rgb16Layout.ThreeBitsB;
        }

        internal Rgb16ColorBase(Rgb16Layout layout, SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _layout = layout;
            _red = info.GetInt32("Red");
            _green = info.GetInt32("Green");
            _blue = info.GetInt32("Blue");
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the red channel (0..31).
        /// </summary>
        public int Red
        {
            get { return _red; }
        }

        /// <summary>
        /// Gets the green channel (0..31 or 0..63).
        /// </summary>
        public int Green
        {
            get { return _green; }
        }

        /// <summary>
        /// Gets the blue channel (0..31).
        /// </summary>
        public int Blue
        {
            get { return _blue; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the 16-bit value of the color.
        /// </summary>
        public ushort ToRgb16()
        {
            return (ushort)((_red << _layout.GreenShift) | (_green << Rgb16Layout.FiveBitMaxA) | _blue);
        }

        /// <summary>
        /// Returns the color as <see cref="Argb32Color"/>.
        /// </summary>
        public override Argb32Color ToArgb32Color()
        {
            byte red = (byte)((_red << Rgb16Layout.ThreeBitsA) | (_red >> (Rgb16Layout.FiveBitMaxA - Rgb16Layout.ThreeBitsA)));
            byte green = (byte)((_green << _layout.RemainderBits) | (_green >> (_layout.GreenBits - _layout.RemainderBits)));
            byte blue = (byte)((_blue << Rgb16Layout.ThreeBitsB) | (_blue >> (Rgb16Layout.FiveBitMaxB - Rgb16Layout.ThreeBitsB)));
            return new Argb32Color(red, green, blue);
        }

        /// <summary>
        /// Returns the color as <see cref="System.Drawing.Color"/>.
        /// </summary>
        public override System.Drawing.Color ToColor()
        {
            return ToArgb32Color().ToColor();
        }

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the color.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            base.GetObjectData(info, context);
            info.AddValue("Red", _red);
            info.AddValue("Green", _green);
            info.AddValue("Blue", _blue);
        }

        #endregion

    }
}
