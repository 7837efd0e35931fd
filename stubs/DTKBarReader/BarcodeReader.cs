// Stand-in for DTKBarReader.BarcodeReader of the DTK Barcode Reader SDK (and its enums, delegate and exception):
// the members BarcodeOCR.Core calls (enum members only where named). Images, multi-page TIFFs and PDF pages (rendered with Vintasoft.Imaging.Pdf)
// are decoded with ZXing.Net. The enum values are this stand-in's own; an empty type mask leaves the choice of
// symbologies to ZXing.Net.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZXing;

namespace DTKBarReader
{
    [Flags]
    public enum BarcodeTypeEnum
    {
        None = 0, Code39 = 2, Code93 = 4, Code128 = 8, Codabar = 0x10, Interleaved2of5 = 0x20,
        EAN13 = 0x40, EAN8 = 0x80, UPCA = 0x100, UPCE = 0x200, QRCode = 0x400, DataMatrix = 0x800, PDF417 = 0x1000, Aztec = 0x2000
    }

    [Flags]
    public enum BarcodeOrientationEnum { LeftToRight = 1 }

    public enum QuietZoneSizeEnum { }

    public enum ThresholdModeEnum { }

    public enum PDFReadingTypeEnum { }

    public delegate void PageProcessingCompleted(int progress, int pageNumber);

    public class BarcodeReaderException : Exception
    {
        public BarcodeReaderException(string message, Exception inner) : base(message, inner) { }
    }

    public class ReaderLicenseManager
    {
        public void AddLicenseKey(string key) { }
    }

    public class BarcodeReader : IDisposable
    {
        public BarcodeReader() { }
        public BarcodeReader(string name) { }

        public ReaderLicenseManager LicenseManager { get; } = new ReaderLicenseManager();
        /// <summary>1-based page to read; 0 reads every page.</summary>
        public int ScanPage { get; set; }
        public int ScanInterval { get; set; }
        public BarcodeTypeEnum BarcodeTypes { get; set; }
        public BarcodeOrientationEnum BarcodeOrientation { get; set; }
        public QuietZoneSizeEnum QuietZoneSize { get; set; }
        public PDFReadingTypeEnum PDFReadingType { get; set; }
        public int Threshold { get; set; }
        public ThresholdModeEnum ThresholdMode { get; set; }
        public int ThresholdCount { get; set; }
        public int ThresholdStep { get; set; }
        public int RecognitionTimeout { get; set; }
        public bool Code11Checksum { get; set; }
        public bool Code39Checksum { get; set; }
        public bool Code93Checksum { get; set; }
        public bool I2of5Checksum { get; set; }
        public int ImageDespeckle { get; set; }
        public int ImageDilate { get; set; }
        public int ImageErode { get; set; }
        public int ImageInvert { get; set; }
        public int ImageSharp { get; set; }

        public event PageProcessingCompleted OnPageProcessingCompleted;

        public Barcode[] ReadFromImage(Image image)
        {
            return Decode(image, 1);
        }

        public Barcode[] ReadFromFile(string fileName)
        {
            try
            {
                if (string.Equals(Path.GetExtension(fileName), ".pdf", StringComparison.OrdinalIgnoreCase))
                    return ReadPdf(fileName);
                using (Image image = Image.FromFile(fileName))
                {
                    int count = image.GetFrameCount(FrameDimension.Page);
                    var result = new List<Barcode>();
                    for (int page = 1; page <= count; page++)
                    {
                        if (ScanPage != 0 && page != ScanPage)
                            continue;
                        image.SelectActiveFrame(FrameDimension.Page, page - 1);
                        using (var frame = new Bitmap(image))
                            result.AddRange(Decode(frame, page));
                        OnPageProcessingCompleted?.Invoke(page * 100 / count, page);
                    }
                    return result.ToArray();
                }
            }
            catch (Exception ex) when (!(ex is BarcodeReaderException))
            {
                throw new BarcodeReaderException("Cannot read barcodes from " + fileName + ": " + ex.Message, ex);
            }
        }

