using System;
using System.IO;

using App.Text;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// An image XObject (PDF 32000-1, 8.9.5): a stream of image samples, or of data of an image
    /// filter (DCTDecode, CCITTFaxDecode, JBIG2Decode, JPXDecode).
    /// </summary>
    public partial class PdfImageResource : PdfResource
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfImageResource"/> class with an image stream of a document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="basicObject">The image stream (or a reference to it).</param>
        public PdfImageResource(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfImageResource"/> class with an image, compressed with the default settings.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="image">The image.</param>
        /// <param name="compression">The compression.</param>
        public PdfImageResource(PdfDocument document, VintasoftImage image, PdfCompression compression)
            : this(document, image, compression, PdfCompressionSettings.DefaultSettings, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfImageResource"/> class with an image.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="image">The image.</param>
        /// <param name="compression">The compression; <see cref="PdfCompression.Auto"/> - CCITT fax for 1-bit images, else ZIP.</param>
        /// <param name="compressionSettings">The compression settings.</param>
        /// <param name="progressController">The progress controller, or null.</param>
        public PdfImageResource(
            PdfDocument document,
            VintasoftImage image,
            PdfCompression compression,
            PdfCompressionSettings compressionSettings,
            IProgressController progressController)
            : base(document, document.CreateIndirectObject(new PdfStream(document)).Reference)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            // A null settings object is replaced by new default settings.
            if (compressionSettings == null)
                compressionSettings = new PdfCompressionSettings();
            Encode(image, compression, compressionSettings, progressController);
        }

        /// <summary>
        /// Initializes a new image XObject of 8-bit gray samples (a soft mask).
        /// </summary>
        PdfImageResource(PdfDocument document, int width, int height, byte[] graySamples)
            : base(document, document.CreateIndirectObject(new PdfStream(document)).Reference)
        {
            PdfStream stream = StreamObject;
            SetImageEntries(stream, width, height);
            stream["ColorSpace"] = new PdfName("DeviceGray");
            stream["BitsPerComponent"] = new PdfIntegerNumber(8);
            stream.SetData(graySamples, true);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the resource type.
        /// </summary>
        public override PdfResourceType ResourceType
        {
            get { return PdfResourceType.Image; }
        }

        /// <summary>
        /// Gets the width of the image, in pixels.
        /// </summary>
        public int Width
        {
            // Read as a number and truncated; 0 when the entry is missing.
            get { return (int)StreamObject.GetFloat("Width", 0); }
        }

        /// <summary>
        /// Gets the height of the image, in pixels.
        /// </summary>
        public int Height
        {
            get { return (int)StreamObject.GetFloat("Height", 0); }
        }

        /// <summary>
        /// Gets the number of bits of a pixel of the decoded image.
        /// </summary>
        public int BitsPerPixel
        {
            get
            {
                ImageSampleCodec samples = GetSampleFormat();
                // An indexed pixel is a single index component.
                if (samples.ColorSpace == ImageSampleCodec.SampleColorSpace.Indexed)
                    return samples.BitsPerComponent;
                return samples.BitsPerComponent * samples.ComponentCount;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the colours (ARGB) of an image of 8 or fewer bits a pixel: the colours of an
        /// Indexed colour space, or the gray levels; an empty array for other images.
        /// </summary>
        internal int[] GetPalette()
        {
            ImageSampleCodec samples = GetSampleFormat();
            if (samples.ColorSpace == ImageSampleCodec.SampleColorSpace.Indexed)
                return samples.Palette;
            if (samples.ColorSpace != ImageSampleCodec.SampleColorSpace.Gray || samples.BitsPerComponent > 8)
                return new int[0];
            // Gray levels are spread evenly over 0..255, e.g. 2 bits give 0, 85, 170, 255.
            int count = 1 << samples.BitsPerComponent;
            int[] colors = new int[count];
            for (int i = 0; i < count; i++)
            {
                int gray = i * 255 / (count - 1);
                if (samples.InvertedDecode)
                    gray = 255 - gray;
                // Alpha is always 0xFF.
                colors[i] = unchecked((int)0xFF000000) | (gray << 16) | (gray << 8) | gray;
            }
            return colors;
        }

        /// <summary>
        /// Returns the sample format of the image (no samples): colour space, bits per
        /// component and Decode inversion of the image dictionary and its image filter.
        /// </summary>
        ImageSampleCodec GetSampleFormat()
        {
            PdfStream stream = StreamObject;
            ImageSampleCodec samples = new ImageSampleCodec();
            // An image mask is always 1 bit and its ColorSpace entry is ignored.
            bool imageMask = GetBoolean(stream, "ImageMask");
            samples.BitsPerComponent = imageMask ? 1 : (int)stream.GetFloat("BitsPerComponent", 8);
            samples.ColorSpace = ImageSampleCodec.SampleColorSpace.Gray;
            foreach (string filter in PdfStreamFilters.GetFilterNames(stream))
            {
                // A JPXDecode image without ColorSpace takes its colours from the JPEG 2000 data,
                // treated here as RGB. JBIG2 and CCITT data are always 1 bit, whatever
                // BitsPerComponent says.
                if (filter == "JPXDecode" && !stream.ContainsKey("ColorSpace"))
                    samples.ColorSpace = ImageSampleCodec.SampleColorSpace.Rgb;
                if (filter == "JBIG2Decode" || filter == "CCITTFaxDecode" || filter == "CCF")
                    samples.BitsPerComponent = 1;
            }
            if (!imageMask && stream.ContainsKey("ColorSpace"))
                SetColorSpace(samples, stream.Get("ColorSpace"));
            PdfArray decode = stream.GetArray("Decode");
            // Decode [1 0] toggles rather than sets inversion, so a Separation space, already
            // inverted, ends up uninverted.
            if (decode != null && decode.Count >= 2 && decode.GetFloat(0) > decode.GetFloat(1))
                samples.InvertedDecode = !samples.InvertedDecode;
            return samples;
        }

        /// <summary>
        /// Decodes the image.
        /// </summary>
        public VintasoftImage GetImage()
        {
            PdfStream stream = StreamObject;
            string[] filters = PdfStreamFilters.GetFilterNames(stream);
            int imageFilterIndex = -1;
            // Only the first image filter counts. Filters before it are undone by
            // GetDecodedDataUpToImageFilter.
            for (int i = 0; i < filters.Length && imageFilterIndex < 0; i++)
                if (PdfStreamFilters.IsImageFilter(filters[i]))
                    imageFilterIndex = i;
            byte[] data = stream.GetDecodedDataUpToImageFilter();
            // No image filter: the data are raw samples of Width x Height.
            if (imageFilterIndex < 0)
                return DecodeSamples(stream, data, Width, Height);

            PdfDictionary parameters = PdfStreamFilters.GetDecodeParams(stream, imageFilterIndex);
            switch (filters[imageFilterIndex])
            {
                case "DCTDecode":
                case "DCT":
                    using (JpegDecoder decoder = new JpegDecoder(new MemoryStream(data)))
                    {
                        VintasoftImage image = decoder.GetImage(0);
                        // the image must not depend on the decoder, which is closed here
                        VintasoftImage result = (VintasoftImage)image.Clone();
                        image.Dispose();
                        return result;
                    }

                case "JPXDecode":
                    using (PdfCodecImageHandler handler = new PdfCodecImageHandler())
                        return handler.DecodeImage(new MemoryStream(data), PdfCompression.Jpeg2000, null, null);

                case "JBIG2Decode":
                    {
                        Stream globals = null;
                        PdfStream globalsStream = parameters == null ? null : parameters.Get("JBIG2Globals") as PdfStream;
                        if (globalsStream != null)
                            globals = new MemoryStream(globalsStream.GetDecodedData());
                        // The JBIG2Globals stream is passed separately from the page data.
                        PdfImageSource source = new PdfImageSource(Document, 0, ObjectNumber, globals);
                        using (PdfCodecImageHandler handler = new PdfCodecImageHandler())
                        {
                            VintasoftImage image = handler.DecodeImage(new MemoryStream(data), PdfCompression.Jbig2, source, null);
                            // The image must not depend on the handler, which is disposed here.
                            VintasoftImage result = (VintasoftImage)image.Clone();
                            image.Dispose();
                            return result;
                        }
                    }

                case "CCITTFaxDecode":
                case "CCF":
                    {
                        int k = 0;
                        // K 0 and Columns 1728 are the CCITTFaxDecode defaults when DecodeParms
                        // gives no value.
                        int columns = 1728;
                        int rows = 0;
                        bool blackIs1 = false;
                        bool encodedByteAlign = false;
                        if (parameters != null)
                        {
                            k = (int)parameters.GetFloat("K", 0);
                            columns = (int)parameters.GetFloat("Columns", 1728);
                            rows = (int)parameters.GetFloat("Rows", 0);
                            blackIs1 = GetBoolean(parameters, "BlackIs1");
                            encodedByteAlign = GetBoolean(parameters, "EncodedByteAlign");
                        }
                        // Height takes precedence over Rows; Rows is used only when Height is
                        // missing or 0.
                        int height = Height > 0 ? Height : rows;
                        byte[] samples = ColorConversion.CcittFaxCodec.Decode(data, k, columns, height, blackIs1, encodedByteAlign);
                        // The decoded width is Columns, not the Width entry.
                        return DecodeSamples(stream, samples, columns, height);
                    }
            }
            throw new PdfException(string.Format("Unsupported filter {0}.", filters[imageFilterIndex]));
        }

        /// <summary>
        /// Returns the image as a stream of an image file: the JPEG or JPEG 2000 data as stored,
        /// other images as PNG files.
        /// </summary>
        public Stream GetAsStream()
        {
            PdfCompression compression = Compression;
            // JPEG and JPEG 2000 data are returned as stored, without re-encoding; filters before
            // the image filter are undone.
            if (compression == PdfCompression.Jpeg || compression == PdfCompression.Jpeg2000)
                return new MemoryStream(StreamObject.GetDecodedDataUpToImageFilter());
            MemoryStream result = new MemoryStream();
            using (VintasoftImage image = GetImage())
            using (PngEncoder encoder = new PngEncoder())
                encoder.SaveImage(image, result, (IProgressController)null);
            // Rewound so the caller reads from the start.
            result.Position = 0;
            return result;
        }

        /// <summary>
        /// Writes the image to the stream of this resource.
        /// </summary>
        void Encode(VintasoftImage image, PdfCompression compression, PdfCompressionSettings settings, IProgressController progressController)
        {
            // Auto and Undefined choose CCITT fax for 1-bit images and ZIP for all others.
            if (compression == PdfCompression.Auto || compression == PdfCompression.Undefined)
                compression = image.BitsPerPixel == 1 ? PdfCompression.CcittFax : PdfCompression.Zip;

            PdfStream stream = StreamObject;
            SetImageEntries(stream, image.Width, image.Height);

            VintasoftImage source = image;
            // CCITT fax and JBIG2 hold black-white images only
            if ((compression & (PdfCompression.CcittFax | PdfCompression.Jbig2)) != 0 && image.BitsPerPixel != 1)
                source = settings.BinarizationCommand.Execute(image);
            try
            {
                // Compression is a flag set, and the order of these checks decides precedence:
                // JBIG2, then JPEG 2000, then JPEG, then CCITT fax, then ZIP, LZW or none.
                if ((compression & (PdfCompression.Jpeg2000 | PdfCompression.Jbig2)) != 0)
                {
                    PdfCompression codecCompression = (compression & PdfCompression.Jbig2) != 0 ? PdfCompression.Jbig2 : PdfCompression.Jpeg2000;
                    ImageEncodingOptions options = new ImageEncodingOptions(null, settings.Jbig2Settings);
                    options.SetJpeg2000Settings(settings.Jpeg2000Settings);
                    MemoryStream data = new MemoryStream();
                    using (PdfCodecImageHandler handler = new PdfCodecImageHandler())
                    {
                        if (!handler.TryEncodeImage(source, data, codecCompression, options, progressController))
                            throw new PdfException(string.Format("The image cannot be compressed with {0}.", codecCompression));
                    }
                    if (codecCompression == PdfCompression.Jbig2)
                    {
                        stream["ColorSpace"] = new PdfName("DeviceGray");
                        stream["BitsPerComponent"] = new PdfIntegerNumber(1);
                        stream.SetEncodedData(data.ToArray(), "JBIG2Decode");
                    }
                    else
                    {
                        stream.SetEncodedData(data.ToArray(), "JPXDecode");
                    }
                }
                else if ((compression & PdfCompression.Jpeg) != 0)
                {
                    MemoryStream data = new MemoryStream();
                    using (JpegEncoder encoder = new JpegEncoder(settings.JpegSettings))
                        encoder.SaveImage(source, data, progressController);
                    byte[] jpeg = data.ToArray();
                    // ColorSpace follows the component count in the encoded JPEG's frame header,
                    // not the source image: 1 is gray, 4 is CMYK, anything else RGB.
                    int componentCount = GetJpegComponentCount(jpeg);
                    stream["ColorSpace"] = new PdfName(componentCount == 1 ? "DeviceGray" : componentCount == 4 ? "DeviceCMYK" : "DeviceRGB");
                    stream["BitsPerComponent"] = new PdfIntegerNumber(8);
                    if ((compression & PdfCompression.Zip) != 0)
                    {
                        stream.SetEncodedData(PdfStreamFilters.FlateEncode(jpeg), null);
                        // FlateDecode comes first because decoders apply the filters in array
                        // order, and Flate was applied last when encoding.
                        stream["Filter"] = new PdfArray(Document, new PdfName("FlateDecode"), new PdfName("DCTDecode"));
                    }
                    else
                    {
                        stream.SetEncodedData(jpeg, "DCTDecode");
                    }
                }
                else if ((compression & PdfCompression.CcittFax) != 0)
                {
                    ImageSampleCodec samples = ImageSampleCodec.FromImage(source, false);
                    // blackBit is the sample value that shows black: for a palette, the index of
                    // the darker entry; otherwise 1 when Decode is inverted.
                    int blackBit = samples.InvertedDecode ? 1 : 0;
                    if (samples.ColorSpace == ImageSampleCodec.SampleColorSpace.Indexed)
                        blackBit = GetBrightness(samples.Palette[1]) < GetBrightness(samples.Palette[0]) ? 1 : 0;
                    MemoryStream data = new MemoryStream();
                    new ColorConversion.CcittEncoder().Encode(source, data, blackBit == 0);
                    stream["ColorSpace"] = new PdfName("DeviceGray");
                    stream["BitsPerComponent"] = new PdfIntegerNumber(1);
                    stream.SetEncodedData(data.ToArray(), "CCITTFaxDecode");
                    PdfDictionary parameters = new PdfDictionary(Document);
                    // K -1 selects pure two-dimensional (Group 4) coding.
                    parameters["K"] = new PdfIntegerNumber(-1);
                    parameters["Columns"] = new PdfIntegerNumber(samples.Width);
                    parameters["Rows"] = new PdfIntegerNumber(samples.Height);
                    stream["DecodeParms"] = parameters;
                }
                else
                {
                    // Alpha samples are produced only when the settings ask for them on
                    // transparent images.
                    ImageSampleCodec samples = ImageSampleCodec.FromImage(source, settings.GenerateAlphaChannelForTransparentImages);
                    SetColorSpaceEntries(stream, samples);
                    if ((compression & PdfCompression.Zip) != 0)
                    {
                        stream.SetData(samples.Samples, true);
                    }
                    else if ((compression & PdfCompression.Lzw) != 0)
                    {
                        stream.SetEncodedData(LzwEncode(samples.Samples), "LZWDecode");
                    }
                    else
                    {
                        stream.SetData(samples.Samples, false);
                    }
                    if (samples.AlphaSamples != null)
                    {
                        // Alpha goes into a separate 8-bit gray image of the same size, which
                        // DecodeSamples needs in order to apply it.
                        PdfImageResource mask = new PdfImageResource(Document, samples.Width, samples.Height, samples.AlphaSamples);
                        stream["SMask"] = mask.IndirectReference;
                    }
                }
            }
            finally
            {
                // Only a binarized copy is disposed.
                if (source != image)
                    source.Dispose();
            }
        }

        /// <summary>
        /// Sets the entries every image XObject has.
        /// </summary>
        static void SetImageEntries(PdfStream stream, int width, int height)
        {
            stream["Type"] = new PdfName("XObject");
            stream["Subtype"] = new PdfName("Image");
            stream["Width"] = new PdfIntegerNumber(width);
            stream["Height"] = new PdfIntegerNumber(height);
        }

        /// <summary>
        /// Sets ColorSpace, BitsPerComponent and Decode of sample data.
        /// </summary>
        void SetColorSpaceEntries(PdfStream stream, ImageSampleCodec samples)
        {
            switch (samples.ColorSpace)
            {
                case ImageSampleCodec.SampleColorSpace.Gray:
                    stream["ColorSpace"] = new PdfName("DeviceGray");
                    if (samples.InvertedDecode)
                        stream["Decode"] = new PdfArray(Document, new PdfIntegerNumber(1), new PdfIntegerNumber(0));
                    break;
                case ImageSampleCodec.SampleColorSpace.Rgb:
                    stream["ColorSpace"] = new PdfName("DeviceRGB");
                    break;
                case ImageSampleCodec.SampleColorSpace.Cmyk:
                    stream["ColorSpace"] = new PdfName("DeviceCMYK");
                    break;
                case ImageSampleCodec.SampleColorSpace.Indexed:
                    {
                        // The palette is cut to 2^BitsPerComponent entries, e.g. 20 colours at 4
                        // bits gives 16. Alpha is dropped, so each entry is 3 RGB bytes, and hival
                        // is count - 1.
                        int count = Math.Min(samples.Palette.Length, 1 << samples.BitsPerComponent);
                        byte[] lookup = new byte[count * 3];
                        for (int i = 0; i < count; i++)
                        {
                            lookup[i * 3] = (byte)(samples.Palette[i] >> 16);
                            lookup[i * 3 + 1] = (byte)(samples.Palette[i] >> 8);
                            lookup[i * 3 + 2] = (byte)samples.Palette[i];
                        }
                        stream["ColorSpace"] = new PdfArray(Document,
                            new PdfName("Indexed"), new PdfName("DeviceRGB"), new PdfIntegerNumber(count - 1), new PdfString(lookup));
                        break;
                    }
            }
            stream["BitsPerComponent"] = new PdfIntegerNumber(samples.BitsPerComponent);
        }

        /// <summary>
        /// Decodes image samples with the ColorSpace, BitsPerComponent, Decode, ImageMask and
        /// SMask entries of the image dictionary.
        /// </summary>
        VintasoftImage DecodeSamples(PdfStream stream, byte[] data, int width, int height)
        {
            ImageSampleCodec samples = GetSampleFormat();
            samples.Width = width;
            samples.Height = height;
            samples.Samples = data;

            PdfStream mask = stream.Get("SMask") as PdfStream;
            // The soft mask is applied only when it matches the image size, has 8 bits and at most
            // one filter. Otherwise the image is decoded without alpha.
            if (mask != null && (int)mask.GetFloat("Width", 0) == width && (int)mask.GetFloat("Height", 0) == height
                && (int)mask.GetFloat("BitsPerComponent", 8) == 8 && PdfStreamFilters.GetFilterNames(mask).Length <= 1)
            {
                try
                {
                    samples.AlphaSamples = mask.GetDecodedData();
                }
                catch (PdfException)
                {
                    // a soft mask of an image filter is not applied
                }
            }
            return samples.ToImage();
        }

        /// <summary>
        /// Sets the colour space of samples from a ColorSpace entry.
        /// </summary>
        static void SetColorSpace(ImageSampleCodec samples, PdfBasicObject colorSpace)
        {
            // The family is a name, or the first element of an array.
            string family = colorSpace is PdfName ? ((PdfName)colorSpace).Value : null;
            PdfArray array = colorSpace as PdfArray;
            if (array != null && array.Count > 0)
                family = array.GetName(0);
            switch (family)
            {
                case "DeviceRGB":
                case "RGB":
                case "CalRGB":
                // Lab has 3 components and is decoded as RGB samples.
                case "Lab":
                    samples.ColorSpace = ImageSampleCodec.SampleColorSpace.Rgb;
                    break;
                case "DeviceCMYK":
                case "CMYK":
                    samples.ColorSpace = ImageSampleCodec.SampleColorSpace.Cmyk;
                    break;
                case "ICCBased":
                    {
                        // N comes from the ICC profile stream; 3 when there is no stream or no N.
                        PdfStream profile = array.Count > 1 ? array.Get(1) as PdfStream : null;
                        int n = profile == null ? 3 : (int)profile.GetFloat("N", 3);
                        samples.ColorSpace = n == 1 ? ImageSampleCodec.SampleColorSpace.Gray
                            : n == 4 ? ImageSampleCodec.SampleColorSpace.Cmyk : ImageSampleCodec.SampleColorSpace.Rgb;
                        break;
                    }
                case "Indexed":
                case "I":
                    {
                        ImageSampleCodec baseSpace = new ImageSampleCodec();
                        // Only the family of the base space is used, to read the lookup bytes.
                        SetColorSpace(baseSpace, array.Count > 1 ? array.Get(1) : null);
                        // hival + 1 colours; at least 1 is passed on when hival is missing.
                        int colorCount = array.Count > 2 ? (int)array.GetFloat(2) + 1 : 0;
                        PdfBasicObject lookupObject = array.Count > 3 ? array.Get(3) : null;
                        byte[] lookup = new byte[0];
                        if (lookupObject is PdfString)
                            lookup = ((PdfString)lookupObject).ValueAsBytes;
                        else if (lookupObject is PdfStream)
                            lookup = ((PdfStream)lookupObject).GetDecodedData();
                        samples.ColorSpace = ImageSampleCodec.SampleColorSpace.Indexed;
                        samples.Palette = ImageSampleCodec.GetPaletteFromLookup(baseSpace.ColorSpace, lookup, Math.Max(colorCount, 1));
                        break;
                    }
                case "Separation":
                case "DeviceN":
                    // a tint of 1 is full colourant: shown as gray, dark for high tints
                    samples.ColorSpace = ImageSampleCodec.SampleColorSpace.Gray;
                    samples.InvertedDecode = true;
                    break;
                // Unknown families are decoded as one gray component.
                default:
                    samples.ColorSpace = ImageSampleCodec.SampleColorSpace.Gray;
                    break;
            }
        }

        static bool GetBoolean(PdfDictionary dictionary, string key)
        {
            PdfBoolean value = dictionary.Get(key) as PdfBoolean;
            return value != null && value.Value;
        }

        static int GetBrightness(int argb)
        {
            // Unweighted R + G + B sum, 0..765; it is only used to compare two palette entries.
            return ((argb >> 16) & 0xFF) + ((argb >> 8) & 0xFF) + (argb & 0xFF);
        }

        /// <summary>
        /// Returns the number of components of a JPEG file (from its start of frame marker).
        /// </summary>
        static int GetJpegComponentCount(byte[] jpeg)
        {
            // Skips the SOI marker (FF D8).
            int position = 2;
            while (position + 4 <= jpeg.Length)
            {
                if (jpeg[position] != 0xFF)
                {
                    position++;
                    continue;
                }
                int marker = jpeg[position + 1];
                // 0xFF fill bytes before a marker are skipped.
                if (marker == 0xFF)
                {
                    position++;
                    continue;
                }
                int length = (jpeg[position + 2] << 8) | jpeg[position + 3];
                // SOF0..SOF15 except DHT (C4), JPG (C8) and DAC (CC)
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    return position + 9 < jpeg.Length ? jpeg[position + 9] : 3;
                // The segment length counts its own two length bytes but not the marker.
                position += 2 + length;
            }
            return 3;
        }

        /// <summary>
        /// Encodes data with the LZWDecode filter's code (PDF 32000-1, 7.4.4; EarlyChange 1).
        /// </summary>
        static byte[] LzwEncode(byte[] data)
        {
            const int ClearTable = 256;
            const int EndOfData = 257;
            MemoryStream result = new MemoryStream();
            int bitBuffer = 0;
            int bitCount = 0;
            int codeLength = 9;
            // Key: prefix code shifted left 8 bits, OR the next byte; value: the new code.
            System.Collections.Generic.Dictionary<long, int> table = new System.Collections.Generic.Dictionary<long, int>();
            int nextCode = 258;

            Action<int> write = delegate (int code)
            {
                bitBuffer = (bitBuffer << codeLength) | code;
                bitCount += codeLength;
                while (bitCount >= 8)
                {
                    result.WriteByte((byte)(bitBuffer >> (bitCount - 8)));
                    bitCount -= 8;
                }
                bitBuffer &= (1 << bitCount) - 1;
            };

            // Codes 256 and 257 are Clear and EOD, so table codes start at 258.
            write(ClearTable);
            int prefix = -1;
            for (int i = 0; i < data.Length; i++)
            {
                int c = data[i];
                if (prefix < 0)
                {
                    prefix = c;
                    continue;
                }
                long key = ((long)prefix << 8) | (uint)c;
                int code;
                if (table.TryGetValue(key, out code))
                {
                    prefix = code;
                    continue;
                }
                write(prefix);
                table.Add(key, nextCode++);
                // with EarlyChange 1 the code length grows one code early
                if (nextCode + 1 > (1 << codeLength))
                {
                    // At 12 bits (4096 codes) a Clear code is written, still 12 bits wide, and the
                    // table restarts at 9 bits.
                    if (codeLength == 12)
                    {
                        write(ClearTable);
                        table.Clear();
                        nextCode = 258;
                        codeLength = 9;
                    }
                    else
                    {
                        codeLength++;
                    }
                }
                prefix = c;
            }
            // Flushes the last prefix; empty data writes only Clear and EOD.
            if (prefix >= 0)
                write(prefix);
            write(EndOfData);
            // The last byte is padded with zero bits.
            if (bitCount > 0)
                result.WriteByte((byte)(bitBuffer << (8 - bitCount)));
            return result.ToArray();
        }

        #endregion

    }
}
