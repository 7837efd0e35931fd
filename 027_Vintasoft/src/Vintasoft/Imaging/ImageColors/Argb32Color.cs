using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// Represents a color in a 24-bit RGB color space, 
    /// without gamma correction, with a 8-bit alpha channel.
    /// This is a serializable class.
    /// </summary>
    [Serializable]
    public class Argb32Color : Rgb24Color, ISerializable
    {

        #region Fields

        /// <summary>
        /// Alpha is held beside the RGB channels of the base class; 255 is fully opaque, as the
        /// three-argument constructor uses.
        /// </summary>
        private byte alpha;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Argb32Color"/> class with
        /// the specified 32-bit argb color value.
        /// </summary>
        /// <param name="argb">The 32-bit Argb color value.</param>
        public Argb32Color(int argb)
            : base(argb)
        {
            // The arithmetic shift sign-extends a negative argb, but the byte cast keeps only the
            // low eight bits, so unchecked((int)0x80FF0000) gives alpha 128.
            alpha = (byte)(argb >> 24);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Argb32Color"/> class
        /// with the specifide alpha, red, green and blue values.
        /// </summary>
        /// <param name="alpha">The alpha component value.</param>
        /// <param name="red">The red component value.</param>
        /// <param name="green">The green component value.</param>
        /// <param name="blue">The blue component value.</param>
        public Argb32Color(byte alpha, byte red, byte green, byte blue)
            : base(red, green, blue)
        {
            this.alpha = alpha;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Argb32Color"/> class with the specified <see cref="System.Drawing.Color"/>.
        /// </summary>
        /// <param name="color">The <see cref="System.Drawing.Color"/>.</param>
        public Argb32Color(Color color)
            : this(color.A, color.R, color.G, color.B)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Argb32Color"/> class
        /// with the specifide red, green and blue values and the maximum alpha value.
        /// </summary>
        /// <param name="red">The red component value.</param>
        /// <param name="green">The green component value.</param>
        /// <param name="blue">The blue component value.</param>
        public Argb32Color(byte red, byte green, byte blue)
            : this(255, red, green, blue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Argb32Color"/> class
        /// with the specifide alpha, red, green and blue values.
        /// </summary>
        /// <param name="alpha">The alpha component value.</param>
        /// <param name="color">The 'Rgb24Color' color.</param>
        public Argb32Color(byte alpha, Rgb24Color color)
            : this(alpha, color.Red, color.Green, color.Blue)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Argb32Color"/> class
        /// with the specified serialization info and streaming context.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        public Argb32Color(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // The base constructor has already read the RGB entries. The "Alpha" key must match
            // the one written by GetObjectData.
            this.alpha = info.GetByte("Alpha");
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets alpha component of this color.
        /// </summary>
        public byte Alpha
        {
            get
            {
                return alpha;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the 32-bit ARGB (ARGB) value for this <b>Argb32Color</b>.
        /// The component bytes are ordered like this: 
        /// The most-significant byte is alpha value. The next three bytes are the red, green, and blue values.
        /// </summary>
        /// <returns>
        /// The 32-bit ARGB (ARGB) value for this instance.
        /// </returns>
        public int GetAsArgb32()
        {
            // Alpha of 128 or more sets the sign bit, so opaque black (255, 0, 0, 0) returns
            // -16777216.
            return (this.Alpha << 24) | (this.Red << 16) | (this.Green << 8) | (this.Blue << 0);
        }


        /// <summary>
        /// Converts this color to <see cref="System.Drawing.Color"/>.
        /// </summary>
        public override Color ToColor()
        {
            return Color.FromArgb(this.Alpha, this.Red, this.Green, this.Blue);
        }

        /// <summary>
        /// Returns this instance of <see cref="Argb32Color"/>.
        /// </summary>
        public override Argb32Color ToArgb32Color()
        {
            return this;
        }


        /// <summary>
        /// Returns an instance of <see cref="Argb32Color"/> by the specified 32-bit argb color value.
        /// </summary>
        /// <param name="argb">The 32-bit Argb color value.</param>
        /// <returns>
        /// An instance of <see cref="Argb32Color"/> by the specified 32-bit argb color value.
        /// </returns>
        public static Argb32Color FromArgb(int argb)
        {
            return new Argb32Color(argb);
        }


        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Only an exact type match can be equal. An Argb32Color never equals an instance of
            // another class, even a derived class or an Rgb24Color with the same channels.
            if (GetType() != obj.GetType())
                return false;
            Argb32Color rgb = obj as Argb32Color;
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
            return string.Format("A:{0} R:{1} G:{2} B:{3}", this.alpha, this.Red, this.Green, this.Blue);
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

        /// <summary>
        /// Blends cur over prev. An opaque cur is returned unchanged. Otherwise each RGB channel is
        /// mixed by cur's alpha, and the result keeps prev's alpha, not cur's.
        /// </summary>
        internal static int BlendArgb(int prev, int cur)
        {
            // The unsigned shifts keep the high byte from sign-extending before the mask is
            // applied.
            int a = (int)((uint)cur >> 24) & 255;
            if (a == 255)
                return cur;
            int r = (int)((uint)cur >> 16) & 255;
            int g = (int)((uint)cur >> 8) & 255;
            int b = (int)((uint)cur >> 0) & 255;
            int pa = (int)((uint)prev >> 24) & 255;
            int pr = (int)((uint)prev >> 16) & 255;
            int pg = (int)((uint)prev >> 8) & 255;
            int pb = (int)((uint)prev >> 0) & 255;
            return pa << 24 | (Apply(pr, r, a) << 16) | (Apply(pg, g, a) << 8) | (Apply(pb, b, a) << 0);
        }

        internal static Color Blend(Color prev, Color cur)
        {
            // This repeats BlendArgb's own test so that an opaque cur keeps its Color value,
            // including a known color name, instead of being rebuilt from its ARGB value.
            if (cur.A == 255)
                return cur;
            return Color.FromArgb(Argb32Color.BlendArgb(prev.ToArgb(), cur.ToArgb()));
        }

        /// <summary>
        /// Linear mix with truncating integer division. Value 0, color 255 and alpha 128 give (0 *
        /// 127 + 255 * 128) / 255 = 128. Alpha 0 returns value, and alpha 255 returns color.
        /// </summary>
        private static int Apply(int value, int color, int alpha)
        {
            return (value * (255 - alpha) + color * alpha) / 255;
        }

        #endregion

    }
}
