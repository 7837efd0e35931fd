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
    }
}
