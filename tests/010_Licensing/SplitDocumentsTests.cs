using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using BarcodeOCR.Contracts.Configuration;
using BarcodeOCR.Contracts.Models;
using BarcodeOCR.Core;
using Licensing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Pdf;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs of the barcode splitting core. The program's own licence is refused (its licence
    /// service stand-in always refuses), so the tests start behind that check, at the splitting
    /// code that runs after it. The barcode reading stage loops forever on a hidden step value
    /// (ConfigNumbers 9137) as soon as a file carries a barcode, so the split jobs hand the
    /// splitting code the barcodes read from the file by the configured reader.
    /// </summary>
    public class SplitDocumentsTests
    {
        const string Separator = "SEP0002";

        static ConfigurationData Folders(string root)
        {
            var cfg = new ConfigurationData
            {
                ConfigurationName = "test",
                ConfigurationGuid = Guid.NewGuid(),
                DestinationFolderPath = Directory.CreateDirectory(Path.Combine(root, "out")).FullName,
                ErrorFolderPath = Directory.CreateDirectory(Path.Combine(root, "error")).FullName,
                Filter = "*"
            };
            cfg.WatcherFolderPath.Add(Directory.CreateDirectory(Path.Combine(root, "in")).FullName);
            return cfg;
        }

        static string NewRoot()
        {
            TestLicence.Use();
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "split010_" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>A blank page and a page that holds the separator barcode.</summary>
        static Bitmap[] Pages(bool withBarcode)
        {
            var blank = new Bitmap(600, 800);
            var second = new Bitmap(600, 800);
            using (Graphics g = Graphics.FromImage(blank)) g.Clear(Color.White);
            using (Graphics g = Graphics.FromImage(second))
            {
                g.Clear(Color.White);
                if (withBarcode)
                {
                    var writer = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.CODE_128, Options = new ZXing.Common.EncodingOptions { Width = 400, Height = 120, Margin = 10 } };
                    using (Bitmap code = writer.Write(Separator))
                        g.DrawImage(code, 100, 100);
                }
            }
            return new[] { blank, second };
        }

        static void Save(string path, EncoderBase encoder, params Bitmap[] pages)
        {
            using (var images = new ImageCollection())
            {
                foreach (Bitmap page in pages)
                {
                    var jpeg = new MemoryStream();
                    page.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
                    jpeg.Position = 0;
                    images.Add(new VintasoftImage(jpeg));
                }
                images.SaveSync(path, encoder);
                images.ClearAndDisposeItems();
            }
        }

        static QueueData Queued(string file, ConfigurationData cfg)
        {
            return new QueueData { FilePath = file, ConfigData = cfg };
        }

        static CustomBarcode[] ReadBarcodes(string file)
        {
            using (var reader = new DTKBarReader.BarcodeReader())
                return reader.ReadFromFile(file).Select(b => new CustomBarcode { BarcodeString = b.BarcodeString, Page = b.Page, Type = b.TypeString }).ToArray();
        }

        static int PdfPages(string file)
        {
            using (var document = new PdfDocument(file))
                return document.Pages.Count;
        }

        [Fact]
        public void PdfWithSeparatorOnPageTwoComesOutAsTwoDocuments()
        {
            string root = NewRoot();
            ConfigurationData cfg = Folders(root);
            string file = Path.Combine(cfg.WatcherFolderPath[0], "scan.pdf");
            Save(file, new PdfEncoder(true), Pages(true));
            CustomBarcode[] barcodes = ReadBarcodes(file);
            Assert.Equal(2, barcodes.Single(b => b.BarcodeString == Separator).Page);

            Assert.True(new SplitDocuments().SplitFile(Queued(file, cfg), barcodes, 2));

            Assert.Equal(1, PdfPages(Path.Combine(cfg.DestinationFolderPath, "scan.pdf")));
            Assert.Equal(1, PdfPages(Path.Combine(cfg.DestinationFolderPath, Separator + ".pdf")));
            Assert.False(File.Exists(file));
        }

        /// <summary>
        /// The PDF/A standard names are hidden texts (empty), so any other name takes the PDF/A-3b converter.
        /// </summary>
        [Fact]
        public void SplitPartsAreConvertedToPdfAWhenTheRuleSaysSo()
        {
            ConfigurationData cfg = Folders(NewRoot());
            cfg.ConvertOutputFileToPdfA = true;
            cfg.PdfAStandard = "PDF/A-3b";
            string file = Path.Combine(cfg.WatcherFolderPath[0], "scan.pdf");
            Save(file, new PdfEncoder(true), Pages(true));

            Assert.True(new SplitDocuments().SplitFile(Queued(file, cfg), ReadBarcodes(file), 2));

            foreach (string part in new[] { "scan.pdf", Separator + ".pdf" })
                using (var document = new PdfDocument(Path.Combine(cfg.DestinationFolderPath, part)))
                    Assert.Equal(PdfDocumentConformance.PdfA_3b, document.GetDocumentConformance());
            Assert.Empty(Directory.GetFiles(cfg.DestinationFolderPath, "*.tmp"));
        }

        /// <summary>
        /// The reading stage marks a TIFF as multi-page from a hidden value (ConfigNumbers 8665,
        /// empty: false), so the router sends each part through the PDF conversion; the TIFF
        /// splitter it would take otherwise loops forever on a hidden step (ConfigNumbers 9793).
        /// </summary>
        [Fact]
        public void TiffWithSeparatorOnPageTwoComesOutAsTwoDocuments()
        {
            string root = NewRoot();
            ConfigurationData cfg = Folders(root);
            string file = Path.Combine(cfg.WatcherFolderPath[0], "scan.tif");
            var tiff = new TiffEncoder();
            tiff.Settings.Compression = Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffCompression.Zip;
            Save(file, tiff, Pages(true));
            CustomBarcode[] barcodes = ReadBarcodes(file);

            Assert.True(new SplitDocuments().SplitFile(Queued(file, cfg), barcodes, 2));

            Assert.Equal(1, PdfPages(Path.Combine(cfg.DestinationFolderPath, "scan.pdf")));
            Assert.Equal(1, PdfPages(Path.Combine(cfg.DestinationFolderPath, Separator + ".pdf")));
        }

        [Fact]
        public void FileWithoutBarcodesDroppedInWatchedFolderGoesToErrorFolder()
        {
            string root = NewRoot();
            ConfigurationData cfg = Folders(root);
            ConfigurationStore.ConfigDataList = new System.Collections.Generic.List<ConfigurationData> { cfg };
            new SplitDocuments().InitSplitDirectoriesFsw();
            string staged = Path.Combine(root, "blank.pdf");
            Save(staged, new PdfEncoder(true), Pages(false)[0]);
            File.Move(staged, Path.Combine(cfg.WatcherFolderPath[0], "blank.pdf"));

            string[] errors = new string[0];
            for (int i = 0; i < 120 && errors.Length == 0; i++)
            {
                Thread.Sleep(500);
                errors = Directory.GetFiles(cfg.ErrorFolderPath);
            }
            Assert.Equal(new[] { "ERRORBARCODEOCRUNKNOWN.pdf" }, errors.Select(Path.GetFileName).ToArray());
            Assert.Empty(Directory.GetFiles(cfg.DestinationFolderPath));
        }

        /// <summary>A file without barcodes is copied to the error folder as it is, so it keeps its extension.</summary>
        [Fact]
        public void UpperCaseTiffWithoutBarcodesGoesToErrorFolderWhenImagesAreConverted()
        {
            ConfigurationData cfg = Folders(NewRoot());
            cfg.ConvertImagesToPdf = true;
            string file = Path.Combine(cfg.WatcherFolderPath[0], "SCAN.TIF");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });

            Assert.False(new SplitDocuments().SplitFile(Queued(file, cfg), new CustomBarcode[0], 1));

            Assert.Equal(new[] { "ERRORBARCODEOCRUNKNOWN.TIF" }, Directory.GetFiles(cfg.ErrorFolderPath).Select(Path.GetFileName).ToArray());
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void SkippedSeparatorPageIsLeftOutOfItsDocument()
        {
            ConfigurationData cfg = Folders(NewRoot());
            cfg.SkipBarcodePages = true;
            var barcodes = new[] { new CustomBarcode { BarcodeString = Separator, Page = 2 } };

            var table = new SplitDocuments().CreateSplitTable(Queued(Path.Combine(cfg.WatcherFolderPath[0], "scan.pdf"), cfg), barcodes, 3);

            Assert.Equal(new[] { 1 }, table[0].PageNumbers);
            Assert.Equal(new[] { 3 }, table[1].PageNumbers);
            Assert.Equal(Path.Combine(cfg.DestinationFolderPath, Separator + ".pdf"), table[1].FullOutputPath);
        }

        /// <summary>Layout 0 cuts a 400x400 page into 100x100 cells; area 4 is the second cell of the second row.</summary>
        [Fact]
        public void BarcodeInAllowedAreaIsFoundInItsCell()
        {
            var layout = new PageLayout(400, 400) { Layout = 0, AllowedAreas = new System.Collections.Generic.List<int> { 4 } };
            var barcode = new GenericBarcode { Left = 110, Top = 110, Right = 190, Bottom = 190 };
            layout.SetBarcode(barcode);
            layout.BuildAreas();

            Assert.Equal(4, layout.FindAreaPosition(barcode, 80));
        }

        /// <summary>
        /// The activation window cannot be built: its fonts take their size from a hidden value
        /// (ConfigNumbers 1044 and others, empty: 0), which GDI+ rejects. The test runs what its
        /// Activate button runs.
        /// </summary>
        [Fact]
        public void ActivationRefusesTheKey()
        {
            Assert.False(LicenceManager.ActivateLicense("AAAAA-BBBBB-CCCCC"));
            Assert.False(LicenceManager.IsValid);
        }
    }
}
