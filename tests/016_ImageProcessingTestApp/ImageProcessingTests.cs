using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ImageProcessingLibrary;
using ImageProcessingTestApp;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.ImageProcessing.Info;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 016: the main window with the batch control, files dropped on its drop panel and
    /// processed with the default profile (deskew, despeckle).
    /// </summary>
    public class ImageProcessingTests : IDisposable
    {
        readonly MainForm form;
        /// <summary>
        /// Each test instance gets its own folder, so tests never see one another's output. Dispose
        /// removes the folder with everything in it.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "016_" + Guid.NewGuid().ToString("N"));

        public ImageProcessingTests()
        {
            // Done before the form is built, because the form and the helpers below all use the
            // imaging library.
            TestLicence.Use();
            Directory.CreateDirectory(folder);
            form = new MainForm();
            form.Show();
        }

        public void Dispose()
        {
            form.Close();
            form.Dispose();
            Directory.Delete(folder, true);
        }

        T Field<T>(string name)
        {
            // The designer's private field is read by name. If the field is renamed, GetField
            // returns null and the test fails with a NullReferenceException.
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>Raises the drag event on the drop panel as a drag of the files does.</summary>
        DragEventArgs Drag(string handler, params string[] files)
        {
            // Control's protected OnDragEnter or OnDragDrop is called on the panel, so its
            // handlers run as they would for a real drag. The caller reads the Effect they leave.
            DataObject data = new DataObject(DataFormats.FileDrop, files);
            DragEventArgs e = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All);
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Field<Label>("panelDrop"), new object[] { e });
            return e;
        }

        /// <summary>Drops the file on the panel and waits for the log line of its processing.</summary>
        string DropAndWait(string file)
        {
            TextBox log = Field<TextBox>("txtLog");
            // Cleared first, so the first text that appears is the line for this file.
            log.Clear();
            Drag("OnDragDrop", file);
            Stopwatch watch = Stopwatch.StartNew();
            while (log.Text.Length == 0 && watch.Elapsed < TimeSpan.FromSeconds(60))
            {
                // Lets queued UI messages run while waiting. After 60 s the text is returned as it
                // is, possibly empty, and the asserts then fail.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return log.Text;
        }

        /// <summary>A TIFF page: a block of text lines turned by 5 degrees and specks in the margin below it.</summary>
        string MakeSkewedSpeckledTiff()
        {
            string file = Path.Combine(folder, "scan.tif");
            using (VintasoftImage page = new VintasoftImage(400, 400, Vintasoft.Imaging.PixelFormat.Bgr24))
            {
                using (Graphics g = page.OpenGraphics())
                {
                    g.Clear(Color.White);
                    // Twelve 2x2 specks at x = 40, 69, ... 359 and y = 365, inside the margin
                    // rectangle the tests check.
                    for (int x = 40; x < 360; x += 29)
                        g.FillRectangle(Brushes.Black, x, 365, 2, 2);
                    // The block turns about the page centre. Its lowest corner ends near y = 295,
                    // so no text reaches the margin at 330.
                    g.TranslateTransform(200, 200);
                    g.RotateTransform(5);
                    for (int y = -100; y < 100; y += 20)
                        g.FillRectangle(Brushes.Black, -120, y, 240, 5);
                }
                // Paired with OpenGraphics and done before the save.
                page.CloseGraphics();
                using (FileStream stream = File.Create(file))
                    page.Save(stream, new TiffEncoder());
            }
            return file;
        }

        static int DarkPixels(VintasoftImage image, Rectangle area)
        {
            int n = 0;
            using (Bitmap bmp = image.GetAsBitmap())
                for (int y = area.Top; y < area.Bottom; y++)
                    for (int x = area.Left; x < area.Right; x++)
                        if (bmp.GetPixel(x, y).R < 128)
                            n++;
            return n;
        }

        static double SkewAngle(VintasoftImage image)
        {
            GetRotationAngleCommand command = new GetRotationAngleCommand();
            command.ExecuteInPlace(image);
            return command.Angle;
        }

        [Fact]
        public void WindowOpensWithTheDefaultProfile()
        {
            IPBatchControl control = Field<IPBatchControl>("ipBatchControl");
            Assert.Equal("default", control.CurrentProfile);
            Assert.True(File.Exists(Path.Combine(control.ProfilesFolder, "default.ipx")));
        }

        [Fact]
        public void DroppedTiffComesOutDeskewedAndDespeckledWithTheSuffix()
        {
            string file = MakeSkewedSpeckledTiff();
            // Rows 330 to 399 hold the specks and none of the text.
            Rectangle margin = new Rectangle(0, 330, 400, 70);
            using (VintasoftImage before = new VintasoftImage(file))
            {
                // The block is drawn at 5 degrees. After processing the angle must be under 0.5.
                Assert.True(Math.Abs(SkewAngle(before)) > 3);
                Assert.True(DarkPixels(before, margin) > 0);
            }
            // The output then goes next to the input as scan_processed.tif.
            Field<RadioButton>("rAddSuffix").Checked = true;

            string log = DropAndWait(file);

            string output = Path.Combine(folder, "scan_processed.tif");
            Assert.Contains(output, log);
            using (VintasoftImage after = new VintasoftImage(output))
            {
                Assert.True(Math.Abs(SkewAngle(after)) < 0.5);
                Assert.Equal(0, DarkPixels(after, margin));
            }
        }

        [Fact]
        public void OutputFolderChoiceWritesThere()
        {
            string file = MakeSkewedSpeckledTiff();
            string output = Path.Combine(folder, "out");
            Directory.CreateDirectory(output);
            Field<RadioButton>("rOutFolder").Checked = true;
            Field<TextBox>("txtOutputFolder").Text = output;

            DropAndWait(file);

            // This choice keeps the input's file name.
            Assert.True(File.Exists(Path.Combine(output, "scan.tif")));
        }

        [Fact]
        public void FileTypeItDoesNotTakeIsRefused()
        {
            string bmp = Path.Combine(folder, "scan.bmp");
            // The file need not exist, because the refusal rests on the extension alone, both on
            // enter and on drop.
            Assert.Equal(DragDropEffects.None, Drag("OnDragEnter", bmp).Effect);
            Assert.Equal(DragDropEffects.None, Drag("OnDragDrop", bmp).Effect);
            Assert.Equal(DragDropEffects.All, Drag("OnDragEnter", Path.Combine(folder, "scan.tif")).Effect);
        }
    }
}
