using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Vintasoft.Imaging.ImageProcessing.Color
{
    /// <summary>
    /// Replaces each pixel of one color with another color; in a 32-bit image with alpha the
    /// alpha counts as part of the color, in other images only blue, green and red do.
    /// </summary>
    public class ReplaceColorCommand : ProcessingCommandBase
    {

        #region Fields

        System.Drawing.Color _oldColor;

        System.Drawing.Color _newColor;

        #endregion



        #region Constructors

        public ReplaceColorCommand(System.Drawing.Color oldColor, System.Drawing.Color newColor)
        {
            _oldColor = oldColor;
            _newColor = newColor;
        }

        #endregion



        #region Properties

        public override string Name
        {
            get { return "Replace color"; }
        }

        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get { return new ReadOnlyCollection<PixelFormat>(new List<PixelFormat> { PixelFormat.Bgr24, PixelFormat.Bgr32, PixelFormat.Bgra32 }); }
        }

        #endregion



        #region Methods

        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            return IsPixelFormatSupported(inputPixelFormat) ? inputPixelFormat : PixelFormat.Undefined;
        }

        public override object Clone()
        {
            ReplaceColorCommand command = new ReplaceColorCommand(_oldColor, _newColor);
            CopyTo(command);
            return command;
        }

        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Bgr24 has 3 bytes per pixel and Bgr32 and Bgra32 have 4, all with blue first. The
            // fourth byte of Bgr32 is neither compared nor written.
            int bytesPerPixel = image.PixelFormat == PixelFormat.Bgr24 ? 3 : 4;
            bool hasAlpha = image.PixelFormat == PixelFormat.Bgra32;
            // Width 100 in Bgr24 gives 300 bytes; row padding is never read.
            int length = image.Width * bytesPerPixel;
            byte[] row = new byte[length];
            PixelManipulator pixels = image.OpenPixelManipulator();
            pixels.LockPixels(new Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.ReadWrite);
            bool isChanged = false;
            try
            {
                for (int y = 0; y < image.Height; y++)
                {
                    pixels.ReadRowData(y, row, 0, length);
                    bool rowChanged = false;
                    for (int i = 0; i < length; i += bytesPerPixel)
                    {
                        // Only an exact match counts. The alpha of _oldColor and _newColor is used
                        // only for Bgra32.
                        if (row[i] == _oldColor.B && row[i + 1] == _oldColor.G && row[i + 2] == _oldColor.R &&
                            (!hasAlpha || row[i + 3] == _oldColor.A))
                        {
                            row[i] = _newColor.B;
                            row[i + 1] = _newColor.G;
                            row[i + 2] = _newColor.R;
                            if (hasAlpha)
                                row[i + 3] = _newColor.A;
                            rowChanged = true;
                        }
                    }
                    // Only rows with at least one replaced pixel are written back.
                    if (rowChanged)
                    {
                        pixels.WriteRowData(y, row, 0, length);
                        isChanged = true;
                    }
                }
            }
            finally
            {
                pixels.UnlockPixels();
                // isChanged is false when no pixel matched, so an untouched image is closed as
                // unchanged. The method still returns true.
                image.ClosePixelManipulator(isChanged);
            }
            return true;
        }

        #endregion

    }
}
