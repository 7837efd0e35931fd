using System.Drawing;
using System.IO;
using System.Text;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Xunit;

namespace Tests
{
    public class PdfFunctionTests
    {
        public PdfFunctionTests()
        {
            TestLicence.Use();
        }

        /// <summary>
        /// A one-page PDF file (200 x 100 points) written by hand: the left half is filled with
        /// tint 1 and the right half with tint 0 of a Separation colour space /CS0 whose tint
        /// transform into DeviceRGB is the given PostScript calculator (type 4) function.
        /// </summary>
        static byte[] CreateDocument(string functionCode)
        {
            string content = "/CS0 cs 1 scn 0 0 100 100 re f /CS0 cs 0 scn 100 0 100 100 re f";
            string[] objects = new string[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Resources << /ColorSpace << /CS0 [/Separation /Spot /DeviceRGB 5 0 R] >> >> /Contents 4 0 R >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /FunctionType 4 /Domain [0 1] /Range [0 1 0 1 0 1] /Length " + functionCode.Length + " >>\nstream\n" + functionCode + "\nendstream",
            };
            return PdfRenderTests.WritePdf(objects);
        }

        /// <summary>
        /// Renders the page at 72 dpi and returns the colours of the left and right halves.
        /// </summary>
        static Color[] RenderHalves(string functionCode)
        {
            using (Bitmap bitmap = PdfRenderTests.RenderFirstPage(CreateDocument(functionCode), 72))
                return new Color[] { bitmap.GetPixel(50, 50), bitmap.GetPixel(150, 50) };
        }

        [Fact]
        public void TintTransformOfType4GivesTheSpotColour()
        {
            // tint t gives RGB (t, 0, 1 - t): tint 1 red, tint 0 blue
            Color[] halves = RenderHalves("{ 0 1 2 index sub }");
            Assert.Equal(Color.Red.ToArgb(), halves[0].ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), halves[1].ToArgb());
        }

        [Fact]
        public void IfElseRunsTheBranchTheConditionSelects()
        {
            // tint above 0.5 gives green, else black
            Color[] halves = RenderHalves("{ 0.5 gt { 0 1 0 } { 0 0 0 } ifelse }");
            Assert.Equal(Color.Lime.ToArgb(), halves[0].ToArgb());
            Assert.Equal(Color.Black.ToArgb(), halves[1].ToArgb());
        }

        [Fact]
        public void OutputsAreClippedToTheRange()
        {
            // 3 times the tint and minus it: clipped to 1 and 0
            Color[] halves = RenderHalves("{ 3 mul dup neg 0 }");
            Assert.Equal(Color.Red.ToArgb(), halves[0].ToArgb());
        }
    }
}
