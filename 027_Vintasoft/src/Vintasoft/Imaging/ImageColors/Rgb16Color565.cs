using System;
using System.Runtime.Serialization;
using ColorConversion;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// Represents the 16 bit color in RGB color space.
    /// </summary>
    [Serializable()]
    public class Rgb16Color565 : Rgb16ColorBase, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb16Color565"/> class.
        /// </summary>
        /// <param name="rgb16">16-bit RGB value.</param>
        public Rgb16Color565(short rgb16)
            : base(Rgb16Layout.Bgr565Layout, rgb16)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb16Color565"/> class.
        /// </summary>
        /// <param name="red">Red component value.</param>
        /// <param name="green">Green component value.</param>
        /// <param name="blue">Blue component value.</param>
        public Rgb16Color565(byte red, byte green, byte blue)
            : base(Rgb16Layout.Bgr565Layout, red, green, blue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb16Color565"/> class.
        /// </summary>
        /// <param name="color"><see cref="Rgb24Color"/> object.</param>
        public Rgb16Color565(Rgb24Color color)
            : base(Rgb16Layout.Bgr565Layout, color)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rgb16Color565"/> class.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context information.</param>
        public Rgb16Color565(SerializationInfo info, StreamingContext context)
            : base(Rgb16Layout.Bgr565Layout, info, context)
        {
        }

        /// <summary>
        /// Converts the current 16-bit RGB color to it's string reprsentation.
        /// </summary>
        /// <returns>
        /// A <see cref="String"/> representing the current 16-bit RGB color.
        /// </returns>
        public override string ToString()
        {
            // Red, Green and Blue come from Rgb16ColorBase, so their scale follows the 5-6-5
            // layout that base uses rather than 0..255 as given. Because 565 and 565 produce the
            // same prefix here, this text alone does not tell the two layouts apart.
            return string.Format(
                "16-bit RGB: ({0},{1},{2})",
                Red, Green, Blue);
        }
    }
}
