using System;
using System.Collections.Generic;
using System.Drawing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Ocr;
using Vintasoft.Imaging.Ocr.Results;
using Xunit;

namespace Tests
{
    public class OcrResultsTests
    {
        static OcrObjectLocation At(int x, int y, int w, int h)
        {
            // The first four values lie on the bottom edge (y + h) from x to x + w, and the last
            // four are the box. For example, At(0, 70, 200, 30) gives (0, 100, 200, 100, 0, 70,
            // 200, 30).
            return new OcrObjectLocation(x, y + h, x + w, y + h, x, y, w, h);
        }

        static OcrWord Word(string text, int x, int y, float confidence)
        {
            // Each character is 20 × 30, so "CD" at x 60 spans x 60 to 100.
            OcrWord word = new OcrWord(At(x, y, 20 * text.Length, 30), OcrObjectOrientation.PageUp,
                OcrObjectWritingDirection.LeftToRight, confidence, text, null, false, false);
            for (int i = 0; i < text.Length; i++)
                word.Symbols.Add(new OcrSymbol(At(x + 20 * i, y, 20, 30), OcrObjectOrientation.PageUp,
                    OcrObjectWritingDirection.LeftToRight, confidence, text.Substring(i, 1), false, false, false));
            return word;
        }

        // two lines of words in one paragraph of one region
        static OcrPage MakePage(out OcrParagraph paragraph)
        {
            paragraph = new OcrParagraph(At(0, 0, 200, 100), OcrObjectOrientation.PageUp, OcrObjectWritingDirection.LeftToRight, 90, "");
            OcrTextLine first = new OcrTextLine(At(0, 0, 200, 30), OcrObjectOrientation.PageUp, OcrObjectWritingDirection.LeftToRight, 90, "");
            first.Words.Add(Word("AB", 0, 0, 95));
            // At confidence 40, CD is the only word below the 50 threshold used in
            // GetObjectsKeepsOnlyLowConfidenceWordsInTheArea.
            first.Words.Add(Word("CD", 60, 0, 40));
            OcrTextLine second = new OcrTextLine(At(0, 70, 200, 30), OcrObjectOrientation.PageUp, OcrObjectWritingDirection.LeftToRight, 90, "");
            second.Words.Add(Word("EF", 0, 70, 95));
            paragraph.TextLines.Add(first);
            paragraph.TextLines.Add(second);
            OcrTextRegion region = new OcrTextRegion(At(0, 0, 200, 100), OcrObjectOrientation.PageUp, OcrObjectWritingDirection.LeftToRight, 90, "");
            region.Paragraphs.Add(paragraph);
            return new OcrPage(new List<OcrRegion> { region });
        }

        [Fact]
        public void RemovingTheOnlyWordOfALineDropsTheLine()
        {
            OcrParagraph paragraph;
            OcrPage page = MakePage(out paragraph);
            OcrResultsEditor editor = new OcrResultsEditor(page);
            editor.RemoveObjects(new OcrObject[] { paragraph.TextLines[1].Words[0] });
            // ValidateResults drops the line left with no words.
            editor.ValidateResults();
            Assert.Single(paragraph.TextLines);
            // All remaining words score below 100, so AB and CD are counted and EF is gone.
            Assert.Equal(2, page.GetWords(100f, 100f).Length);
        }

        [Fact]
        public void GetObjectsKeepsOnlyLowConfidenceWordsInTheArea()
        {
            OcrParagraph paragraph;
            OcrPage page = MakePage(out paragraph);
            OcrObject[] low = page.GetWords(50f, 50f);
            Assert.Equal("CD", ((OcrWord)Assert.Single(low)).Text);
            // The area spans y 60 to 100, which covers the second line (y 70 to 100) only.
            OcrObject[] inArea = page.GetObjects(OcrObjectType.Word, new Rectangle(0, 60, 200, 40));
            Assert.Equal("EF", ((OcrWord)Assert.Single(inArea)).Text);
        }

        // an engine that takes the image and then fails to recognize it
        class FailingEngine : OcrEngine
        {
            public VintasoftImage Image;
            public int Shutdowns;
            public override OcrLanguage[] SupportedLanguages { get { return new OcrLanguage[0]; } }
            public override TimeSpan RecognizeTime { get { return TimeSpan.Zero; } }
            public override bool Init(OcrEngineSettings settings) { return true; }
            public override void SetImage(VintasoftImage image) { Image = image; }
            public override void ClearImage() { Image = null; }
            public override OcrPage Recognize() { throw new InvalidOperationException(); }
            public override void Shutdown() { Shutdowns++; }
        }

        [Fact]
        public void FailedRecognitionClearsAndShutsTheEngineDown()
        {
            FailingEngine engine = new FailingEngine();
            OcrEngineManager manager = new OcrEngineManager(engine, new OcrEngineSettings(OcrLanguage.English));
            using (VintasoftImage image = new VintasoftImage(40, 30, Vintasoft.Imaging.PixelFormat.BlackWhite))
                Assert.Throws<InvalidOperationException>(() => manager.Recognize(image, (IEnumerable<RecognitionRegion>)null));
            // The manager must clear the image and shut the engine down exactly once, even though
            // Recognize threw.
            Assert.Null(engine.Image);
            Assert.Equal(1, engine.Shutdowns);
        }
    }
}
