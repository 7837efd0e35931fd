using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing.Color;
using Vintasoft.Imaging.Print;
using Vintasoft.Imaging.Undo;
using Xunit;

namespace Tests
{
    public class ViewerTests
    {
        public ViewerTests()
        {
            TestLicence.Use();
        }

        static VintasoftImage MakeBgr24(int w, int h, int argb)
        {
            VintasoftImage image = new VintasoftImage(w, h, PixelFormat.Bgr24);
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, w, h), BitmapLockMode.Write);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    pm.SetPixelArgbColor(x, y, argb);
            pm.UnlockPixels();
            image.ClosePixelManipulator(true);
            return image;
        }

        static int PixelAt(VintasoftImage image, int x, int y)
        {
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Read);
            int c = pm.GetPixelArgbColor(x, y);
            pm.UnlockPixels();
            image.ClosePixelManipulator(false);
            return c & 0xFFFFFF;
        }

        [Fact]
        public void UndoManager_UndoRestoresPixelsAndRedoChangesThemAgain()
        {
            using (VintasoftImage image = MakeBgr24(4, 3, 0x102030))
            using (UndoManager manager = new UndoManager())
            {
                InvertCommand command = new InvertCommand();
                using (new ImageProcessingUndoMonitor(manager, command))
                {
                    command.ExecuteInPlace(image);
                    Assert.Equal(0xEFDFCF, PixelAt(image, 1, 1));

                    manager.Undo(1);
                    Assert.Equal(0x102030, PixelAt(image, 1, 1));

                    manager.Redo(1);
                    Assert.Equal(0xEFDFCF, PixelAt(image, 1, 1));
                }
            }
        }

        [Fact]
        public void ImagePrintDocument_PrintsOnePagePerImage()
        {
            VintasoftImage[] images = { MakeBgr24(40, 30, 0xFF0000), MakeBgr24(40, 30, 0x0000FF) };
            int next = 0;
            ImagePrintDocument document = new ImagePrintDocument();
            document.PrintScaleMode = PrintScaleMode.BestFit;
            document.PrintImage += (sender, e) =>
            {
                e.Image = images[next++];
                e.HasMoreImages = next < images.Length;
            };
            BitmapPrintController controller = new BitmapPrintController();
            document.PrintController = controller;
            document.Print();

            Assert.Equal(2, controller.Pages.Count);
            Assert.Equal(0xFF0000, controller.Pages[0].GetPixel(controller.Pages[0].Width / 2, controller.Pages[0].Height / 2).ToArgb() & 0xFFFFFF);
            Assert.Equal(0x0000FF, controller.Pages[1].GetPixel(controller.Pages[1].Width / 2, controller.Pages[1].Height / 2).ToArgb() & 0xFFFFFF);
            foreach (VintasoftImage image in images)
                image.Dispose();
        }

        /// <summary>
        /// A print controller that draws every page into a white bitmap of the page size (1/100 inch a pixel).
        /// </summary>
        class BitmapPrintController : PrintController
        {
            public readonly List<Bitmap> Pages = new List<Bitmap>();
            Graphics graphics;

            public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
            {
                Bitmap page = new Bitmap(e.PageBounds.Width, e.PageBounds.Height);
                Pages.Add(page);
                graphics = Graphics.FromImage(page);
                graphics.Clear(Color.White);
                return graphics;
            }

            public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
            {
                graphics.Dispose();
            }
        }
    }
}
