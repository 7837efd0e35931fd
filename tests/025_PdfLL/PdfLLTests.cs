using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using Microsoft.CSharp;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 025 PdfLL: each job runs in its own process, started by a shell copied under the name of
    /// the parent it needs (edoc, or another name). The process is a small launcher made here that
    /// steps behind the licence check through TestLicence and then runs PdfLL's own Main.
    /// </summary>
    public class PdfLLTests : IDisposable
    {
        readonly string _folder;

        public PdfLLTests()
        {
            TestLicence.Use();
            _folder = Path.Combine(Path.GetTempPath(), "pdfll_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Compiles the launcher: it writes its /proc/self/stat to args[0], enters through
        /// TestLicence and calls the entry point of PdfLL.exe (args[1]) with the other arguments.
        /// </summary>
        string Launcher()
        {
            string path = Path.Combine(_folder, "launcher.exe");
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", typeof(TestLicence).Assembly.Location }, path);
            parameters.GenerateExecutable = true;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                "using System.Linq; static class Launcher { static void Main(string[] args) {\n" +
                "System.IO.File.WriteAllText(args[0], System.IO.File.ReadAllText(\"/proc/self/stat\"));\n" +
                "Tests.TestLicence.Use();\n" +
                "System.Reflection.Assembly.LoadFrom(args[1]).EntryPoint.Invoke(null, new object[] { args.Skip(2).ToArray() }); } }");
            Assert.False(results.Errors.HasErrors);
            return path;
        }

        /// <summary>
        /// Runs PdfLL with the arguments as the child of a shell named parentName and checks that
        /// the shell, not something else, was the parent.
        /// </summary>
        void Run(string parentName, params string[] args)
        {
            string bin = Path.GetDirectoryName(typeof(PdfLLTests).Assembly.Location);
            string shell = Path.Combine(_folder, parentName);
            File.Copy("/bin/sh", shell);
            string shellPid = Path.Combine(_folder, "shell.pid"), stat = Path.Combine(_folder, "pdfll.stat");
            StringBuilder command = new StringBuilder("echo $$ > '" + shellPid + "'; mono '" + Launcher() + "' '" + stat + "' '" + Path.Combine(bin, "PdfLL.exe") + "'");
            foreach (string arg in args)
                command.Append(" '").Append(arg).Append("'");
            command.Append("; true");
            ProcessStartInfo info = new ProcessStartInfo(shell, "-c \"" + command + "\"") { UseShellExecute = false };
            info.EnvironmentVariables["MONO_PATH"] = bin;
            using (Process process = Process.Start(info))
                process.WaitForExit();
            string text = File.ReadAllText(stat);
            Assert.Equal(File.ReadAllText(shellPid).Trim(), text.Substring(text.LastIndexOf(')') + 2).Split(' ')[1]);
            File.Delete(shell);
        }

        string MakeTiff(string name, params int[] widths)
        {
            string path = Path.Combine(_folder, name);
            using (TiffFile file = new TiffFile())
            {
                foreach (int width in widths)
                    file.Pages.Add(new VintasoftImage(width, 8, PixelFormat.Bgr24));
                file.Save(path);
            }
            return path;
        }

        static int[] Widths(string path)
        {
            using (TiffFile file = new TiffFile(path))
            {
                int[] widths = new int[file.Pages.Count];
                for (int i = 0; i < widths.Length; i++)
                    widths[i] = file.Pages[i].Width;
                return widths;
            }
        }

        string MakePdf(string name, params int[] widths)
        {
            string path = Path.Combine(_folder, name);
            using (PdfDocument document = new PdfDocument(PdfFormat.Pdf_14))
            {
                foreach (int width in widths)
                    document.Pages.Add(new PdfPage(document, new RectangleF(0, 0, width, 200)));
                document.DocumentInformation = new PdfDocumentInformation(document);
                document.Save(path);
            }
            return path;
        }

        [Fact]
        public void TiffIsRecompressedToJpegInPlace()
        {
            string tiff = MakeTiff("a.tif", 16, 24);
            Run("edoc", tiff, "75");
            using (TiffFile file = new TiffFile(tiff))
            {
                Assert.Equal(2, file.Pages.Count);
                Assert.Equal(TiffCompression.Jpeg, file.Pages[0].Compression);
                Assert.Equal(TiffCompression.Jpeg, file.Pages[1].Compression);
                using (VintasoftImage image = file.Pages[1].GetImage())
                    Assert.Equal(24, image.Width);
            }
        }

        [Fact]
        public void TiffPagesAreAppendedAndInserted()
        {
            string appended = MakeTiff("at.tif", 10, 11), inserted = MakeTiff("it.tif", 10, 11), source = MakeTiff("src.tif", 20, 21, 22);
            Run("edoc", "-at", appended, source, "x");
            Run("ipaperpdf", "-it", inserted, source, "x");
            Assert.Equal(new[] { 10, 11, 20, 21, 22 }, Widths(appended));
            Assert.Equal(new[] { 20, 21, 22, 10, 11 }, Widths(inserted));
        }

        [Fact]
        public void PdfFilesAreMerged()
        {
            string first = MakePdf("first.pdf", 100, 110), second = MakePdf("second.pdf", 300), target = Path.Combine(_folder, "merged.pdf");
            Run("edoc", "-p", first, second, target);
            using (PdfDocument merged = new PdfDocument(target))
                Assert.Equal(new float[] { 100, 110, 300 }, Array.ConvertAll(merged.Pages.ToArray(), page => page.Size.Width));
        }

        /// <summary>
        /// The key the text job asks for: 91 steps over the characters of the source path.
        /// </summary>
        static int Key(string path)
        {
            int sum = 17;
            for (int i = 0; i < 91; i++)
                sum += path[sum % path.Length];
            return sum;
        }

        [Fact]
        public void PageTextIsWrittenOneLineAPage()
        {
            string pdf = Path.Combine(_folder, "text.pdf"), target = Path.Combine(_folder, "text.txt");
            File.WriteAllText(pdf, "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n" +
                "2 0 obj<</Type/Pages/Kids[3 0 R 4 0 R]/Count 2/MediaBox[0 0 200 100]/Resources<</Font<</F1 5 0 R>>>>>>endobj\n" +
                "3 0 obj<</Type/Page/Parent 2 0 R/Contents 6 0 R>>endobj\n4 0 obj<</Type/Page/Parent 2 0 R/Contents 7 0 R>>endobj\n" +
                "5 0 obj<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>endobj\n" +
                "6 0 obj<</Length 36>>stream\nBT /F1 12 Tf 10 50 Td (Hello) Tj ET\nendstream endobj\n" +
                "7 0 obj<</Length 36>>stream\nBT /F1 12 Tf 10 50 Td (World) Tj ET\nendstream endobj\n" +
                "trailer<</Root 1 0 R/Size 8>>\n%%EOF", Encoding.ASCII);
            Run("edoc", pdf, target, (Key(pdf) + 1).ToString());
            Assert.False(File.Exists(target));
            Run("edoc", pdf, target, Key(pdf).ToString());
            Assert.Equal(new[] { "Hello", "World" }, File.ReadAllLines(target));
        }

        [Fact]
        public void OtherParentDoesNothing()
        {
            string tiff = MakeTiff("a.tif", 16);
            byte[] before = File.ReadAllBytes(tiff);
            Run("explorer", tiff, "75");
            Assert.Equal(before, File.ReadAllBytes(tiff));
        }
    }
}
