using System;
using System.Collections.Generic;
using System.Drawing;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Detects the rotation angle of a document image from the slope of its text lines.
    /// </summary>
    public class GetRotationAngleCommand : ProcessingCommandBase
    {

        #region Constants

        /// <summary>
        /// Largest skew, in degrees, that is searched for.
        /// </summary>
        const double MAX_SKEW = 15;

        #endregion



        #region Fields

        double _angle;

        int _scanIntervalX = 1;

        int _scanIntervalY = 1;

        #endregion



        #region Properties

        /// <summary>
        /// Returns the string that represents the name of command.
        /// </summary>
        public override string Name
        {
            get
            {
                return Resources.GetString("GetRotationAngleCommandName");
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

        /// <summary>
        /// Gets the angle, in degrees, by which the image must be rotated (clockwise positive, as
        /// <see cref="Transforms.RotateCommand"/> turns it) to make its text lines horizontal.
        /// </summary>
        public double Angle
        {
            get
            {
                return _angle;
            }
        }

        /// <summary>
        /// Gets or sets the step, in pixels, between scanned columns.
        /// </summary>
        public int ScanIntervalX
        {
            get
            {
                return _scanIntervalX;
            }
            set
            {
                _scanIntervalX = value;
            }
        }

        /// <summary>
        /// Gets or sets the step, in pixels, between scanned rows.
        /// </summary>
        public int ScanIntervalY
        {
            get
            {
                return _scanIntervalY;
            }
            set
            {
                _scanIntervalY = value;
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
            GetRotationAngleCommand command = new GetRotationAngleCommand();
            command.ScanIntervalX = ScanIntervalX;
            command.ScanIntervalY = ScanIntervalY;
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Finds the skew whose projection of the dark pixels along the text lines is the sharpest
        /// (largest sum of squared line counts) and stores the angle that undoes it.
        /// </summary>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            List<Point> dark = GetDarkPixels(image);
            _angle = 0;
            if (dark.Count > 0)
            {
                double best = 0;
                double bestScore = Score(dark, 0);
                // coarse search, then a fine one around the best coarse angle
                for (double a = -MAX_SKEW; a <= MAX_SKEW; a += 0.5)
                {
                    if (!RaiseProgress((float)((a + MAX_SKEW) / (2 * MAX_SKEW) * 80), true))
                        return false;
                    double score = Score(dark, a);
                    if (score > bestScore)
                    {
                        bestScore = score;
                        best = a;
                    }
                }
                double coarse = best;
                for (double a = coarse - 0.5; a <= coarse + 0.5; a += 0.05)
                {
                    double score = Score(dark, a);
                    if (score > bestScore)
                    {
                        bestScore = score;
                        best = a;
                    }
                }
                // a skew of a (lines descending to the right) is undone by turning back by -a
                _angle = -Math.Round(best, 2);
            }

            if (Results != null)
                Results.Add(new GetRotationAngleCommandResult(_angle));
            return false;
        }

        /// <summary>
        /// Returns the sharpness of the projection of the points along lines of the given skew.
        /// </summary>
        static double Score(List<Point> points, double skew)
        {
            double tan = Math.Tan(skew * Math.PI / 180);
            Dictionary<int, int> bins = new Dictionary<int, int>();
            foreach (Point p in points)
            {
                int bin = (int)Math.Floor(p.Y - p.X * tan);
                int count;
                bins.TryGetValue(bin, out count);
                bins[bin] = count + 1;
            }
            double score = 0;
            foreach (int count in bins.Values)
                score += (double)count * count;
            return score;
        }

        /// <summary>
        /// Returns the dark pixels (luminance below the middle) on the scan grid.
        /// </summary>
        List<Point> GetDarkPixels(VintasoftImage image)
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

            int stepX = Math.Max(1, _scanIntervalX);
            int stepY = Math.Max(1, _scanIntervalY);
            List<Point> dark = new List<Point>();
            PixelManipulator pixels = source.OpenPixelManipulator();
            pixels.LockPixels(new Rectangle(0, 0, source.Width, source.Height), BitmapLockMode.Read);
            for (int y = 0; y < source.Height; y += stepY)
            {
                for (int x = 0; x < source.Width; x += stepX)
                {
                    System.Drawing.Color c = System.Drawing.Color.FromArgb(pixels.GetPixelArgbColor(x, y));
                    if (c.R * 299 + c.G * 587 + c.B * 114 < 128000)
                        dark.Add(new Point(x, y));
                }
            }
            pixels.UnlockPixels();
            source.ClosePixelManipulator(false);
            if (source != image)
                source.Dispose();
            return dark;
        }

        #endregion

    }
}
