using System.Runtime.InteropServices;

namespace Vintasoft.Twain.ImageEncoders
{
    /// <summary>
    /// Represents a factory that returns an encoder settings.
    /// </summary>
    [ComVisible(true)]
    public class TwainImageEncoderSettingsFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TwainImageEncoderSettingsFactory"/> class.
        /// </summary>
        public TwainImageEncoderSettingsFactory()
        {
        }

        /// <summary>
        /// Gets the BMP encoder parameters.
        /// </summary>
        /// <returns>
        /// BMP encoder parameters.
        /// </returns>
        public TwainImageEncoderSettings GetTwainBmpEncoderSettings()
        {
            // Each call returns a new settings object, so callers may change it without affecting
            // other callers.
            return new TwainBmpEncoderSettings();
        }

        /// <summary>
        /// Gets the GIF encoder parameters.
        /// </summary>
        /// <returns>
        /// GIF encoder parameters.
        /// </returns>
        public TwainImageEncoderSettings GetTwainGifEncoderSettings()
        {
            return new TwainGifEncoderSettings();
        }

        /// <summary>
        /// Gets the JPEG encoder parameters.
        /// </summary>
        /// <returns>
        /// JPEG encoder parameters.
        /// </returns>
        public TwainImageEncoderSettings GetTwainJpegEncoderSettings()
        {
            return new TwainJpegEncoderSettings();
        }

        /// <summary>
        /// Gets the PDF encoder parameters.
        /// </summary>
        /// <returns>
        /// PDF encoder parameters.
        /// </returns>
        public TwainImageEncoderSettings GetTwainPdfEncoderSettings()
        {
            return new TwainPdfEncoderSettings();
        }

        /// <summary>
        /// Gets the PNG encoder parameters.
        /// </summary>
        /// <returns>
        /// PNG encoder parameters.
        /// </returns>
        public TwainImageEncoderSettings GetTwainPngEncoderSettings()
        {
            return new TwainPngEncoderSettings();
        }

        /// <summary>
        /// Gets the TIFF encoder parameters.
        /// </summary>
        /// <returns>
        /// TIFF encoder parameters.
        /// </returns>
        public TwainImageEncoderSettings GetTwainTiffEncoderSettings()
        {
            // The return type is the base settings class, so COM clients receive every format
            // through one type.
            return new TwainTiffEncoderSettings();
        }
    }
}
