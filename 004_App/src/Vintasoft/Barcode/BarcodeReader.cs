using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using Vintasoft.Barcode.BarcodeInfo;

using ZXing;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Reads barcodes from images with the settings in <see cref="Settings"/>.
    /// The symbologies that have no decoder in the build are handed on to the ZXing.Net decoders.
    /// </summary>
    public sealed class BarcodeReader : IDisposable
    {
        /// <summary>
        /// The ZXing.Net formats of the barcode types that are handed on to ZXing.Net.
        /// </summary>
        static readonly Dictionary<BarcodeType, BarcodeFormat> _zxingFormats = new Dictionary<BarcodeType, BarcodeFormat>
        {
            { BarcodeType.Code39, BarcodeFormat.CODE_39 },
            { BarcodeType.Code93, BarcodeFormat.CODE_93 },
            { BarcodeType.Code128, BarcodeFormat.CODE_128 },
            { BarcodeType.Codabar, BarcodeFormat.CODABAR },
            { BarcodeType.Interleaved2of5, BarcodeFormat.ITF },
            { BarcodeType.EAN8, BarcodeFormat.EAN_8 },
            { BarcodeType.EAN13, BarcodeFormat.EAN_13 },
            { BarcodeType.UPCA, BarcodeFormat.UPC_A },
            { BarcodeType.UPCE, BarcodeFormat.UPC_E },
            { BarcodeType.Plus2, BarcodeFormat.UPC_EAN_EXTENSION },
            { BarcodeType.Plus5, BarcodeFormat.UPC_EAN_EXTENSION },
            { BarcodeType.MSI, BarcodeFormat.MSI },
            { BarcodeType.Pharmacode, BarcodeFormat.PHARMA_CODE },
            { BarcodeType.IntelligentMail, BarcodeFormat.IMB },
            { BarcodeType.RSS14, BarcodeFormat.RSS_14 },
            { BarcodeType.RSSExpanded, BarcodeFormat.RSS_EXPANDED },
            { BarcodeType.PDF417, BarcodeFormat.PDF_417 },
            { BarcodeType.QR, BarcodeFormat.QR_CODE },
            { BarcodeType.DataMatrix, BarcodeFormat.DATA_MATRIX },
            { BarcodeType.Aztec, BarcodeFormat.AZTEC },
            { BarcodeType.MaxiCode, BarcodeFormat.MAXICODE },
        };

        ReaderSettings _settings = new ReaderSettings();

        /// <summary>
        /// Gets or sets the reader settings.
        /// </summary>
        public ReaderSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        /// <summary>
        /// Reads the barcodes of the searched types from the active frame of an image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>The found barcodes; an empty array when none is found.</returns>
        public IBarcodeInfo[] ReadBarcodes(Image image)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            Stopwatch watch = Stopwatch.StartNew();
            List<IBarcodeInfo> found = new List<IBarcodeInfo>();
            List<BarcodeFormat> formats = new List<BarcodeFormat>();
            foreach (KeyValuePair<BarcodeType, BarcodeFormat> format in _zxingFormats)
            {
                if ((_settings.ScanBarcodeTypes & format.Key) != 0 && !formats.Contains(format.Value))
                    formats.Add(format.Value);
            }
            if (formats.Count == 0)
                return found.ToArray();

            using (Bitmap bitmap = new Bitmap(image))
            {
                ZXing.BarcodeReader reader = new ZXing.BarcodeReader();
                reader.Options.PossibleFormats = formats;
                // Vertical scan directions need the image turned by 90 degrees.
                reader.AutoRotate = (_settings.ScanDirection & (ScanDirection.TopToBottom | ScanDirection.BottomToTop)) != 0;
                // The plain pass runs first; the thorough pass (inverted images, denser row sampling)
                // runs only when fewer barcodes than expected were found and time is left.
                for (int pass = 0; pass < 2 && found.Count < _settings.ExpectedBarcodes; pass++)
                {
                    if (pass == 1)
                    {
                        if (_settings.RecognitionTimeout > 0 && watch.ElapsedMilliseconds > _settings.RecognitionTimeout)
                            break;
                        reader.Options.TryHarder = true;
                        reader.TryInverted = true;
                    }
                    Result[] results = reader.DecodeMultiple(bitmap);
                    if (results == null)
                        continue;
                    foreach (Result result in results)
                    {
                        IBarcodeInfo info = CreateBarcodeInfo(result);
                        if (info == null || info.Confidence < _settings.MinConfidence || Contains(found, info))
                            continue;
                        _settings.InvokeVerifyBarcode(this, info);
                        found.Add(info);
                        if (found.Count >= _settings.ExpectedBarcodes)
                            break;
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Turns a ZXing.Net result into barcode information, or null when its type is not searched.
        /// </summary>
        IBarcodeInfo CreateBarcodeInfo(Result result)
        {
            BarcodeType type = BarcodeType.None;
            foreach (KeyValuePair<BarcodeType, BarcodeFormat> format in _zxingFormats)
            {
                if (format.Value == result.BarcodeFormat && (_settings.ScanBarcodeTypes & format.Key) != 0)
                {
                    type = format.Key;
                    break;
                }
            }
            if (type == BarcodeType.Plus2 || type == BarcodeType.Plus5)
                type = result.Text.Length == 2 ? BarcodeType.Plus2 : BarcodeType.Plus5;
            if (type == BarcodeType.None || (_settings.ScanBarcodeTypes & type) == 0)
                return null;

            ValueItemBase[] valueItems = new ValueItemBase[] { new TextValueItem(result.Text) };
            Region region = GetRegion(result.ResultPoints);
            IBarcodeInfo info;
            if (type == BarcodeType.QR || type == BarcodeType.DataMatrix || type == BarcodeType.Aztec
                || type == BarcodeType.MaxiCode || type == BarcodeType.PDF417)
            {
                // ZXing.Net reports a result only after its error correction succeeded.
                info = new BarcodeInfo2D(type, result.Text, valueItems, region) { Confidence = 100 };
            }
            else
            {
                // ZXing.Net reports a linear result only after its checks passed.
                info = new BarcodeInfo1D(type, result.Text, valueItems, region) { Confidence = 100 };
            }
            return info;
        }

        /// <summary>
        /// The region that bounds the result points.
        /// </summary>
        static Region GetRegion(ResultPoint[] points)
        {
            if (points == null || points.Length == 0)
                return new Region(RectangleF.Empty);
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (ResultPoint point in points)
            {
                if (point == null)
                    continue;
                minX = Math.Min(minX, point.X);
                minY = Math.Min(minY, point.Y);
                maxX = Math.Max(maxX, point.X);
                maxY = Math.Max(maxY, point.Y);
            }
            return new Region(new RectangleF(minX, minY, maxX - minX, maxY - minY));
        }

        /// <summary>
        /// True when a barcode of the same type and value at the same place was already found.
        /// </summary>
        static bool Contains(List<IBarcodeInfo> found, IBarcodeInfo info)
        {
            Rectangle a = info.Region.Rectangle;
            foreach (IBarcodeInfo other in found)
            {
                Rectangle b = other.Region.Rectangle;
                // A linear barcode is found on different rows, so only its horizontal span counts.
                if (other.BarcodeType == info.BarcodeType && other.Value == info.Value
                    && a.Left <= b.Right && b.Left <= a.Right
                    && (info is BarcodeInfo1D || (a.Top <= b.Bottom && b.Top <= a.Bottom)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Releases the resources of the reader.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
