using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public partial class PdfImageResource
    {
        /// <summary>
        /// Sets the width of the image (the Width entry).
        /// </summary>
        internal void SetWidth(int width)
        {
            StreamObject["Width"] = new PdfIntegerNumber(width);
        }

        /// <summary>
        /// Sets the height of the image (the Height entry).
        /// </summary>
        internal void SetHeight(int height)
        {
            StreamObject["Height"] = new PdfIntegerNumber(height);
        }
    }
}
