using System;
using System.Drawing;
using System.IO;

using ColorConversion;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Holds an image source (a file or a stream) and the decoder created for it. The images
    /// loaded from the source reference it; the decoder (and the stream, when the source owns
    /// it) is closed when the last reference is released.
    /// </summary>
    internal partial class DecoderFactory
    {

        #region Fields

        ImageSourceType _sourceType;

        string _filename = string.Empty;

        Stream _stream;

        bool _closeStream;

        DecoderBase _decoder;

        int _referenceCount;

        #endregion






        #region Methods

        /// <summary>
        /// Returns the decoder of the source.
        /// </summary>
        internal DecoderBase GetDecoder()
        {
            return _decoder;
        }

        /// <summary>
        /// Returns the name of the decoder of the source.
        /// </summary>
        internal string GetDecoderName()
        {
            return _decoder.Name;
        }

        /// <summary>
        /// Returns the type of the source.
        /// </summary>
        internal ImageSourceType GetSourceType()
        {
            return _sourceType;
        }

        /// <summary>
        /// Returns the file name of the source, or an empty string.
        /// </summary>
        internal string GetFilename()
        {
            return _filename;
        }

        /// <summary>
        /// Returns the stream of the source.
        /// </summary>
        internal Stream GetStream()
        {
            return _stream;
        }

        /// <summary>
        /// Returns the number of images in the source.
        /// </summary>
        internal int GetPageCount()
        {
            return _decoder.PageCount;
        }

        /// <summary>
        /// Adds a reference of an image to this source.
        /// </summary>
        internal void AddReference()
        {
            lock (this)
                _referenceCount++;
        }

        /// <summary>
        /// Releases a reference of an image; the last one closes the decoder and the owned stream.
        /// </summary>
        internal void ReleaseReference()
        {
            lock (this)
            {
                _referenceCount--;
                if (_referenceCount > 0)
                    return;
                _decoder.Dispose();
                if (_closeStream)
                    _stream.Dispose();
            }
        }

        /// <summary>
        /// Creates a thumbnail of a bitmap that fits into specified size, keeping the proportions.
        /// </summary>
        internal static VintasoftBitmap CreateThumbnail(VintasoftBitmap bitmap, Size size)
        {
            double scale = Math.Min((double)size.Width / bitmap.Width, (double)size.Height / bitmap.Height);
            int width = Math.Max(1, (int)Math.Round(bitmap.Width * scale));
            int height = Math.Max(1, (int)Math.Round(bitmap.Height * scale));
            using (Bitmap source = GdiBitmapAdapter.CopyToBitmap(bitmap, false))
            {
                Bitmap thumbnail = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                thumbnail.SetResolution(bitmap.Resolution.Horizontal, bitmap.Resolution.Vertical);
                using (Graphics g = Graphics.FromImage(thumbnail))
                    g.DrawImage(source, 0, 0, width, height);
                return new GdiBitmapAdapter(thumbnail, true);
            }
        }

        #endregion

    }
}
