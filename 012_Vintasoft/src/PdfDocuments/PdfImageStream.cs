/*
 * Builds a PDF image stream from scanner pixels and writes it through the base class. The width,
 * height, bits per component and color space go into the object dictionary, and a filter is picked
 * from the bit depth and the conformance settings. The pixels are then CCITT Group 4 coded, JPEG
 * coded, or repacked into PDF row layout. ColorSpace and Palette share one dictionary entry, so
 * the color space must be set before the palette. An existing stream can also be wrapped by
 * reference, and its color space is then parsed from the dictionary on first use.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Vintasoft.Twain;

using BitStreams;
using EncodedStrings;
using Pdf.Document;
using Pdf.Encoding;
using Pdf.Objects;
using PdfParsing;

namespace PdfDocuments
{
    /// <summary>
    /// Image stream of PDF document.
    /// </summary>
    internal class PdfImageStream : ImageStreamBase
    {
        #region Fields

        /// <summary>
        /// The color space of the image.
        /// </summary>
        ImageColorSpace colorSpace;

        #endregion



        #region Constructors

        /// <summary>
        /// Wraps an existing image stream found by reference; nothing is converted or written here.
        /// </summary>
        internal PdfImageStream(PdfDocument document, PdfReference reference)
            : base(document, reference)
        {
        }

        /// <summary>
        /// Creates a new image stream and fills it at once from the given pixels; Initialize does
        /// all the conversion and writing.
        /// </summary>
        internal PdfImageStream(
            PdfDocument document,
            int width,
            int height,
            int bitsPerPixel,
            int pixelFormat,
            float resolutionX,
            float resolutionY,
            byte[] palette,
            byte[] imageData,
            TwainImageCompression compression,
            ImageFilter2 filter,
            JpegOptions jpegOptions)
            : base(document, PdfConstants.XRefStmKey)
        {
            GetObjectDictionary().SetName(PdfConstants.ColorSpaceKey, EncodedStringTable.DecodeAt236Len10());
            Initialize(width, height, bitsPerPixel, pixelFormat, resolutionX, resolutionY,
                palette, imageData, compression, filter, jpegOptions);
        }

        #endregion



        #region Properties

        internal override string Subtype
        {
            get
            {
                return EncodedStringTable.DecodeAt236Len4();
            }
        }

        /// <summary>
        /// Gets or sets the color space of the image.
        /// </summary>
        ImageColorSpace ColorSpace
        {
            get
            {
                // Undefined means not yet known, so the dictionary entry is parsed; once a value
                // has been assigned or an indexed array parsed, the field answers directly.
                if (colorSpace == ImageColorSpace.Undefined)
                {
                    PdfNode node = GetObjectDictionary().GetItem(PdfConstants.OutputCondKey);
                    if (node != null)
                    {
                        // A reference is resolved first, so a direct name or array and an indirect
                        // one are handled the same way.
                        if (node is PdfReference)
                            node = ((PdfReference)node).Resolve().GetValue();
                        if (node is PdfName)
                            return ParseColorSpace(((PdfName)node).GetValue());
                        if (node is PdfArray)
                        {
                            PdfArray array = (PdfArray)node;
                            // An indexed entry is an array of at least four items led by the
                            // DescriptorKey name, whose second item names the base space; the base
                            // is parsed and Indexed is added, so a gray base gives DeviceGray |
                            // Indexed.
                            if (array.GetCount() >= 4 &&
                                array.GetItemAt(0) is PdfName &&
                                ((PdfName)array.GetItemAt(0)).GetValue() == PdfConstants.DescriptorKey &&
                                array.GetItemAt(1) is PdfName)
                            {
                                colorSpace = ParseColorSpace(((PdfName)array.GetItemAt(1)).GetValue());
                                colorSpace |= ImageColorSpace.Indexed;
                                return colorSpace;
                            }
                        }
                    }
                }
                // Reached when the field is already known, or when the entry is missing or has
                // another form, which leaves Undefined.
                return colorSpace;
            }
            set
            {
                colorSpace = value;
                // The old entry is removed first, so assigning Undefined leaves no color space
                // entry at all.
                GetObjectDictionary().Remove(PdfConstants.OutputCondKey);
                if (colorSpace != ImageColorSpace.Undefined)
                {
                    string name = GetColorSpaceName(colorSpace);
                    if ((colorSpace & ImageColorSpace.Indexed) != 0)
                    {
                        // An indexed space is written as [DescriptorKey, base name, 0, empty
                        // string]; the zero and the empty string are placeholders that the Palette
                        // setter replaces, so ColorSpace must be assigned before Palette.
                        PdfArray array = new PdfArray();
                        array.Add(new PdfName(PdfConstants.DescriptorKey));
                        array.Add(new PdfName(name));
                        array.Add(new PdfInteger(0));
                        array.Add(new PdfString(""));
                        GetObjectDictionary().SetItem(PdfConstants.OutputCondKey, array);
                        return;
                    }
                    // Non-indexed spaces are stored as a bare name.
                    GetObjectDictionary().SetName(PdfConstants.OutputCondKey, name);
                }
            }
        }

        /// <summary>
        /// Sets the palette of the indexed color space.
        /// </summary>
        byte[] Palette
        {
            set
            {
                // The palette goes into the indexed array made by the ColorSpace setter; if the
                // entry is absent, is a name, or does not hold exactly four items, nothing is
                // written.
                PdfNode node = GetObjectDictionary().GetItem(PdfConstants.OutputCondKey);
                if (node != null)
                {
                    if (node is PdfReference)
                        node = ((PdfReference)node).Resolve().GetValue();
                    if (node is PdfArray)
                    {
                        PdfArray array = (PdfArray)node;
                        if (array.GetCount() == 4)
                        {
                            // The third item is the highest palette index, counting three bytes
                            // per entry: a 6-byte, two-color palette gives 6 / 3 - 1 = 1.
                            array.SetItemAt(2, new PdfInteger(value.Length / 3 - 1));
                            array.SetItemAt(3, new PdfString(value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the number of bits per color component.
        /// </summary>
        int BitsPerComponent
        {
            set
            {
                // Initialize sets this from GetImageInfo, and the JPEG branch later overrides it
                // with 8.
                GetObjectDictionary().SetInteger(PdfConstants.NameKey, value);
            }
        }

        /// <summary>
        /// Sets the decode parameters of the stream.
        /// </summary>
        PdfFilterParameters DecodeParameters
        {
            set
            {
                // Replaces the decode parameters on the stream's encoding as a whole.
                GetStreamObject().GetEncoding().SetDecodeParams(value);
            }
        }

        #endregion



        #region Methods

        internal override ImageFilter2 GetFilter()
        {
            return base.GetFilter();
        }

        internal override void SetFilter(ImageFilter2 filter)
        {
        }

        internal override ObjectKind GetObjectKind()
        {
            return ObjectKind.Image;
        }

        /// <summary>
        /// Converts the image data and writes it to the stream.
        /// </summary>
        void Initialize(
            int width,
            int height,
            int bitsPerPixel,
            int pixelFormat,
            float resolutionX,
            float resolutionY,
            byte[] palette,
            byte[] imageData,
            TwainImageCompression compression,
            ImageFilter2 filter,
            JpegOptions jpegOptions)
        {
            // Clearing the decode parameters first means that only the CCITT or predictor branches
            // below can leave parameters on the stream.
            DecodeParameters = null;
            SetWidth(width);
            SetHeight(height);

            int pdfBitsPerPixel;
            int bitsPerComponent;
            bool isColor;
            bool isIndexed;
            // GetImageInfo derives the PDF pixel depth, the component depth and whether the image
            // is color or indexed; pdfBitsPerPixel later sets the target row stride.
            BitmapHelpers.GetImageInfo(bitsPerPixel, palette, out pdfBitsPerPixel, out bitsPerComponent, out isColor, out isIndexed);
            BitsPerComponent = bitsPerComponent;

            ImageColorSpace imageColorSpace = isColor ? ImageColorSpace.DeviceRGB : ImageColorSpace.DeviceGray;
            if (isIndexed)
                imageColorSpace |= ImageColorSpace.Indexed;
            // The color space is set before the palette because the Palette setter writes into the
            // array that this assignment creates.
            ColorSpace = imageColorSpace;
            if ((imageColorSpace & ImageColorSpace.Indexed) != 0)
                Palette = BitmapHelpers.GetPdfPalette(bitsPerPixel, palette);

            // choose the filter by the bit depth
            if (filter == ImageFilter2.Auto || filter == ImageFilter2.None)
            {
                // Auto and None both choose by depth: 1 bit gives CCITTFax, 4, 8 and 16 bits give
                // LZW, and any other depth, such as 24 or 32, gives JPEG.
                if (bitsPerPixel == 1)
                    filter = ImageFilter2.CCITTFax;
                else if (bitsPerPixel == 4 || bitsPerPixel == 8)
                    filter = ImageFilter2.LZW;
                else if (bitsPerPixel == 16)
                    filter = ImageFilter2.LZW;
                else
                    filter = ImageFilter2.JPEG;
            }

            // CCITT compression is possible only for black-white images without palette
            if ((filter & ImageFilter2.CCITTFax) != 0)
            {
                // A CCITT request, whether chosen above or passed in, is kept only for 1-bit
                // images without a palette; indexed 1-bit images and every other depth fall back
                // to LZW, so the Group 4 encoder below only receives 1-bit data.
                if (bitsPerPixel == 1)
                {
                    if (isIndexed)
                        filter = ImageFilter2.LZW;
                }
                else
                {
                    filter = ImageFilter2.LZW;
                }
            }

            // Under the default conformance settings LZW becomes ZIP; this runs after all the
            // choices above, so an LZW fallback can still end up as ZIP.
            if (GetDocument().GetConformance() == PdfConformanceSettings.Default() && filter == ImageFilter2.LZW)
                filter = ImageFilter2.ZIP;

            // data stays null unless CCITT or JPEG coding fills it, and null sends the pixels to
            // the row repacking below.
            byte[] data = null;

            if ((filter & ImageFilter2.CCITTFax) != 0)
            {
                // Input that is already Group 4 compressed is in the target coding and is copied
                // unchanged.
                if (compression == TwainImageCompression.Group4)
                {
                    data = new byte[imageData.Length];
                    Array.Copy(imageData, data, imageData.Length);
                }
                else
                {
                    MemoryStream stream = new MemoryStream();
                    Group4Encoder encoder = new Group4Encoder();
                    // Group4Encoder takes the first palette byte to decide which bit value is
                    // black, and it ends the coded data with two EOL codes.
                    encoder.Encode(width, height, bitsPerPixel, palette, imageData, stream);
                    data = new byte[stream.Length];
                    stream.Position = 0L;
                    stream.Read(data, 0, (int)stream.Length);
                    stream.Close();
                    stream.Dispose();
                }
                PdfFilterParameters ccittParameters = new PdfFilterParameters();
                // colors receives the width and rows receives the height; K = -1 marks pure
                // two-dimensional Group 4 coding, which is what the encoder produces.
                ccittParameters.colors = width;
                ccittParameters.rows = height;
                ccittParameters.kFactor = -1;
                GetStreamObject().GetEncoding().SetDecodeParams(ccittParameters);
            }

            if ((filter & ImageFilter2.JPEG) != 0)
            {
                // JPEG output is written as 8-bit RGB unless one of the gray cases below applies.
                ColorSpace = ImageColorSpace.DeviceRGB;
                BitsPerComponent = 8;
                if (compression == TwainImageCompression.Jpeg)
                {
                    // Data that is already JPEG is copied unchanged; an 8-bit source is taken to
                    // be a single-channel gray JPEG.
                    if (bitsPerPixel == 8)
                        ColorSpace = ImageColorSpace.DeviceGray;
                    data = new byte[imageData.Length];
                    Array.Copy(imageData, data, imageData.Length);
                }
                else
                {
                    // Grayscale here means 16-bit input or a palette that BitmapHelpers judges to
                    // be gray; JpegEncoder receives every source parameter.
                    if (IsGrayscale(bitsPerPixel, palette))
                        ColorSpace = ImageColorSpace.DeviceGray;
                    data = JpegEncoder.Encode(width, height, bitsPerPixel, pixelFormat, resolutionX, resolutionY, palette, imageData, jpegOptions);
                }
            }

            if (data == null)
            {
                // Source rows and PDF rows can have different strides, so both are computed and
                // each row is placed at its own offset.
                int sourceStride = BitmapHelpers.GetStride(width, bitsPerPixel);
                int pdfStride = BitmapHelpers.GetPdfStride(width, pdfBitsPerPixel);
                int dataLength = imageData.Length;
                // The target is sized pdfStride * height; for example, 100 rows of 300 bytes give
                // 30,000 bytes.
                data = new byte[pdfStride * height];
                int sourceIndex = 0;
                int destIndex = 0;
                if (bitsPerPixel == 16)
                {
                    // 16-bit gray to 8-bit gray
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            // Two little-endian source bytes form a 16-bit sample, which is scaled
                            // to 0..255 and truncated: 0xFFFF gives 255 and 0x8000 gives 127.
                            data[destIndex] = (byte)(255f * (imageData[sourceIndex + 1] << 8 | imageData[sourceIndex]) / 65535f);
                            sourceIndex += 2;
                            destIndex++;
                        }
                        // Both indexes jump to the start of the next row, skipping any padding at
                        // the end of either row.
                        sourceIndex = (y + 1) * sourceStride;
                        destIndex = (y + 1) * pdfStride;
                    }
                }
                else if (bitsPerPixel == 32)
                {
                    // 32-bit to 24-bit
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            // The first three of every four source bytes are kept and the fourth
                            // is dropped.
                            data[destIndex] = imageData[sourceIndex];
                            data[destIndex + 1] = imageData[sourceIndex + 1];
                            data[destIndex + 2] = imageData[sourceIndex + 2];
                            sourceIndex += 4;
                            destIndex += 3;
                        }
                    }
                }
                else if (bitsPerPixel == 48)
                {
                    // 48-bit to 24-bit
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            // Each of the three 16-bit little-endian channels is scaled to one
                            // byte in the same way as the 16-bit gray case.
                            data[destIndex] = (byte)(255f * (imageData[sourceIndex + 1] << 8 | imageData[sourceIndex]) / 65535f);
                            data[destIndex + 1] = (byte)(255f * (imageData[sourceIndex + 3] << 8 | imageData[sourceIndex + 2]) / 65535f);
                            data[destIndex + 2] = (byte)(255f * (imageData[sourceIndex + 5] << 8 | imageData[sourceIndex + 4]) / 65535f);
                            sourceIndex += 6;
                            destIndex += 3;
                        }
                        sourceIndex = (y + 1) * sourceStride;
                        destIndex = (y + 1) * pdfStride;
                    }
                }
                else if (sourceStride == pdfStride)
                {
                    // With equal strides the layouts match, and the whole source is copied in one
                    // call.
                    Array.Copy(imageData, data, dataLength);
                }
                else
                {
                    for (int y = 0; y < height; y++)
                    {
                        // Each row copies pdfStride bytes, the PDF row width, while the source
                        // index advances by the source stride.
                        Array.Copy(imageData, sourceIndex, data, destIndex, pdfStride);
                        sourceIndex += sourceStride;
                        destIndex += pdfStride;
                    }
                }
            }

            // A predictor is attached only when both ZIP and Predictor are set; if CreatePredictor
            // returns null, no parameters are set.
            if ((filter & ImageFilter2.ZIP) != 0 && (filter & ImageFilter2.Predictor) != 0)
            {
                PdfFilterParameters predictor = PdfFilterParameters.CreatePredictor(width, bitsPerPixel);
                if (predictor != null)
                    GetStreamObject().GetEncoding().SetDecodeParams(predictor);
            }

            // WriteData calls the base WriteEncoded, because this class's own override throws.
            WriteData(data, filter, jpegOptions);
        }

        /// <summary>
        /// Returns the color space that corresponds to the specified name.
        /// </summary>
        static ImageColorSpace ParseColorSpace(string name)
        {
            // Maps names written by GetColorSpaceName back to flags; the gray name yields
            // DeviceGray with Indexed already set, and an unknown name yields Undefined.
            if (name == PdfConstants.RegistryKey)
                return ImageColorSpace.DeviceGray | ImageColorSpace.Indexed;
            if (name == PdfConstants.SupplementKey)
                return ImageColorSpace.DeviceCMYK;
            if (name == PdfConstants.OrderingKey)
                return ImageColorSpace.DeviceRGB;
            if (name == PdfConstants.CidSystemInfoKey)
                return ImageColorSpace.ICCBased;
            return ImageColorSpace.Undefined;
        }

        /// <summary>
        /// Returns the name of the specified color space.
        /// </summary>
        static string GetColorSpaceName(ImageColorSpace value)
        {
            // Gray and RGB each share one name with their indexed form, since the indexed array
            // carries the base name; any other combination, such as indexed CMYK, throws
            // NotSupportedException.
            switch (value)
            {
                case ImageColorSpace.DeviceGray:
                case ImageColorSpace.DeviceGray | ImageColorSpace.Indexed:
                    return PdfConstants.RegistryKey;
                case ImageColorSpace.DeviceRGB | ImageColorSpace.Indexed:
                    return PdfConstants.OrderingKey;
                case ImageColorSpace.DeviceCMYK:
                    return PdfConstants.SupplementKey;
                case ImageColorSpace.DeviceRGB:
                    return PdfConstants.OrderingKey;
                case ImageColorSpace.ICCBased:
                    return PdfConstants.CidSystemInfoKey;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Writes the encoded image data to the stream.
        /// </summary>
        void WriteData(byte[] data, ImageFilter2 filter, JpegOptions jpegOptions)
        {
            base.WriteEncoded(data, filter, jpegOptions);
        }

        internal override void WriteEncoded(byte[] data, ImageFilter2 filter, JpegOptions jpegOptions)
        {
            // Writing through this override is refused; image data enters only through Initialize,
            // which reaches the base method via WriteData.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sets the image height.
        /// </summary>
        void SetHeight(int value)
        {
            GetObjectDictionary().SetInteger(EncodedStringTable.DecodeAt19658Len12(), value);
        }

        /// <summary>
        /// Sets the image width.
        /// </summary>
        void SetWidth(int value)
        {
            GetObjectDictionary().SetInteger(EncodedStringTable.DecodeAt19430Len10(), value);
        }

        internal override string[] GetResourceNames()
        {
            // The list always holds EncryptKey, then adds IdKey for a gray color space and
            // OutputIntentsKey for an RGB one; the test is by flag, so indexed spaces count as
            // well.
            List<string> names = new List<string>();
            names.Add(PdfConstants.EncryptKey);
            if ((ColorSpace & ImageColorSpace.DeviceGray) != 0)
                names.Add(PdfConstants.IdKey);
            if ((ColorSpace & ImageColorSpace.DeviceRGB) != 0)
                names.Add(PdfConstants.OutputIntentsKey);
            return names.ToArray();
        }

        /// <summary>
        /// Returns a value indicating whether the image is grayscale.
        /// </summary>
        static bool IsGrayscale(int bitsPerPixel, byte[] palette)
        {
            // 16-bit input is treated as single-channel gray, as the 16-bit conversion in
            // Initialize assumes.
            if (bitsPerPixel == 16)
                return true;
            return BitmapHelpers.IsGrayscalePalette(bitsPerPixel, palette);
        }

        #endregion
    }
}