        private Barcode[] ReadPdf(string fileName)
        {
            var result = new List<Barcode>();
            using (var document = new Vintasoft.Imaging.Pdf.PdfDocument(fileName))
            {
                int count = document.Pages.Count;
                for (int page = 1; page <= count; page++)
                {
                    if (ScanPage != 0 && page != ScanPage)
                        continue;
                    using (Vintasoft.Imaging.VintasoftImage rendered = document.Pages[page - 1].Render())
                    using (Bitmap bitmap = rendered.GetAsBitmap())
                        result.AddRange(Decode(bitmap, page));
                    OnPageProcessingCompleted?.Invoke(page * 100 / count, page);
                }
            }
            return result.ToArray();
        }

        private Barcode[] Decode(Image image, int page)
        {
            var reader = new ZXing.BarcodeReader();
            reader.Options.TryHarder = true;
            reader.Options.PossibleFormats = Formats();
            reader.AutoRotate = (BarcodeOrientation & ~BarcodeOrientationEnum.LeftToRight) != 0;
            reader.TryInverted = ImageInvert != 0;
            Result[] results;
            using (var bitmap = new Bitmap(image))
                results = reader.DecodeMultiple(bitmap);
            var barcodes = new List<Barcode>();
            if (results == null)
                return barcodes.ToArray();
            foreach (Result r in results)
            {
                float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
                foreach (ResultPoint p in r.ResultPoints ?? new ResultPoint[0])
                {
                    left = Math.Min(left, p.X); top = Math.Min(top, p.Y);
                    right = Math.Max(right, p.X); bottom = Math.Max(bottom, p.Y);
                }
                bool placed = left <= right;
                barcodes.Add(new Barcode
                {
                    BarcodeString = r.Text,
                    BarcodeData = r.RawBytes,
                    TypeString = r.BarcodeFormat.ToString(),
                    Left = placed ? (int)left : 0,
                    Top = placed ? (int)top : 0,
                    Right = placed ? (int)right : 0,
                    Bottom = placed ? (int)bottom : 0,
                    Page = page
                });
            }
            return barcodes.ToArray();
        }

        private IList<BarcodeFormat> Formats()
        {
            if (BarcodeTypes == BarcodeTypeEnum.None)
                return null;
            var map = new Dictionary<BarcodeTypeEnum, BarcodeFormat>
            {
                { BarcodeTypeEnum.Code39, BarcodeFormat.CODE_39 }, { BarcodeTypeEnum.Code93, BarcodeFormat.CODE_93 },
                { BarcodeTypeEnum.Code128, BarcodeFormat.CODE_128 }, { BarcodeTypeEnum.Codabar, BarcodeFormat.CODABAR },
                { BarcodeTypeEnum.Interleaved2of5, BarcodeFormat.ITF }, { BarcodeTypeEnum.EAN13, BarcodeFormat.EAN_13 },
                { BarcodeTypeEnum.EAN8, BarcodeFormat.EAN_8 }, { BarcodeTypeEnum.UPCA, BarcodeFormat.UPC_A },
                { BarcodeTypeEnum.UPCE, BarcodeFormat.UPC_E }, { BarcodeTypeEnum.QRCode, BarcodeFormat.QR_CODE },
                { BarcodeTypeEnum.DataMatrix, BarcodeFormat.DATA_MATRIX }, { BarcodeTypeEnum.PDF417, BarcodeFormat.PDF_417 },
                { BarcodeTypeEnum.Aztec, BarcodeFormat.AZTEC }
            };
            var formats = new List<BarcodeFormat>();
            foreach (var pair in map)
                if ((BarcodeTypes & pair.Key) != 0)
                    formats.Add(pair.Value);
            return formats;
        }

        public void Dispose() { }
    }
}
