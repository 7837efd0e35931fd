using System;
using System.IO;
using Vintasoft.Imaging.Codecs.Encoders;

namespace App.Text
{
    /// <summary>
    /// Settings for image encoding.
    /// </summary>
    internal sealed class ImageEncodingOptions
    {
        #region Fields

        /// <summary>
        /// Font program.
        /// </summary>
        Stream _fontProgram;
        /// <summary>
        /// JPEG2000 encoder settings.
        /// </summary>
        Jpeg2000EncoderSettings _jpeg2000EncoderSettings;
        /// <summary>
        /// Encoder settings.
        /// </summary>
        Jbig2EncoderSettings _encoderSettings = Jbig2EncoderSettings.Default;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageEncodingOptions"/> class.
        /// </summary>
        internal ImageEncodingOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageEncodingOptions"/> class.
        /// </summary>
        /// <param name="fontProgram">Font program data.</param>
        /// <param name="encoderSettings">JBIG2 encoder settings.</param>
        internal ImageEncodingOptions(Stream fontProgram, Jbig2EncoderSettings encoderSettings)
        {
            // The stream and the settings are stored by reference; neither is copied or checked
            // here.
            _fontProgram = fontProgram;
            _encoderSettings = encoderSettings;
        }

        #endregion

        
        
        #region Methods

        /// <summary>
        /// Gets the font program.
        /// </summary>
        internal Stream GetStream()
        {
            return _fontProgram;
        }

        /// <summary>
        /// Sets the font program.
        /// </summary>
        internal void SetStream(Stream value)
        {
            // The stream is stored by reference, and this class never disposes it.
            _fontProgram = value;
        }

        /// <summary>
        /// Gets the JBIG2 encoder settings.
        /// </summary>
        internal Jbig2EncoderSettings GetJbig2Settings()
        {
            return _encoderSettings;
        }

        /// <summary>
        /// Sets the JBIG2 encoder settings.
        /// </summary>
        internal void SetJbig2Settings(Jbig2EncoderSettings value)
        {
            // Rejects null, so a value stored through this method is never null.
            if (value == null)
                throw new ArgumentNullException("value");

            _encoderSettings = value;
        }

        /// <summary>
        /// Gets the JPEG2000 encoder settings.
        /// </summary>
        internal Jpeg2000EncoderSettings GetJpeg2000Settings()
        {
            // Created on first request, so this never returns null; after setting null, the next
            // call creates fresh default settings.
            if (_jpeg2000EncoderSettings == null)
                _jpeg2000EncoderSettings = new Jpeg2000EncoderSettings();

            return _jpeg2000EncoderSettings;
        }

        /// <summary>
        /// Sets the JPEG2000 encoder settings.
        /// </summary>
        internal void SetJpeg2000Settings(Jpeg2000EncoderSettings value)
        {
            _jpeg2000EncoderSettings = value;
        }
        
        #endregion
    }
}
