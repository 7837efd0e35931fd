using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Texts of the acquired image: argument names, messages and the file extensions it recognizes.
    /// </summary>
    internal static class TwainRes
    {
        internal const string CanvasWidthTooSmall = "canvasWidth";
        internal const string CanvasHeightTooSmall = "canvasHeight";
        internal const string ImageXPositionTooSmall = "imageXPosition";
        internal const string ImageYPositionTooSmall = "imageYPosition";
        internal const string InvalidCanvasWidth = "The canvas must not be smaller than the image.";
        internal const string InvalidImageXPosition = "The image must lie inside the canvas.";
        internal const string FailedToAcquireImage = "Failed to acquire the image.";
        internal const string InvalidPixelFormat = "The pixel format is not supported.";
        internal const string PdfExtension = ".PDF";
        internal const string TifExtension = ".TIF";
        internal const string TiffExtension = ".TIFF";
        internal const string TwainlibraryWasUsedInTransferOneImageWithFilmSettings = "Image transferred in memory: {0}, palette {1} bytes, data {2} bytes.";
    }

    /// <summary>
    /// The exception that is thrown when an image cannot be acquired, converted or encoded.
    /// </summary>
    public class ImagingException : Exception
    {
        public ImagingException(string message)
            : base(message)
        {
        }
    }
}
