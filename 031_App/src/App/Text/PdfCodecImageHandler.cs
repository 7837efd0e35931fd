/*
 * Reports which PDF image compressions are available and releases the codec objects it holds.
 * GetAvailableCompression sets the JBIG2 flag when IsJbig2EncodingAvailable says so. It sets the
 * JPEG2000 flag when the decoder registry knows the JPEG2000 decoder name. LoadCodecType tries to
 * load a plugin assembly and resolve a type from it. It swallows any failure and always records
 * that the check has been made. Dispose releases the stream, decoder and encoder fields that are
 * set.
 */
using System.IO;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Pdf;

namespace App.Text
{
    /// <summary>
    /// Default (unmanaged library based) codec for PDF compressions JBIG2 and Jpeg2000.
    /// </summary>
    internal sealed partial class PdfCodecImageHandler : PdfImageCodec
    {
        #region Fields

        /// <summary>
        /// Owned by this handler and disposed in Dispose when set.
        /// </summary>
        Stream _stream;
        long _streamPosition;
        Stream _stream2;
        /// <summary>
        /// The JBIG2 decoder and encoder are also disposed in Dispose when they were created.
        /// </summary>
        DecoderBase _jbig2Decoder;
        EncoderBase _jbig2Encoder;

        #endregion



        #region Static members

        /// <summary>
        /// These names are passed to the decoder registry and the assembly loader; the queries
        /// depend on them matching the registered names exactly.
        /// </summary>
        static string Jpeg2000DecoderName = "Jpeg2000LEADCodec";
        static string Jpeg2000EncoderName = "LEADCodecLib";
        static string Jpeg2000CodecFramework = "Vintasoft.Codecs";

        /// <summary>
        /// Flags that record whether an availability check has already run, so later calls can rely
        /// on the stored result.
        /// </summary>
        static bool checkedIsEncoderAvailable = false;
        static string jpeg2000CodecAssemblyName = "Vintasoft.Imaging.Codecs.Jpeg2000.LEAD, Version=5.6.3.1, Culture=neutral, PublicKeyToken=2c2cda7d79ba1310";
        static bool checkedIsJpeg2000Available = false;
        static System.Type jpeg2000DecoderBase = null;
        static System.Type jpeg2000CodecBase = null;
        static System.Type jpeg2000SecondCodecBase = null;

        static System.Reflection.MethodInfo jpeg2000EncoderMethodInfo = null;

        /// <summary>
        /// Returns true if the JPEG2000 decoding is available.
        /// </summary>
        /// <returns>
        /// true if the JPEG2000 decoding is available; otherwise, false.
        /// </returns>
        internal static bool IsJpeg2000Available()
        {
            // Asks the decoder registry by name, so it reports what is registered at the time of
            // the call, with no caching here.
            return Vintasoft.Imaging.Codecs.Decoders.AvailableDecoders.IsDecoderAvailable(Jpeg2000DecoderName);
        }

        /// <summary>
        /// Loads the type representing the codec.
        /// </summary>
        static void LoadCodecType()
        {
            // Any failure while loading or resolving the type is swallowed, and jpeg2000CodecBase
            // then stays null.
            try
            {
                System.Reflection.Assembly jbig2CodecPlugin = AssemblyLoader.LoadAssembly(Jpeg2000DecoderName);
                if (jbig2CodecPlugin != null)
                    jpeg2000CodecBase = jbig2CodecPlugin.GetType(jpeg2000CodecAssemblyName);
            }
            catch
            {
            }
            finally
            {
                // Set in finally, so the check counts as done whether or not loading succeeded.
                checkedIsJpeg2000Available = true;
            }
        }

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCodecImageHandler"/> class.
        /// </summary>
        public PdfCodecImageHandler()
        {
        }

        #endregion



        #region Methods

        #region Public

        internal override PdfCompression GetAvailableCompression()
        {
            // Starts from Undefined and ORs in each available flag; with both available the result
            // is Jbig2 | Jpeg2000, and with neither it stays Undefined.
            PdfCompression result = PdfCompression.Undefined;

            if (IsJbig2EncodingAvailable())
                result |= PdfCompression.Jbig2;

            if (IsJpeg2000Available())
                result |= PdfCompression.Jpeg2000;

            return result;
        }

        /// <summary>
        /// Each held object is disposed only when it is non-null, so a handler that never created
        /// them disposes nothing.
        /// </summary>
        public override void Dispose()
        {
            if (_stream != null)
                _stream.Dispose();

            if (_jbig2Decoder != null)
                _jbig2Decoder.Dispose();

            if (_jbig2Encoder != null)
                _jbig2Encoder.Dispose();
        }

        #endregion

        #endregion
    }
}
