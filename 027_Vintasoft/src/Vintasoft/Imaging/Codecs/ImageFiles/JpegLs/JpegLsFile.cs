using System;
using System.Drawing;
using System.IO;

using ColorConversion;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles.JpegLs
{
    /// <summary>
    /// A JPEG-LS file (ITU-T T.87): the frame header (SOF55), the preset parameters (LSE) and the first scan, decoded by the
    /// scan decoder; one page of grey samples.
    /// </summary>
    internal sealed class JpegLsFile
    {
        private ImageFileSource source;

        private FrameHeaderBlock frameHeader;

        private JpegLsScanHeader scanHeader;

        /// <summary>
        /// Reads the marker segments from SOI up to the end of the first scan's coded data.
        /// </summary>
        internal JpegLsFile(Stream stream)
        {
            source = new ImageFileSource(stream);
            PresetParametersBlock presetParameters = null;
            while (scanHeader == null)
            {
                if (source.ReadByte() != 0xFF)
                    continue;
                byte marker = source.ReadByte();
                // Any number of 0xFF fill bytes may come before the marker code.
                while (marker == 0xFF)
                    marker = source.ReadByte();
                // SOI has no length field, so the search moves on to the next marker.
                if (marker == 0xD8)
                    continue;
                // The segment length counts its own two bytes, so 2 is taken off to get the bytes
                // that follow.
                long length = (source.ReadByte() << 8 | source.ReadByte()) - 2;
                long offset = source.Position;
                if (marker == 0xF7)
                    frameHeader = new FrameHeaderBlock(source, offset, length);
                else if (marker == 0xF8)
                    presetParameters = new PresetParametersBlock(source, offset, length);
                else if (marker == 0xDA)
                    scanHeader = new JpegLsScanHeader(source, offset, frameHeader);
                // Each segment is left by jumping to its end, so the next search does not depend
                // on how much a block read. Unknown segments are skipped whole.
                source.Position = offset + length;
            }
            if (presetParameters == null)
                presetParameters = new PresetParametersBlock((1 << frameHeader.Precision()) - 1, scanHeader.Near());
            scanHeader.PresetParameters(presetParameters);
            // the coded data ends at the first 0xFF followed by a byte with its high bit set (a marker)
            source.Position = scanHeader.DataOffset();
            // Inside coded data an 0xFF is only followed by a byte below 0x80. The first 0xFF
            // followed by a byte of 0x80 or more is therefore a marker.
            while (source.ReadByte() != 0xFF || source.ReadByte() < 0x80)
            {
            }
            // Two bytes back is the 0xFF of that marker.
            scanHeader.DataOffset(source.Position - 2);
        }

        internal int Width
        {
            get { return frameHeader.Width(); }
        }

        internal int Height
        {
            get { return frameHeader.Height(); }
        }

        internal PixelFormat PixelFormat
        {
            get
            {
                // Only one grey component in a single scan is supported.
                if (frameHeader.ComponentCount() != 1 || scanHeader.ScanComponentCount() != 1)
                    throw new NotSupportedException();
                return frameHeader.Precision() <= 8 ? PixelFormat.Gray8 : PixelFormat.Gray16;
            }
        }

        /// <summary>
        /// Decodes the samples of the scan into an image.
        /// </summary>
        internal VintasoftImage GetImage(IProgressController progressController)
        {
            // Read first, so an unsupported format throws before any decoding starts.
            PixelFormat pixelFormat = PixelFormat;
            int width = Width, height = Height;
            RunLengthScanDecoder decoder = new RunLengthScanDecoder(source, width, height, scanHeader);
            decoder.Initialize();
            decoder.OpenScanData();
            if (progressController != null)
            {
                progressController.Start(1);
                progressController.NextStage(this, false);
            }
            ushort[] samples = decoder.DecodeRows(width, height, 1, progressController, this);
            if (samples == null)
                return null;
            if (progressController != null)
                progressController.Finish(this);
            VintasoftImage image = new VintasoftImage(width, height, pixelFormat);
            int bytesPerSample = pixelFormat == PixelFormat.Gray8 ? 1 : 2;
            byte[] row = new byte[width * bytesPerSample];
            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Write);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        ushort sample = samples[y * width + x];
                        // Gray16 rows take the low byte of each sample first.
                        row[x * bytesPerSample] = (byte)sample;
                        if (bytesPerSample == 2)
                            row[x * 2 + 1] = (byte)(sample >> 8);
                    }
                    pm.WriteRowData(y, row);
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
            return image;
        }
    }
}
