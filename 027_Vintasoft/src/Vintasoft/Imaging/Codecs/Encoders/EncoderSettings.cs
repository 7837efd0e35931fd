using System;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Represents the base class for encoder settings.
    /// </summary>
    /// <remarks>
    /// The <see cref="EncoderSettings"/> are used to define image encoder settings. 
    /// For example, JPEG encoder can use <see cref="JpegSettings"/> class to set subsampling settings to achieve better image compression.
    /// </remarks>
    /// <seealso cref="EncoderBase"/>
    public abstract class EncoderSettings : ICloneable
    {
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public abstract object Clone();
    }
}
