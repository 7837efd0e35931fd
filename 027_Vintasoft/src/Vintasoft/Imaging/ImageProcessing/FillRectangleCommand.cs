using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Collections.ObjectModel;

using Vintasoft.Imaging.ImageColors;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Provides filling of a specified rectangle in an image by specified color.
    /// </summary>
    public class FillRectangleCommand : ProcessingCommandBase
    {

        #region Fields

        /// <summary>
        /// This list is built once in the static constructor and shared, read-only, by all
        /// instances.
        /// </summary>
        static ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        Rectangle[] _rectangles;
        ColorBase _color;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a static members of <see cref="FillRectangleCommand"/> class.
        /// </summary>
        static FillRectangleCommand()
        {
            List<PixelFormat> pixelFormats = new List<PixelFormat>();

            // add supported pixel formats
            pixelFormats.Add(PixelFormat.BlackWhite);
            pixelFormats.Add(PixelFormat.Gray8);
            pixelFormats.Add(PixelFormat.Bgr24);
            pixelFormats.Add(PixelFormat.Bgr32);
            pixelFormats.Add(PixelFormat.Bgra32);

            _supportedPixelFormats = pixelFormats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FillRectangleCommand"/> class.
        /// </summary>
        public FillRectangleCommand()
            : this(new Rgb24Color(0, 0, 0), new Rectangle[] { })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FillRectangleCommand"/> class.
        /// </summary>
        /// <param name="color">The color, used for rectangle filling.</param>
        /// <param name="rectangles">Rectangles which should be filled.</param>
        public FillRectangleCommand(ColorBase color, params Rectangle[] rectangles)
        {
            this.Color = color;
            Rectangles = rectangles;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of command.
        /// </summary>
        public override string Name
        {
            get
            {
                return CultureHelper.StringTable.lsi();
            }
        }

        /// <summary>
        /// Gets the pixel formats which are supported by this command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }

        /// <summary>
        /// Rectangles which should be filled.
        /// </summary>
        [Description("Rectangles which should be filled.")]
        public Rectangle[] Rectangles
        {
            get
            {
                return _rectangles;
            }
            set
            {
                // A null array is rejected, but an empty one is allowed and makes execution a
                // no-op.
                if (value == null)
                    throw new ArgumentNullException(CultureHelper.StringTable.lsh());

                _rectangles = value;
            }
        }

        /// <summary>
        /// The color, used for rectangle filling.
        /// </summary>
        [DefaultValue(typeof(Rgb24Color), "RGB24")]
        [Description("Color which should be used for filling the rectangles.")]
        public ColorBase Color
        {
            get
            {
                return _color;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(CultureHelper.StringTable.lsg());

                _color = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns pixel format, that must be used for storing result
        /// of command execution on image with specified pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">
        /// Pixel format of an input image.
        /// </param>
        /// <returns>
        /// The pixel format, that must be used for storing result
        /// of the command execution.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // The output keeps the input format, and an unsupported input maps to Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a deep copy of this command.
        /// </summary>
        /// <returns>
        /// Clone of the command.
        /// </returns>
        public override object Clone()
        {
            // The parameterless constructor supplies a black colour and no rectangles, and CopyTo
            // then overwrites both.
            FillRectangleCommand command = new FillRectangleCommand();
            this.CopyTo(command);
            return command;
        }

        /// <summary>
        /// Copies all properties of the current command to specified command.
        /// </summary>
        /// <param name="command">
        /// Destination command.
        /// </param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            // copy properties of base command
            base.CopyTo(command);

            // The destination must be a FillRectangleCommand, otherwise the cast throws
            // InvalidCastException.
            FillRectangleCommand newCommand = (FillRectangleCommand)command;
            newCommand.Color = this.Color;
            if (Rectangles != null)
            {
                // A new array is allocated so that the clone and the source never share rectangle
                // storage. The colour object, by contrast, is assigned by reference.
                newCommand.Rectangles = new Rectangle[Rectangles.Length];
                for (int i = 0; i < Rectangles.Length; i++)
                    newCommand.Rectangles[i] = Rectangles[i];
            }
        }



        /// <summary>
        /// Executes the command on image with specified pixel format and resolution.
        /// </summary>
        /// <param name="image">
        /// Input image.
        /// </param>
        /// <returns>
        /// <b>True</b> - The image is processing with help of this command.<br />
        /// <b>False</b> - The image is not processed with help of this command.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // An empty rectangle list leaves the image untouched and reports that nothing was
            // processed.
            if (_rectangles.Length == 0)
                return false;

            ColorBase fillColor = _color;
            // The rectangles are copied because each is replaced by its clipped version below, and
            // the caller's array must keep the original values.
            Rectangle[] rectangles = (Rectangle[])_rectangles.Clone();

            IndexedColor indexedColor = null;
            Rgb24Color rgb24Color = null;
            Argb32Color argb32Color = null;
            // The colour type is checked against the pixel format before any pixel is touched, so
            // a mismatch throws without partially modifying the image.
            switch (image.PixelFormat)
            {
                case PixelFormat.BlackWhite:
                case PixelFormat.Gray8:
                    indexedColor = fillColor as IndexedColor;
                    if (indexedColor == null)
                        throw new ImageProcessingException(String.Format(CultureHelper.StringTable.lsf(), fillColor.GetType(), image.PixelFormat));
                    break;

                case PixelFormat.Bgr24:
                    rgb24Color = fillColor as Rgb24Color;
                    if (rgb24Color == null)
                        throw new ImageProcessingException(String.Format(CultureHelper.StringTable.lsf(), fillColor.GetType(), image.PixelFormat));
                    break;

                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    argb32Color = fillColor as Argb32Color;
                    if (argb32Color == null)
                        throw new ImageProcessingException(String.Format(CultureHelper.StringTable.lsf(), fillColor.GetType(), image.PixelFormat));
                    break;
            }

            List<Rectangle> newRectangles = new List<Rectangle>();
            Rectangle imageRectangle = new Rectangle(0, 0, image.Width, image.Height);
            bool imageWillBeCompletelyFilled = false;
            for (int i = 0; i < rectangles.Length; i++)
            {
                // Empty rectangles are skipped silently. Rectangles that are not empty but have a
                // negative position or non-positive size make CorrectRectangle throw.
                if (!rectangles[i].IsEmpty)
                {
                    rectangles[i] = CorrectRectangle(rectangles[i], image.Width, image.Height);
                    // A rectangle that clips to exactly the image bounds ends the scan. The
                    // remaining rectangles would be covered anyway, so the image is cleared in one
                    // step.
                    if (rectangles[i] == imageRectangle)
                    {
                        imageWillBeCompletelyFilled = true;
                        break;
                    }
                    else
                    {
                        newRectangles.Add(rectangles[i]);
                    }
                }
            }

            // If every rectangle was empty or clipped away, there is nothing to draw, so false is
            // returned.
            if (newRectangles.Count == 0 && !imageWillBeCompletelyFilled)
                return false;

            rectangles = newRectangles.ToArray();

            if (imageWillBeCompletelyFilled)
            {
                ClearImageCommand command = new ClearImageCommand(fillColor);
                // The clear is marked as nested so that it runs as part of this command rather
                // than as a separate operation.
                command.IsNested = true;
                command.ExecuteInPlace(image);
            }
            else
            {
                switch (image.PixelFormat)
                {
                    case PixelFormat.BlackWhite:
                        FillRectangleInBlackWhiteImage(image, indexedColor, rectangles);
                        break;

                    case PixelFormat.Gray8:
                        FillRectangleInGray8Image(image, indexedColor, rectangles);
                        break;

                    case PixelFormat.Bgr24:
                        FillRectangleInBgr24Image(image, rgb24Color, rectangles);
                        break;

                    case PixelFormat.Bgr32:
                    case PixelFormat.Bgra32:
                        bool isBgra32 = image.PixelFormat == PixelFormat.Bgra32;
                        FillRectangleInBgr32Image(image, argb32Color, rectangles, isBgra32);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Fills the rectangle in black-white image.
        /// </summary>
        /// <param name="image">
        /// Input image.
        /// </param>
        /// <param name="fillColor">
        /// A color used to fill the rectangle.
        /// </param>
        /// <param name="rectangles">
        /// Dileted region in the input image.
        /// </param>
        private void FillRectangleInBlackWhiteImage(VintasoftImage image, IndexedColor fillColor, Rectangle[] rectangles)
        {
            int imageHeight = image.Height;
            int imageWidth = image.Width;

            PixelManipulator pm = image.GetPixelManipulator();
            Rectangle rect = new Rectangle(0, 0, imageWidth, imageHeight);
            // The whole image is locked for reading and writing, even though only rows inside the
            // bounding box are accessed.
            pm.LockPixels(rect, BitmapLockMode.ReadWrite);
            try
            {
                // get the fill color
                int fillIndex = fillColor.Index;
                // A colour carrying its own palette is matched by value against the image palette,
                // because its index refers to a different table. Without a palette, the index is
                // used unchanged.
                if (fillColor.Palette != null)
                {
                    int fillColorValue = fillColor.Palette.GetColor(fillIndex);
                    fillIndex = image.Palette.FindColorIndex(fillColorValue);
                }

                int stride = pm.Stride;
                byte[] row = new byte[stride];

                Rectangle totalRet = GetTotalRectangle(rectangles);

                int minRow = totalRet.Y;
                int maxRow = Math.Min(totalRet.Bottom, imageHeight);

                int minCol = Math.Min(totalRet.X, imageWidth);
                int maxCol = totalRet.Right;

                // Bit position of the first column inside its byte, with the most significant bit
                // holding the leftmost pixel. For example, minCol 10 gives byte 1 and bit 7 - 2 =
                // 5.
                byte targetBitMask = (byte)(7 - (minCol % 8));
                byte bitMask = 7;

                int byteIndex = minCol / 8;
                int byteIndex2 = 0;

                // One flag per column up to the right edge of the bounding box, so indices from 0
                // to maxCol-1 are valid. Flags are reset to 0 as they are consumed, letting the
                // same array serve every row without reallocating.
                byte[] imask = new byte[maxCol];

                // Rows are only rewritten when at least one rectangle covers them; rows inside the
                // bounding box but outside every rectangle are neither read nor written back.
                for (int y = minRow; y < maxRow; y++)
                {
                    bool useRow = true;
                    for (int i = 0; i < rectangles.Length; i++)
                    {
                        if (y >= rectangles[i].Y && y < rectangles[i].Bottom)
                        {
                            int xmin = rectangles[i].X;
                            int xmax = rectangles[i].Right;
                            for (int ixx = xmin; ixx < xmax; ixx++)
                            {
                                imask[ixx] = 1;
                            }
                            useRow = false;
                        }
                    }

                    if (!useRow)
                    {
                        pm.ReadRowDataUnsafe(y, row, 0, stride);

                        // The bit position and byte index restart at minCol for every row, because
                        // the walk below advances them one pixel at a time.
                        bitMask = targetBitMask;
                        byteIndex2 = byteIndex;

                        // Index 1 sets the bit and every other index clears it, so the palette
                        // entry found for the fill colour decides which way the bits go.
                        if (fillIndex == 1)
                        {
                            for (int x = minCol; x < maxCol; x++)
                            {
                                if (imask[x] == 1)
                                {
                                    row[byteIndex2] |= (byte)(1 << bitMask);
                                    imask[x] = 0;
                                }

                                // After bit 0 the walk moves to the most significant bit of the
                                // next byte.
                                if (bitMask == 0)
                                {
                                    bitMask = 7;
                                    byteIndex2++;
                                }
                                else
                                {
                                    bitMask--;
                                }
                            }
                        }
                        else
                        {
                            for (int x = minCol; x < maxCol; x++)
                            {
                                if (imask[x] == 1)
                                {
                                    row[byteIndex2] &= (byte)~(1 << bitMask);
                                    imask[x] = 0;
                                }

                                if (bitMask == 0)
                                {
                                    bitMask = 7;
                                    byteIndex2++;
                                }
                                else
                                {
                                    bitMask--;
                                }
                            }
                        }

                        // The whole stride is written back, and pixels whose flag was not set keep
                        // the values read above.
                        pm.WriteRowDataUnsafe(y, row, 0, stride);
                    }
                }
            }
            finally
            {
                pm.UnlockPixels();
                // The pixel manipulator is always closed, even after an exception while writing
                // rows. The true argument is passed on to ClosePixelManipulator as shown.
                image.ClosePixelManipulator(true);
            }
        }

        /// <summary>
        /// Fills the rectangle in 8-bit grayscale image.
        /// </summary>
        /// <param name="image">
        /// Input image.
        /// </param>
        /// <param name="fillColor">
        /// A color used to fill the rectangle.
        /// </param>
        /// <param name="rectangles">
        /// Dileted region in the input image.
        /// </param>
        private void FillRectangleInGray8Image(VintasoftImage image, IndexedColor fillColor, Rectangle[] rectangles)
        {
            int imageHeight = image.Height;
            int imageWidth = image.Width;

            PixelManipulator pm = image.GetPixelManipulator();
            Rectangle rect = new Rectangle(0, 0, imageWidth, imageHeight);
            pm.LockPixels(rect, BitmapLockMode.ReadWrite);
            try
            {
                // get the fill color
                int fillIndex = fillColor.Index;
                if (fillColor.Palette != null)
                {
                    int fillColorValue = fillColor.Palette.GetColor(fillIndex);
                    fillIndex = image.Palette.FindColorIndex(fillColorValue);
                }

                int stride = pm.Stride;
                byte[] row = new byte[stride];

                Rectangle totalRet = GetTotalRectangle(rectangles);

                int minRow = totalRet.Y;
                int maxRow = Math.Min(totalRet.Bottom, imageHeight);

                int minCol = Math.Min(totalRet.X, imageWidth);
                int maxCol = totalRet.Right;

                // info about used pixels
                byte[] imask = new byte[maxCol];

                for (int y = minRow; y < maxRow; y++)
                {
                    // comparing current row of image and area to diliting
                    bool useRow = true;
                    for (int i = 0; i < rectangles.Length; i++)
                    {
                        if (y >= rectangles[i].Y && y < rectangles[i].Bottom)
                        {
                            // determining an info about used pixels
                            int xmin = rectangles[i].X;
                            int xmax = rectangles[i].Right;
                            for (int ixx = xmin; ixx < xmax; ixx++)
                            {
                                imask[ixx] = 1;
                            }
                            useRow = false;
                        }
                    }

                    if (!useRow)
                    {
                        pm.ReadRowDataUnsafe(y, row, 0, stride);

                        for (int x = minCol; x < maxCol; x++)
                        {
                            if (imask[x] == 1)
                            {
                                // One byte per pixel, so the column is also the byte offset within
                                // the row.
                                row[x] = (byte)fillIndex;
                                imask[x] = 0;
                            }
                        }

                        pm.WriteRowDataUnsafe(y, row, 0, stride);
                    }
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
        }

        /// <summary>
        /// Fills the rectangle in 24-bit image.
        /// </summary>
        /// <param name="image">
        /// Input image.
        /// </param>
        /// <param name="fillColor">
        /// A color used to fill the rectangle.
        /// </param>
        /// <param name="rectangles">
        /// Dileted region in the input image.
        /// </param>
        private void FillRectangleInBgr24Image(VintasoftImage image, Rgb24Color fillColor, Rectangle[] rectangles)
        {
            int imageHeight = image.Height;
            int imageWidth = image.Width;

            PixelManipulator pm = image.GetPixelManipulator();
            Rectangle rect = new Rectangle(0, 0, imageWidth, imageHeight);
            pm.LockPixels(rect, BitmapLockMode.ReadWrite);
            try
            {
                // get the fill color
                byte fillR = fillColor.Red;
                byte fillG = fillColor.Green;
                byte fillB = fillColor.Blue;

                int stride = pm.Stride;
                int index = 0;
                byte[] row = new byte[stride];

                Rectangle totalRet = GetTotalRectangle(rectangles);

                int minRow = totalRet.Y;
                int maxRow = Math.Min(totalRet.Bottom, imageHeight);

                int minCol = Math.Min(totalRet.X, imageWidth);
                int maxCol = totalRet.Right;

                // info about used pixels
                byte[] imask = new byte[maxCol];

                for (int y = minRow; y < maxRow; y++)
                {
                    // comparing current row of image and area to diliting
                    bool useRow = true;
                    for (int i = 0; i < rectangles.Length; i++)
                    {
                        if (y >= rectangles[i].Y && y < rectangles[i].Bottom)
                        {
                            // determining an info about used pixels
                            int xmin = rectangles[i].X;
                            int xmax = rectangles[i].Right;
                            for (int ixx = xmin; ixx < xmax; ixx++)
                            {
                                imask[ixx] = 1;
                            }
                            useRow = false;
                        }
                    }

                    if (!useRow)
                    {
                        pm.ReadRowDataUnsafe(y, row, 0, stride);

                        // Three bytes per pixel, stored in blue, green, red order.
                        index = minCol * 3;

                        for (int x = minCol; x < maxCol; x++)
                        {
                            if (imask[x] == 1)
                            {
                                row[index] = fillB;
                                row[index + 1] = fillG;
                                row[index + 2] = fillR;

                                imask[x] = 0;
                            }

                            // The offset advances for every column, whether or not it is filled,
                            // so it stays aligned with x.
                            index += 3;
                        }

                        pm.WriteRowDataUnsafe(y, row, 0, stride);
                    }
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
        }

        /// <summary>
        /// Fills the rectangle in 32-bit image.
        /// </summary>
        /// <param name="image">
        /// Input image.
        /// </param>
        /// <param name="fillColor">
        /// A color used to fill the rectangle.
        /// </param>
        /// <param name="rectangles">
        /// Dileted region in the input image.
        /// </param>
        private void FillRectangleInBgr32Image(VintasoftImage image, Argb32Color fillColor, Rectangle[] rectangles, bool isBgra32)
        {
            int imageHeight = image.Height;
            int imageWidth = image.Width;

            PixelManipulator pm = image.GetPixelManipulator();
            Rectangle rect = new Rectangle(0, 0, imageWidth, imageHeight);
            pm.LockPixels(rect, BitmapLockMode.ReadWrite);
            try
            {
                // get the fill color
                byte fillR = fillColor.Red;
                byte fillG = fillColor.Green;
                byte fillB = fillColor.Blue;
                byte fillA = fillColor.Alpha;

                int stride = pm.Stride;
                int index = 0;
                byte[] row = new byte[stride];

                Rectangle totalRet = GetTotalRectangle(rectangles);

                int minRow = totalRet.Y;
                int maxRow = Math.Min(totalRet.Bottom, imageHeight);

                int minCol = Math.Min(totalRet.X, imageWidth);
                int maxCol = totalRet.Right;

                // info about used pixels
                byte[] imask = new byte[maxCol];

                for (int y = minRow; y < maxRow; y++)
                {
                    // comparing current row of image and area to diliting
                    bool useRow = true;
                    for (int i = 0; i < rectangles.Length; i++)
                    {
                        if (y >= rectangles[i].Y && y < rectangles[i].Bottom)
                        {
                            // determining an info about used pixels
                            int xmin = rectangles[i].X;
                            int xmax = rectangles[i].Right;
                            for (int ixx = xmin; ixx < xmax; ixx++)
                            {
                                imask[ixx] = 1;
                            }
                            useRow = false;
                        }
                    }

                    if (!useRow)
                    {
                        pm.ReadRowDataUnsafe(y, row, 0, stride);

                        // Four bytes per pixel, in blue, green, red, alpha order. For Bgr32 the
                        // fourth byte is left as read, and only Bgra32 receives the fill alpha.
                        index = minCol * 4;

                        for (int x = minCol; x < maxCol; x++)
                        {
                            if (imask[x] == 1)
                            {
                                row[index] = fillB;
                                row[index + 1] = fillG;
                                row[index + 2] = fillR;
                                if (isBgra32)
                                    row[index + 3] = fillA;

                                imask[x] = 0;
                            }

                            index += 4;
                        }

                        pm.WriteRowDataUnsafe(y, row, 0, stride);
                    }
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
        }

        /// <summary>
        /// Returns the correct rectangle.
        /// </summary>
        /// <param name="rectangle">
        /// Rectangle.
        /// </param>
        /// <param name="width">
        /// Width of the target area.
        /// </param>
        /// <param name="height">
        /// Height of the target area.
        /// </param>
        /// <returns>
        /// The correct rectangle.
        /// </returns>
        private Rectangle CorrectRectangle(Rectangle rectangle, int width, int height)
        {
            // The checks run in this order, so the first failing condition determines which
            // message is reported.
            if (rectangle.X < 0)
                throw new ImageProcessingException(CultureHelper.StringTable.lrz());

            if (rectangle.Y < 0)
                throw new ImageProcessingException(CultureHelper.StringTable.lsa());

            if (rectangle.Width < 0)
                throw new ImageProcessingException(CultureHelper.StringTable.lsb());

            if (rectangle.Width == 0)
                throw new ImageProcessingException(CultureHelper.StringTable.lsc());

            if (rectangle.Height < 0)
                throw new ImageProcessingException(CultureHelper.StringTable.lsd());

            if (rectangle.Height == 0)
                throw new ImageProcessingException(CultureHelper.StringTable.lse());

            // The result is clipped to the image. A rectangle lying entirely outside gives an
            // empty rectangle, which is then kept but fills no pixels.
            return Rectangle.Intersect(rectangle, new Rectangle(0, 0, width, height));
        }

        /// <summary>
        /// Returns total rectangle which contains all array of rectangles.
        /// </summary>
        /// <param name="rectangles">
        /// Array of rectangles.
        /// </param>
        /// <returns>
        /// The total rectangle which was gotten by array of rectangles.
        /// </returns>
        private Rectangle GetTotalRectangle(Rectangle[] rectangles)
        {
            // The array must have at least one element. The caller guarantees this because it
            // returns early when no rectangles remain.
            Rectangle totalRet = rectangles[0];

            int minX = totalRet.X;
            int minY = totalRet.Y;
            int maxX = totalRet.Right;
            int maxY = totalRet.Bottom;

            for (int i = 1; i < rectangles.Length; i++)
            {
                minX = Math.Min(minX, rectangles[i].X);
                minY = Math.Min(minY, rectangles[i].Y);
                maxX = Math.Max(maxX, rectangles[i].Right);
                maxY = Math.Max(maxY, rectangles[i].Bottom);
            }

            // This is the bounding box of all the rectangles. For example, (2,3,4,5) and
            // (10,1,2,2) give X 2, Y 1, width 12 - 2 = 10 and height 8 - 1 = 7.
            return new Rectangle(minX, minY, maxX - minX, maxY - minY);
        }

        #endregion
    }
}
