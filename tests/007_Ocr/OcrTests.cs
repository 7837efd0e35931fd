using System;
using System.Globalization;
using System.Threading;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Ocr;
using Vintasoft.Imaging.Ocr.Tesseract;
using Xunit;

namespace Tests
{
    // Recognition itself is not tested here: the language codes and the trained-data file mask come from the
    // hidden string table (Ocr.Interop.EncodedStrings), so Init(English) finds no trained data in a rebuild.
    public class OcrTests
    {
        const string TessData = "/usr/share/tesseract-ocr/5/tessdata";

        static TesseractOcr NewEngine()
        {
            TestLicence.Use();
            TesseractOcr ocr = new TesseractOcr();
            ocr.DataPath = TessData;
            return ocr;
        }

        [Fact]
        public void UnsupportedLanguageGivesOcrException()
        {
            using (TesseractOcr ocr = NewEngine())
                Assert.Throws<OcrException>(() => ocr.Init(new OcrEngineSettings(OcrLanguage.Tamil)));
        }

        [Fact]
        public void ImageRefusedBySetImageCanBeClearedAndAnotherSet()
        {
            using (TesseractOcr ocr = NewEngine())
            using (VintasoftImage colour = new VintasoftImage(40, 30, PixelFormat.Bgr24))
            using (VintasoftImage blackWhite = new VintasoftImage(40, 30, PixelFormat.BlackWhite))
            {
                // Without binarization the colour image is not converted, so SetImage refuses it.
                ocr.Binarization = null;
                Assert.Throws<ArgumentException>(() => ocr.SetImage(colour));
                // Clearing after a refused SetImage must leave the engine able to take the next
                // image.
                ocr.ClearImage();
                ocr.SetImage(blackWhite);
            }
        }

        [Fact]
        public void DoubleVariableIsSetWhateverTheCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as the decimal separator, so 0.5 must not be formatted with the
            // current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (TesseractOcr ocr = NewEngine())
                {
                    double value;
                    Assert.True(ocr.SetVariable("textord_noise_area_ratio", 0.5));
                    Assert.True(ocr.GetVariable("textord_noise_area_ratio", out value));
                    Assert.Equal(0.5, value);
                }
            }
            finally
            {
                // The culture is restored in finally so later tests on this thread keep theirs.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
