/*
 * Holds the size, number and rotation of one page, plus X and Y scale factors that start at 1 and
 * an inverted-Y flag.
 */
namespace BarcodeOCR.Contracts.Models
{
    public class PageSizeInformations
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public int PageNumber { get; set; }
        public int PageRotation { get; set; }
        public double DtkToImageScaleX { get; set; } = 1;
        public double DtkToImageScaleY { get; set; } = 1;
        public bool DtkYAxisInverted { get; set; }
    }
}
