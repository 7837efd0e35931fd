using System;
using System.Collections.Generic;
using System.Drawing;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Searches for the border color of an image: the color that holds most of the pixels of the
    /// outer frame (first and last row and column) of the image.
    /// </summary>
    public class GetBorderColorCommand : ProcessingCommandBase
    {

        #region Constants

        /// <summary>
        /// Part of the frame pixels which must have the same color for this color to be the border color.
        /// </summary>
        const double THRESHOLD_LEVEL = 0.8;

        #endregion



        #region Properties

        /// <summary>
        /// Returns the string that represents the name of command.
        /// </summary>
        public override string Name
        {
            get
            {
                return Resources.GetString("GetBorderColorCommandName");
            }
        }

        /// <summary>
        /// Gets a value indicating the command modifies the image.
        /// </summary>
        public override bool CanModifyImage
        {
            get
            {
                return false;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the pixel format of the input image; the command does not change the image.
        /// </summary>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a copy of object.
        /// </summary>
        public override object Clone()
        {
            GetBorderColorCommand command = new GetBorderColorCommand();
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Counts the colors of the frame pixels and adds a <see cref="GetBorderColorCommandResult"/>
        /// to <see cref="ProcessingCommandBase.Results"/>.
        /// </summary>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            VintasoftImage source = image;
            PixelFormat pixelFormat = image.PixelFormat;
            if (pixelFormat != PixelFormat.Bgr24 && pixelFormat != PixelFormat.Bgr32 && pixelFormat != PixelFormat.Bgra32)
            {
                source = (VintasoftImage)image.Clone();
                ChangePixelFormatCommand toBgra = new ChangePixelFormatCommand(PixelFormat.Bgra32);
                toBgra.IsNested = true;
                toBgra.ExecuteInPlace(source);
            }

            int width = source.Width;
            int height = source.Height;
            Dictionary<int, int> counts = new Dictionary<int, int>();
            int total = 0;
            PixelManipulator pixels = source.OpenPixelManipulator();
            pixels.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Read);
            for (int y = 0; y < height; y++)
            {
                // whole first and last rows, only the end pixels of the others
                int step = (y == 0 || y == height - 1) ? 1 : Math.Max(1, width - 1);
                for (int x = 0; x < width; x += step)
                {
                    int argb = pixels.GetPixelArgbColor(x, y);
                    int count;
                    counts.TryGetValue(argb, out count);
                    counts[argb] = count + 1;
                    total++;
                }
            }
            pixels.UnlockPixels();
            source.ClosePixelManipulator(false);
            if (source != image)
                source.Dispose();

            int borderArgb = 0;
            int borderCount = 0;
            foreach (KeyValuePair<int, int> pair in counts)
            {
                if (pair.Value > borderCount)
                {
                    borderCount = pair.Value;
                    borderArgb = pair.Key;
                }
            }
            bool found = total > 0 && borderCount >= total * THRESHOLD_LEVEL;
            System.Drawing.Color borderColor = System.Drawing.Color.FromArgb(borderArgb);

            // palette images give the index of the color; grayscale images give the gray level
            byte borderColorIndex = borderColor.R;
            if (image.Palette != null && image.Palette.ColorCount > 0)
            {
                borderColorIndex = 0;
                for (int i = 0; i < image.Palette.ColorCount; i++)
                {
                    if (image.Palette.GetColor(i) == borderArgb)
                    {
                        borderColorIndex = (byte)i;
                        break;
                    }
                }
            }

            if (Results != null)
                Results.Add(new GetBorderColorCommandResult(found, borderColor, borderColorIndex));
            return false;
        }

        #endregion

    }
}
