using System;
using System.IO;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Utils;

namespace App.Text
{
    /// <summary>
    /// JBIG2 (JBIG2Decode, through the JBIG2 codec) and JPEG 2000 (JPXDecode, through the
    /// JPEG 2000 codec) data of PDF image streams.
    /// </summary>
    internal sealed partial class PdfCodecImageHandler
    {

        #region Methods

        internal override PdfCompression GetSupportedCompression()
        {
            return PdfCompression.Jbig2 | PdfCompression.Jpeg2000;
        }

        /// <summary>
        /// Returns true if the JBIG2 encoding is available.
        /// </summary>
        static bool IsJbig2EncodingAvailable()
        {
            // the JBIG2 codec is a reference of this assembly
            return true;
        }

        /// <summary>
        /// Decodes JBIG2 data (PDF embedded organization; the JBIG2Globals data, if any, is the
        /// stream of <i>imageSource</i>) or JPEG 2000 data (JP2 file or code stream).
        /// </summary>
        internal override VintasoftImage DecodeImage(
            Stream compressedStream,
            PdfCompression pdfCompression,
            PdfImageSource imageSource,
            EventHandler<ProgressEventArgs> eventHandler)
        {
            if (pdfCompression == PdfCompression.Jbig2)
            {
                // global segments first, then the segments of the page: one sequential stream
                MemoryStream segments = new MemoryStream();
                Stream globals = imageSource != null ? imageSource.GetStream() : null;
                if (globals != null)
                {
                    globals.Position = 0;
                    CopyStream(globals, segments);
                }
                CopyStream(compressedStream, segments);
                segments.Position = 0;

                if (_jbig2Decoder != null)
                    _jbig2Decoder.Dispose();
                Jbig2Decoder decoder = new Jbig2Decoder();
                _jbig2Decoder = decoder;
                _stream = segments;
                return decoder.GetImage(segments);
            }
            if (pdfCompression == PdfCompression.Jpeg2000)
            {
                MemoryStream data = new MemoryStream();
                CopyStream(compressedStream, data);
                data.Position = 0;
                using (Jpeg2000Decoder decoder = new Jpeg2000Decoder(data))
                {
                    VintasoftImage image = decoder.GetImage(0, eventHandler);
                    // the image must not depend on the decoder, which is closed here
                    VintasoftImage result = (VintasoftImage)image.Clone();
                    image.Dispose();
                    return result;
                }
            }
            throw new NotSupportedException(pdfCompression.ToString());
        }

        /// <summary>
        /// Encodes a 1-bit image as JBIG2 data of PDF embedded organization, or an image as
        /// JPEG 2000 data.
        /// </summary>
        internal override bool TryEncodeImage(
            VintasoftImage image,
            Stream stream,
            PdfCompression pdfCompression,
            ImageEncodingOptions options,
            IProgressController progressController)
        {
            if (pdfCompression == PdfCompression.Jbig2)
            {
                if (image.BitsPerPixel != 1)
                    return false;
                Jbig2EncoderSettings settings = (Jbig2EncoderSettings)options.GetJbig2Settings().Clone();
                // the segments are read one after the other (sequential organization)
                settings.RandomAccessFileOrganization = false;
                byte[] file;
                using (Jbig2Encoder encoder = new Jbig2Encoder(settings))
                using (MemoryStream fileStream = new MemoryStream())
                {
                    encoder.CreateNewFile = true;
                    ImageCollection images = new ImageCollection();
                    images.Add(image);
                    try
                    {
                        encoder.SaveImages(images, fileStream, progressController);
                    }
                    finally
                    {
                        images.Clear();
                    }
                    file = fileStream.ToArray();
                }
                WriteEmbeddedSegments(file, stream, options.GetStream());
                return true;
            }
            if (pdfCompression == PdfCompression.Jpeg2000)
            {
                using (Jpeg2000Encoder encoder = new Jpeg2000Encoder())
                {
                    encoder.Settings = options.GetJpeg2000Settings();
                    return encoder.SaveImage(image, stream, progressController);
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the segments of a JBIG2 file (ITU-T T.88, sequential organization) as a PDF
        /// embedded stream: without the file header, the end of page and end of file segments;
        /// segments of page association 0 go to <i>globals</i> when it is given.
        /// </summary>
        static void WriteEmbeddedSegments(byte[] file, Stream stream, Stream globals)
        {
            // file header (T.88, D.4): ID string (8 bytes), flags, number of pages (if known)
            int position = 8;
            byte fileFlags = file[position++];
            if ((fileFlags & 2) == 0)
                position += 4;
            while (position < file.Length)
            {
                int start = position;
                uint segmentNumber = ReadUInt32(file, position);
                position += 4;
                byte flags = file[position++];
                int segmentType = flags & 0x3F;
                bool pageAssociationIs4Bytes = (flags & 0x40) != 0;
                // referred-to segment count and retention flags (T.88, 7.2.4)
                int referredCount = file[position] >> 5;
                if (referredCount == 7)
                {
                    referredCount = (int)(ReadUInt32(file, position) & 0x1FFFFFFF);
                    position += 4 + (referredCount + 8) / 8;
                }
                else
                {
                    position += 1;
                }
                // referred-to segment numbers (T.88, 7.2.5)
                int referredSize = segmentNumber <= 256 ? 1 : segmentNumber <= 65536 ? 2 : 4;
                position += referredCount * referredSize;
                uint pageAssociation;
                if (pageAssociationIs4Bytes)
                {
                    pageAssociation = ReadUInt32(file, position);
                    position += 4;
                }
                else
                {
                    pageAssociation = file[position++];
                }
                uint dataLength = ReadUInt32(file, position);
                position += 4;
                int end = position + (int)dataLength;
                // 49 - end of page, 51 - end of file
                if (segmentType != 49 && segmentType != 51)
                {
                    Stream target = (pageAssociation == 0 && globals != null) ? globals : stream;
                    target.Write(file, start, end - start);
                }
                position = end;
            }
        }

        static uint ReadUInt32(byte[] data, int offset)
        {
            return (uint)((data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3]);
        }

        static void CopyStream(Stream source, Stream dest)
        {
            byte[] buffer = new byte[65536];
            int count;
            while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
                dest.Write(buffer, 0, count);
        }

        #endregion

    }
}
