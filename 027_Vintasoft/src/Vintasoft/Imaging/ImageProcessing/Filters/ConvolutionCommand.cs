/*
 * Filters the pixels of an image, or of a region of it, in place with a square, odd-sized integer
 * kernel, for 8/16-bit gray and 8/16-bit-per-channel BGR and BGRA formats. ProcessImageInPlace
 * settles the divisor, grows the region by half the kernel width so that edge pixels have
 * neighbours, and locks those pixels. It then hands them to one routine per format. Each routine
 * keeps a window of kernel-height unfiltered rows and filters one output row at a time from that
 * window, then writes the row back. After each row it advances the window by one row, or repeats
 * the last row at the bottom edge. Each result is the weighted sum divided by Divisor plus Offset,
 * clamped to the channel range. CopyTo copies all settings, including a new copy of the matrix,
 * and GetRegionOptimalDecomposition cuts large images into horizontal strips with a margin.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using Vintasoft.Imaging.ImageColors;

namespace Vintasoft.Imaging.ImageProcessing.Filters
{
    /// <summary>
    /// Applies a convolution filter on an image.
    /// </summary>
    /// <remarks>
    ///   This filter can process gray 8/16-bit and color 24/48-bit images.
    /// </remarks>
    public partial class ConvolutionCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Convolution matrix mast be square and the uneven size.
        /// </summary>
        private long[,] _kernelMatrix;

        /// <summary>
        /// Indicates whether the divisor is calculated automatically.
        /// </summary>
        private bool _autoCalculateMatrixDivisor = true;

        /// <summary>
        /// Result divisor. Default divisor must be non zero value.
        /// </summary>
        private long _divisor = 1;

        /// <summary>
        /// Value added to each channel after the weighted sum has been divided by the divisor; zero
        /// by default. The 16-bit-per-channel color path shifts it left by 8 before adding, so an
        /// offset of 10 adds 2560 there.
        /// </summary>
        private long _offset;

        /// <summary>
        /// Color channels to process.
        /// </summary>
        private RgbColorChannel _colorChannels = RgbColorChannel.RGB;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvolutionCommand"/> class without a
        /// kernel matrix (the divisor is calculated from the matrix set later).
        /// </summary>
        public ConvolutionCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvolutionCommand"/> class.
        /// </summary>
        /// <param name="kernelMatrix">The convolution matrix.</param>
        public ConvolutionCommand(long[,] kernelMatrix)
            : this(kernelMatrix, 1, 0, RgbColorChannel.RGB)
        {
            // The chained constructor turned automatic mode off because it received an explicit
            // divisor of 1. Turning it back on means ProcessImageInPlace replaces that 1 with the
            // kernel sum from GetMatrixDivisor at the start of each run.
            AutoCalculateMatrixDivisor = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvolutionCommand"/> class.
        /// </summary>
        /// <param name="kernelMatrix">The convolution matrix.</param>
        /// <param name="divisor">The result divisor.</param>
        /// <param name="offset">The result addition.</param>
        public ConvolutionCommand(long[,] kernelMatrix, long divisor, long offset)
            : this(kernelMatrix, divisor, offset, RgbColorChannel.RGB)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvolutionCommand"/> class.
        /// </summary>
        /// <param name="kernelMatrix">The convolution matrix.</param>
        /// <param name="colorChannel">The color channel.</param>
        public ConvolutionCommand(long[,] kernelMatrix, RgbColorChannel colorChannel)
            : this(kernelMatrix, 1, 0, colorChannel)
        {
            // As in the single-matrix constructor, the placeholder divisor 1 is discarded at
            // processing time in favour of the kernel sum.
            AutoCalculateMatrixDivisor = true;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ConvolutionCommand"/> class.
        /// </summary>
        /// <param name="kernelMatrix">The convolution matrix.</param>
        /// <param name="divisor">The result divisor.</param>
        /// <param name="offset">The result addition.</param>
        /// <param name="colorChannel">The color channel.</param>
        public ConvolutionCommand(long[,] kernelMatrix, long divisor, long offset, RgbColorChannel colorChannel)
        {
            // Divisor goes through its property, so a zero value is rejected before any other
            // field changes. Automatic calculation is then switched off so that this explicit
            // divisor survives processing.
            this.Divisor = divisor;
            this.AutoCalculateMatrixDivisor = false;

            this.Offset = offset;

            // The setter checks that the matrix is non-null, square and of odd size. It keeps the
            // caller's array reference rather than a copy, so later edits to that array change
            // this command's kernel.
            this.KernelMatrix = kernelMatrix;

            this.ColorChannel = colorChannel;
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
                // Fixed display name; it does not vary with the kernel, divisor or channel
                // settings.
                return "Convolution";
            }
        }

        /// <summary>
        /// Shared read-only list of accepted formats, built once by the static constructor and
        /// handed out by SupportedPixelFormats.
        /// </summary>
        static ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        /// <summary>
        /// Static constructor.
        /// </summary>
        static ConvolutionCommand()
        {
            // Seven formats in all. Bgr32 and Bgra32 go to the 8-bit color routine with four bytes
            // per pixel, and Bgra64 goes to the 16-bit color routine with four words per pixel.
            List<PixelFormat> pixelFormats = new List<PixelFormat>();
            pixelFormats.Add(PixelFormat.Gray8);
            pixelFormats.Add(PixelFormat.Gray16);
            pixelFormats.Add(PixelFormat.Bgr24);
            pixelFormats.Add(PixelFormat.Bgr32);
            pixelFormats.Add(PixelFormat.Bgr48);
            pixelFormats.Add(PixelFormat.Bgra32);
            pixelFormats.Add(PixelFormat.Bgra64);
            // AsReadOnly wraps the list, so callers receive a view that they cannot add to or
            // remove from.
            _supportedPixelFormats = pixelFormats.AsReadOnly();
        }

        /// <summary>
        /// Gets the pixel formats that supported by command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get { return _supportedPixelFormats; }
        }

        /// <summary>
        /// Gets or sets the convolution matrix. Matrix must be square and the uneven size, 
        /// for example, 3x3, 5x5, 7x7, 9x9, 11x11 etc.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Description("Convolution matrix.")]
        public long[,] KernelMatrix
        {
            get
            {
                return _kernelMatrix;
            }
            set
            {
                // Checks run in this order: null, square shape, odd size. An odd width has a
                // centre cell, and the routines use half the width (integer division) as the reach
                // on each side, e.g. 2 for 5x5.
                if (value == null)
                    throw new ArgumentNullException();

                if (value.GetLength(0) != value.GetLength(1))
                    throw new ArgumentException("Matrix must be square.");

                if (value.GetLength(0) % 2 == 0)
                    throw new ArgumentException("Matrix must be the uneven size.");

                _kernelMatrix = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the divisor is calculated automatically.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Indicates whether the divisor is calculated automatically.")]
        public bool AutoCalculateMatrixDivisor
        {
            // When true, each run of ProcessImageInPlace overwrites the stored divisor with the
            // kernel sum (or 1), so a Divisor set earlier is lost from then on.
            get { return _autoCalculateMatrixDivisor; }
            set { _autoCalculateMatrixDivisor = value; }
        }

        /// <summary>
        /// Gets or sets the result divisor. Default divisor must be non zero value.
        /// </summary>
        [System.ComponentModel.DefaultValue(1L)]
        [System.ComponentModel.Description("Result divisor.")]
        public long Divisor
        {
            get { return _divisor; }
            set
            {
                // Zero is refused by throwing, which keeps every division by the divisor in the
                // processing routines defined. Negative divisors are accepted.
                if (value == 0)
                    throw new ArgumentNullException();

                _divisor = value;
            }
        }

        /// <summary>
        /// Gets or sets the result addition.
        /// </summary>
        [System.ComponentModel.Description("Result addition.")]
        [System.ComponentModel.DefaultValue(0L)]
        public long Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        /// <summary>
        /// Gets or sets the color channel to process.
        /// </summary>
        [System.ComponentModel.Description("Color channel(s) to process.")]
        [System.ComponentModel.DefaultValue(RgbColorChannel.RGB)]
        public RgbColorChannel ColorChannel
        {
            // Flags choosing the channels that the color routines write. Channels left out keep
            // their original bytes, because each output row starts as a copy of the source row.
            // The gray routines never read this value.
            get { return _colorChannels; }
            set { _colorChannels = value; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the pixel format of output image.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of input image.</param>
        /// <returns>
        /// Pixel format of output image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Filtering never changes the format: a supported input maps to itself, and any other
            // input maps to Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Decomposes the region to a rectangles which can be processed in separate threads.
        /// </summary>
        /// <param name="image">Processing image.</param>
        /// <param name="rect">Image region which must be processed.</param>
        /// <param name="regionCount">Region count which required.</param>
        /// <param name="requiredMargin">Required margin.</param>
        /// <returns>
        /// The region can be processed in separate threads.
        /// </returns>
        public override Rectangle[] GetRegionOptimalDecomposition(VintasoftImage image, Rectangle rect, int regionCount, out int requiredMargin)
        {
            // The kernel width is used both for the size test below and for the margin that each
            // strip needs above and below.
            int convMatrixWidth = KernelMatrix.GetLength(0);
            // Strips are only built for large images. Below 0.5 megapixels, or when the width or
            // height is less than 7 kernel widths (integer division), the base decomposition is
            // used. Example: 1000x1000 with a 5x5 kernel gives 1.0 MP and 200 in each direction,
            // so it is split here; 600x600 gives 0.36 MP and falls back.
            if (image.Width * image.Height / 1e6 < 0.5 || image.Width / convMatrixWidth < 7 || image.Height / convMatrixWidth < 7)
                return base.GetRegionOptimalDecomposition(image, rect, regionCount, out requiredMargin);

            // Clips the requested rectangle to the image bounds, so strips never extend outside
            // the pixels.
            Rectangle commonRect = Rectangle.Intersect(new Rectangle(0, 0, image.Width, image.Height), rect);
            
            Rectangle[] result = new Rectangle[regionCount];
            int top = commonRect.Y;
            // Every strip except the last gets the floored share of the height, and the last strip
            // takes whatever remains. Example: a height of 1003 in 4 regions gives 250, 250, 250
            // and 253.
            int height = commonRect.Height / regionCount;
            for (int i = 0; i < regionCount; i++)
            {
                if (i == regionCount - 1)
                    height = commonRect.Height - (top - commonRect.Y);
                // Strips are full-width horizontal bands stacked downward from the top of the
                // clipped rectangle, each starting where the previous one ended.
                result[i] = new Rectangle( commonRect.X, top, commonRect.Width, height  );
                top += height;
            }

            // Filtering a strip's top and bottom rows needs half the kernel width of extra rows on
            // each side, e.g. 2 for a 5x5 kernel.
            requiredMargin = convMatrixWidth / 2;
            return result;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// Clone of command.
        /// </returns>
        public override object Clone()
        {
            // The parameterless constructor leaves the matrix null and automatic divisor on.
            // CopyTo then overwrites these with this command's settings and a copied matrix.
            ConvolutionCommand cloneCommand = new ConvolutionCommand();
            CopyTo(cloneCommand);

            return cloneCommand;
        }

        /// <summary>
        /// Copy all settings to specified command.
        /// </summary>
        /// <param name="command">Command.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            // The cast throws if the target is a different command type, so settings are only
            // copied between convolution commands.
            ConvolutionCommand convCommand = (ConvolutionCommand)command;

            // AutoCalculateMatrixDivisor is copied along with Divisor. The source divisor can
            // never be zero (it starts at 1, the setter refuses 0, and GetMatrixDivisor returns at
            // least 1), so the target's Divisor setter will not throw here.
            convCommand.AutoCalculateMatrixDivisor = AutoCalculateMatrixDivisor;
            convCommand.ColorChannel = ColorChannel;
            convCommand.Divisor = Divisor;
            convCommand.Offset = Offset;

            // If this command has no matrix, the target keeps whatever matrix it already had.
            if (KernelMatrix != null)
            {
                // Copies element by element into a new array, so the two commands can have their
                // kernels edited independently. The KernelMatrix setter re-checks the copy.
                long[,] kernelMatrix = new long[KernelMatrix.GetLength(0), KernelMatrix.GetLength(1)];
                for (int i = 0; i < KernelMatrix.GetLength(0); i++)
                {
                    for (int j = 0; j < KernelMatrix.GetLength(1); j++)
                    {
                        kernelMatrix[i, j] = KernelMatrix[i, j];
                    }
                }

                convCommand.KernelMatrix = kernelMatrix;
            }
        }

        /// <summary>
        /// Processes an image.
        /// </summary>
        /// <param name="image">Image to process.</param>
        /// <returns>
        /// <b>True</b> - image was processed successfully;
        /// <b>false</b> - image can not be processed by this command,
        /// because an unsupported pixel format.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // If the image is 1x1, the offset is 0 and the divisor equals the kernel sum, the
            // method returns false below without locking any pixels. Every other case goes on to
            // filter.
            int height = image.Height;
            int width = image.Width;
            // Automatic mode replaces the stored divisor on each run with the kernel sum, or with
            // 1 when that sum is zero or negative. The new value stays on the command after the
            // run.
            if (_autoCalculateMatrixDivisor)
                _divisor = GetMatrixDivisor();

            // if result already calculated
            if (GetMatrixDivisor() == _divisor &&
                _offset == 0 &&
                height == 1 && width == 1)
                return false;

            // Sum of all weights times 255, the largest 8-bit sample. Example: a 3x3 kernel of
            // ones gives 2295.
            long matrixSum = 0;
            for (int i = 0; i < _kernelMatrix.GetLength(0); i++)
                for (int j = 0; j < _kernelMatrix.GetLength(1); j++)
                    matrixSum += _kernelMatrix[i, j] * 255;

            // True when that sum lies strictly between int.MinValue and int.MaxValue. The
            // 24/32-bit formats then use the int routine with int lookup tables, and otherwise the
            // long routine. The gray and 16-bit-per-channel routines always sum in long.
            bool isIntMultiplyOverFlow = (matrixSum > int.MinValue && matrixSum < int.MaxValue);

            // rectSrc keeps this unexpanded rectangle as the set of pixels that are actually
            // rewritten; only roi may grow below.
            Rectangle roi = GetSafeRegionOfInterest(image);

            Rectangle rectSrc = new Rectangle(roi.Location, roi.Size);

            // When an explicit region is set, the locked area grows by half the kernel width on
            // every side and is clamped to the image. This lets pixels just outside the region
            // feed the filter without being changed. Example: 100x100 image, region (10,10,20,20),
            // 5x5 kernel: the locked area is (8,8,24,24) and writing starts at offset (2,2) inside
            // it. Near the top edge the growth is cut short: a region at Y=1 gives a locked Y of 0
            // and an offset of 1.
            if (!RegionOfInterest.IsEmpty)
            {
                int halfMatrixWidth = _kernelMatrix.GetLength(0) / 2;

                // Y and X are clamped to 0 before the size grows by twice the half width. The size
                // is then reduced so that Bottom and Right stay inside the image.
                roi.Y -= halfMatrixWidth;
                if (roi.Y < 0) roi.Y = 0;
                roi.Height += halfMatrixWidth * 2;
                if (roi.Bottom > height) roi.Height = height - roi.Y;


                roi.X -= halfMatrixWidth;
                if (roi.X < 0) roi.X = 0;
                roi.Width += halfMatrixWidth * 2;
                if (roi.Right > width) roi.Width = width - roi.X;
            }
            // Every routine reads and writes rows through this manipulator over the locked
            // rectangle. The offsets they compute from roi and rectSrc locate the region inside
            // that rectangle.
            PixelManipulator dest = image.GetPixelManipulator();
            dest.LockPixels(roi, BitmapLockMode.ReadWrite);

            // Dispatches on pixel format. A format outside the switch leaves the pixels untouched
            // but still unlocks and returns !IsCanceled.
            switch (image.PixelFormat)
            {
                case PixelFormat.Gray8:
                    ProcessGray8ImageInPlace(dest, roi, rectSrc);
                    break;

                case PixelFormat.Gray16:
                    ProcessGray16ImageInPlace(dest, roi, rectSrc);
                    break;

                case PixelFormat.Bgr24:
                    // Bgr24 and Bgr32 pass false, so only the B, G and R bytes are filtered and
                    // the fourth Bgr32 byte keeps its value. Bgra32 passes true, so its alpha byte
                    // can be filtered when ColorChannel includes A.
                    if (isIntMultiplyOverFlow)
                        ProcessColor24ImageInPlaceInt(dest, roi, rectSrc, 3, false);
                    else
                        ProcessColor24ImageInPlaceLong(dest, roi, rectSrc, 3, false);
                    break;

                case PixelFormat.Bgr32:
                    if (isIntMultiplyOverFlow)
                        ProcessColor24ImageInPlaceInt(dest, roi, rectSrc, 4, false);
                    else
                        ProcessColor24ImageInPlaceLong(dest, roi, rectSrc, 4, false);
                    break;

                case PixelFormat.Bgra32:
                    if (isIntMultiplyOverFlow)
                        ProcessColor24ImageInPlaceInt(dest, roi, rectSrc, 4, true);
                    else
                        ProcessColor24ImageInPlaceLong(dest, roi, rectSrc, 4, true);
                    break;

                case PixelFormat.Bgr48:
                    // Here 3 and 4 count 16-bit words per pixel; the routine doubles them to get 6
                    // or 8 bytes.
                    ProcessColor48ImageInPlace(dest, roi, rectSrc, 3);
                    break;

                case PixelFormat.Bgra64:
                    ProcessColor48ImageInPlace(dest, roi, rectSrc, 4);
                    break;

            }

            // Unlocks after the routine returns, including when it stopped early because progress
            // reporting asked it to stop.
            dest.UnlockPixels();

            image.ClosePixelManipulator(true);
            // Reports success unless IsCanceled is set.
            return !IsCanceled;
        }

        /// <summary>
        /// Process Gray8 image in place.
        /// </summary>
        /// <param name="image">Image to process.</param>
        /// <param name="roi">The region of interest.</param>
        /// <param name="rectSrc">The source rectangle.</param>
        private void ProcessGray8ImageInPlace(PixelManipulator image, Rectangle roi, Rectangle rectSrc)
        {
            // rowBytes is a window of matrixWidth unfiltered rows, shifted up by one row after
            // each output row. Because rows are read into the window before being overwritten in
            // the image, each output row still sees original neighbours although the rows above it
            // are already filtered.
            int matrixWidth = _kernelMatrix.GetLength(0);

            // roiX and roiY are the offsets of the pixels to write inside the locked rectangle,
            // and roiRight and roiBottom are their exclusive ends. With no explicit region both
            // offsets are 0. Example: locked (8,8,24,24) around region (10,10,20,20) gives roiX=2,
            // roiRight=22, roiY=2 and roiBottom=22.
            int roiX = Math.Max(0, rectSrc.X - roi.X);
            int roiRight = rectSrc.Width + roiX;
            int roiY = Math.Max(0, rectSrc.Y - roi.Y);
            int roiBottom = rectSrc.Height + roiY;
            int halfMatrix = matrixWidth / 2;

            int rowWidthInBytes = image.RowWidthInBytes;
            long sum = 0;
            byte[] rowBytes = new byte[rowWidthInBytes * matrixWidth];
            int pos;
            int posSrc = 0;
            // Offset of the last byte in a row. Kernel taps are clamped to the range 0 to shift,
            // so taps past either end of a row reuse the edge pixel.
            int shift = rowWidthInBytes - 1;

            // The current row is read into this buffer before filtering. Bytes outside the written
            // columns therefore keep their source values when the whole row is written back.
            byte[] dstRowData = new byte[rowWidthInBytes];
            int jsrc = roiX;
            // Height of the locked rectangle; h - 1 is the last row index that may be read into
            // the window.
            int h = roi.Height;
            int i;

            // Fills the window for the first output row so that its centre slot (index halfMatrix)
            // holds row roiY. At the top edge, row 0 fills slots 0 to halfMatrix and rows 1 to
            // halfMatrix follow. Example 5x5: the slots hold rows 0, 0, 0, 1, 2.
            if (roiY == 0)
            {
                image.ReadRowData(0, rowBytes, 0, rowWidthInBytes);
                for (i = 1; i < halfMatrix + 1; i++)
                {
                    Array.Copy(rowBytes, 0, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                }
                // When the locked area has fewer rows below than the kernel reaches, the existing
                // rows are read and the last one is repeated. Example 5x5 with h=2: the slots get
                // rows 0, 0, 0, 1, then slot 4 copies slot 3, giving 0, 0, 0, 1, 1.
                if (halfMatrix <= h - 1)
                {
                    for (i = 0; i < halfMatrix; i++)
                    {
                        image.ReadRowData(i + 1, rowBytes, (halfMatrix + 1 + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                }
                else
                {
                    for (i = 0; i < h - 1; i++)
                    {
                        image.ReadRowData(i + 1, rowBytes, (halfMatrix + 1 + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                    for (i = 0; i < halfMatrix - (h - 1); i++)
                    {
                        Array.Copy(rowBytes, (halfMatrix + (h - 1)) * rowWidthInBytes, rowBytes, (halfMatrix + h + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                }
            }
            else
            {
                // There are rows above roiY, but fewer than halfMatrix, so row 0 is repeated to
                // make up the shortfall and the rest are read in order. Example 5x5 with roiY=1:
                // slot 0 gets row 0, then rows 0 to 3 go to slots 1 to 4, which puts row 1 in the
                // centre.
                if (halfMatrix > roiY)
                {
                    image.ReadRowData(0, rowBytes, 0, rowWidthInBytes);

                    for (i = 1; i < halfMatrix - roiY; i++)
                    {
                        Array.Copy(rowBytes, 0, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                    }
                    for (i = 0; i < matrixWidth - (halfMatrix - roiY); i++)
                    {
                        image.ReadRowData(i, rowBytes, rowWidthInBytes * ((halfMatrix - roiY) + i), rowWidthInBytes);
                    }
                }
                else
                {
                    // With at least halfMatrix rows above, rows roiY - halfMatrix through roiY +
                    // halfMatrix are read straight into slots 0 to matrixWidth - 1.
                    for (i = 0; i < matrixWidth; i++)
                    {
                        image.ReadRowData(roiY - halfMatrix + i, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                    }
                }
            }

            // Converts a row count into percent. Progress is raised only when the whole-number
            // percent changes; for example, 200 rows give 0.5 per row, so progress is raised every
            // second row.
            float poscent = 100f / (roiBottom - roiY);
            int percent = 0;

            for (int isrc = roiY; isrc < roiBottom; isrc++)
            {
                if ((int)((isrc - roiY) * poscent) != percent)
                {
                    percent = (int)((isrc - roiY) * poscent);
                    // A false result stops filtering at once. Rows already written stay filtered
                    // and the remaining rows keep their source values.
                    if (!RaiseProgress(percent, true))
                        return;
                }
                image.ReadRowData(isrc, dstRowData, 0, rowWidthInBytes);
                int jsrcx = jsrc;
                for (int j = roiX; j < roiRight; j++)
                {
                    sum = 0L;
                    // Byte index of the leftmost kernel tap within a row. Adding posSrc moves it
                    // into each window slot in turn.
                    int startRow = jsrcx - halfMatrix;
                    posSrc = 0;
                    // x walks kernel rows (window slots) and y walks kernel columns, so
                    // _kernelMatrix is indexed as [row, column].
                    for (int x = 0; x < matrixWidth; x++)
                    {
                        pos = posSrc + startRow;
                        for (int y = 0; y < matrixWidth; y++)
                        {
                            int shiftY = pos;
                            // Clamps the tap inside the current window row. Example: column 0 with
                            // a 3x3 kernel asks for index -1 and reads index 0 instead.
                            if (shiftY < posSrc) shiftY = posSrc;
                            if (shiftY + 1 > posSrc + shift) shiftY = posSrc + shift;
                            sum += rowBytes[shiftY] * _kernelMatrix[x, y];
                            ++pos;
                        }
                        posSrc += rowWidthInBytes;
                    }

                    // Convert divides by the divisor, adds the offset and clamps the result to
                    // 0..255.
                    dstRowData[jsrcx] = Convert(sum);
                    ++jsrcx;
                }
                image.WriteRowData(isrc, dstRowData, 0, rowWidthInBytes);

                // Advances the window after the write. CopyRows shifts the slots up and fetches
                // the row halfMatrix below the next output row; near the end, the bottom slot
                // keeps repeating the last row.
                CopyRows(rowBytes, image, isrc, halfMatrix, h);
            }
        }

        /// <summary>
        /// Process Gray16 image in place.
        /// </summary>
        /// <param name="image">Image to process.</param>
        /// <param name="roi">The region of interest.</param>
        /// <param name="rectSrc">The source rectangle.</param>
        private void ProcessGray16ImageInPlace(PixelManipulator image, Rectangle roi, Rectangle rectSrc)
        {
            // Uses the same shifting window as the 8-bit gray routine, with two little-endian
            // bytes per pixel. Each sample is brought to 8 bits, weighted, passed through Convert
            // with the 8-bit divisor and offset, and expanded back to 16 bits. Results therefore
            // carry 8-bit precision.
            int matrixWidth = _kernelMatrix.GetLength(0);

            int roiX = Math.Max(0, rectSrc.X - roi.X);
            int roiRight = rectSrc.Width + roiX;
            int roiY = Math.Max(0, rectSrc.Y - roi.Y);
            int roiBottom = rectSrc.Height + roiY;
            int halfMatrix = matrixWidth / 2;
            // Half the kernel width in bytes, because each pixel takes two bytes; e.g. 4 for a 5x5
            // kernel.
            int halfMatrix2 = halfMatrix * 2;
            int bytePerPixel = 2;
            int rowWidthInBytes = image.RowWidthInBytes;
            // Byte offset of the last pixel in a row, used as the upper bound for clamped taps.
            int shift = rowWidthInBytes - bytePerPixel;
            long sum = 0;
            byte[] rowBytes = new byte[rowWidthInBytes * matrixWidth];
            int pos;
            int posSrc = 0;

            byte[] dstRowData = new byte[rowWidthInBytes];
            // Byte index of the first written pixel in each row.
            int jsrc = roiX * bytePerPixel;
            int h = roi.Height;
            int i;

            // The window fill is identical to the 8-bit gray case because it works on whole rows;
            // only the per-pixel byte count differs later.
            if (roiY == 0)
            {
                image.ReadRowData(0, rowBytes, 0, rowWidthInBytes);
                for (i = 1; i < halfMatrix + 1; i++)
                {
                    Array.Copy(rowBytes, 0, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                }
                if (halfMatrix <= h - 1)
                {
                    for (i = 0; i < halfMatrix; i++)
                    {
                        image.ReadRowData(i + 1, rowBytes, (halfMatrix + 1 + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                }
                else
                {
                    for (i = 0; i < h - 1; i++)
                    {
                        image.ReadRowData(i + 1, rowBytes, (halfMatrix + 1 + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                    for (i = 0; i < halfMatrix - (h - 1); i++)
                    {
                        Array.Copy(rowBytes, (halfMatrix + (h - 1)) * rowWidthInBytes, rowBytes, (halfMatrix + h + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                }
            }
            else
            {
                if (halfMatrix > roiY)
                {
                    image.ReadRowData(0, rowBytes, 0, rowWidthInBytes);

                    for (i = 1; i < halfMatrix - roiY; i++)
                    {
                        Array.Copy(rowBytes, 0, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                    }
                    for (i = 0; i < matrixWidth - (halfMatrix - roiY); i++)
                    {
                        image.ReadRowData(i, rowBytes, rowWidthInBytes * ((halfMatrix - roiY) + i), rowWidthInBytes);
                    }
                }
                else
                {
                    for (i = 0; i < matrixWidth; i++)
                    {
                        image.ReadRowData(roiY - halfMatrix + i, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                    }
                }
            }

            // Progress and early stopping behave as in the 8-bit gray routine.
            float poscent = 100f / (roiBottom - roiY);
            int percent = 0;

            for (int isrc = roiY; isrc < roiBottom; isrc++)
            {
                if ((int)((isrc - roiY) * poscent) != percent)
                {
                    percent = (int)((isrc - roiY) * poscent);
                    if (!RaiseProgress(percent, true))
                        return;
                }
                image.ReadRowData(isrc, dstRowData, 0, rowWidthInBytes);
                int jsrcx = jsrc;
                for (int j = roiX; j < roiRight; j++)
                {
                    sum = 0L;
                    // Leftmost tap for this pixel, stepping two bytes per kernel column.
                    int startRow = jsrcx - halfMatrix2;
                    posSrc = 0;
                    for (int x = 0; x < matrixWidth; x++)
                    {
                        pos = posSrc + startRow;
                        for (int y = 0; y < matrixWidth; y++)
                        {
                            int shiftY = pos;
                            if (shiftY < posSrc) shiftY = posSrc;
                            // Taps past either end of the row move to the first or last pixel, so
                            // edge pixels are repeated.
                            if (shiftY + bytePerPixel > posSrc + shift) shiftY = posSrc + shift;

                            //get source pixel value
                            int value = rowBytes[shiftY] | (rowBytes[shiftY + 1] << 8);

                            //convert source pixel value to 8-bit value
                            value = ColorBase.LinearConvert16BitTo8Bit(value);

                            //calculate destination pixel value
                            sum += value * _kernelMatrix[x, y];
                            pos += bytePerPixel;
                        }
                        posSrc += rowWidthInBytes;
                    }

                    //get destination pixel
                    sum = ColorBase.LinearConvert8BitTo16Bit(Convert(sum));

                    // Stores the 16-bit result low byte first, matching how samples are read.
                    dstRowData[jsrcx] = (byte)sum;
                    dstRowData[jsrcx + 1] = (byte)(sum >> 8);
                    jsrcx += bytePerPixel;
                }
                image.WriteRowData(isrc, dstRowData, 0, rowWidthInBytes);

                // Shifts the window exactly as in the 8-bit gray routine.
                CopyRows(rowBytes, image, isrc, halfMatrix, h);
            }
        }

        /// <summary>
        /// Process Color24 image in place.
        /// </summary>
        /// <param name="image">Image to process.</param>
        /// <param name="roi">The region of interest.</param>
        /// <param name="rectSrc">The source rectangle.</param>
        /// <param name="ignoreAlphaChannel">Indicates whether alpha channel must be ignored.</param>
        private void ProcessColor24ImageInPlaceLong(PixelManipulator image, Rectangle roi, Rectangle rectSrc, int bytePerPixel, bool ignoreAlphaChannel)
        {
            // The flag stays true only for a four-byte format whose ColorChannel includes A. In
            // that case the fourth byte is filtered like a color channel.
            if (ignoreAlphaChannel)
                ignoreAlphaChannel = (this._colorChannels & RgbColorChannel.A) != RgbColorChannel.None;

            // Unlike in the gray routines, the window here is circular and rows are never shifted.
            // index_value marks the byte start of the slot holding the top window row. Each kernel
            // row moves on to the next slot and wraps to slot 0 after the last one.
            int matrixWidth = _kernelMatrix.GetLength(0);

            int roiX = Math.Max(0, rectSrc.X - roi.X);
            int roiRight = rectSrc.Width + roiX;
            int roiY = Math.Max(0, rectSrc.Y - roi.Y);
            int roiBottom = rectSrc.Height + roiY;
            int halfMatrix = matrixWidth / 2;
            // Half the kernel width in bytes for this pixel size; e.g. 2 x 4 = 8 for a 5x5 kernel
            // on four-byte pixels.
            int halfMatrix2 = halfMatrix * bytePerPixel;
            int rowWidthInBytes = image.RowWidthInBytes;
            // Byte offset of the last pixel in a row; taps are clamped between the row start and
            // this offset.
            int shift = rowWidthInBytes - bytePerPixel;
            long r = 0L;
            long g = 0L;
            long b = 0L;
            long alpha = 0L;
            int pos, posSrc, startRow;
            byte[] rowBytes = new byte[rowWidthInBytes * matrixWidth];
            int i, x, y;

            byte[] dstRowData = new byte[rowWidthInBytes];


            int xIndex = roiX * bytePerPixel;
            int h = roi.Height;

            // Slot number of the window's top row. It starts at 0 because the initial fill places
            // the top row in slot 0.
            int init_value = 0;
            int index_value = init_value * rowWidthInBytes;
            // Running limit on the flattened tap index y. Each kernel row handles y values below
            // this limit, and the limit grows by matrixWidth per row.
            int mBytePerPixel = matrixWidth;
            // Byte start of the last slot. When a kernel row has used this slot, the next kernel
            // row wraps to slot 0.
            int rowShift = (matrixWidth - 1) * rowWidthInBytes;

            int mPos = 0;

            // Number of kernel taps. The flattened tap index y equals row * matrixWidth + column
            // and runs from 0 to this value minus one.
            int pixelKernelIncrement = matrixWidth * matrixWidth;
            // Lookup table of weight times byte value for every byte 0..255 and every tap, so the
            // inner loop adds table entries instead of multiplying. Example 3x3: entry 10 * 9 + 4
            // holds the centre weight times 10.
            long[] kernel = new long[256 * pixelKernelIncrement];
            int j, ki, xM;
            for (j = 0; j < 256; j++)
            {
                for (ki = 0; ki < matrixWidth; ki++)
                {
                    for (xM = 0; xM < matrixWidth; xM++)
                    {
                        kernel[j * pixelKernelIncrement + (ki * matrixWidth + xM)] = _kernelMatrix[ki, xM] * j;
                    }
                }
            }

            // Initial window fill with the same slot layout as the gray routines: slot 0 holds the
            // top row.
            if (roiY == 0)
            {
                image.ReadRowData(0, rowBytes, 0, rowWidthInBytes);
                for (i = 1; i < halfMatrix + 1; i++)
                {
                    Array.Copy(rowBytes, 0, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                }
                if (halfMatrix <= h - 1)
                {
                    for (i = 0; i < halfMatrix; i++)
                    {
                        image.ReadRowData(i + 1, rowBytes, (halfMatrix + 1 + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                }
                else
                {
                    for (i = 0; i < h - 1; i++)
                    {
                        image.ReadRowData(i + 1, rowBytes, (halfMatrix + 1 + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                    for (i = 0; i < halfMatrix - (h - 1); i++)
                    {
                        Array.Copy(rowBytes, (halfMatrix + (h - 1)) * rowWidthInBytes, rowBytes, (halfMatrix + h + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                }
            }
            else
            {
                if (halfMatrix > roiY)
                {
                    image.ReadRowData(0, rowBytes, 0, rowWidthInBytes);

                    for (i = 1; i < halfMatrix - roiY; i++)
                    {
                        Array.Copy(rowBytes, 0, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                    }
                    for (i = 0; i < matrixWidth - (halfMatrix - roiY); i++)
                    {
                        image.ReadRowData(i, rowBytes, rowWidthInBytes * ((halfMatrix - roiY) + i), rowWidthInBytes);
                    }
                }
                else
                {
                    for (i = 0; i < matrixWidth; i++)
                    {
                        image.ReadRowData(roiY - halfMatrix + i, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                    }
                }
            }

            // Progress and early stopping behave as in the gray routines.
            float poscent = 100f / (roiBottom - roiY);
            int percent = 0;

            for (int isrc = roiY; isrc < roiBottom; isrc++)
            {
                if ((int)((isrc - roiY) * poscent) != percent)
                {
                    percent = (int)((isrc - roiY) * poscent);
                    if (!RaiseProgress(percent, true))
                        return;
                }
                // The output row starts as the source row, so unselected channels and pixels
                // outside the region keep their bytes.
                image.ReadRowData(isrc, dstRowData, 0, rowWidthInBytes);
                posSrc = xIndex;
                // Fast path when ColorChannel is exactly RGB: all three channels are filtered and
                // any fourth byte is left as it is.
                if (_colorChannels == RgbColorChannel.RGB)
                {
                    for (x = roiX; x < roiRight; x++)
                    {
                        r = 0L; g = 0L; b = 0L;
                        // startRow is relative to a row start; adding mPos places it inside the
                        // current window slot.
                        startRow = posSrc - halfMatrix2;
                        mPos = index_value;
                        mBytePerPixel = matrixWidth;
                        y = 0;
                        // The outer loop runs once per kernel row and the inner loop once per
                        // kernel column, and both share the flattened tap index y.
                        while (y < pixelKernelIncrement)
                        {
                            pos = mPos + startRow;

                            // Each tap reads B, G and R at pixel offsets 0, 1 and 2. It takes
                            // weight[y] times the value from the table at byte value *
                            // pixelKernelIncrement + y.
                            while (y < mBytePerPixel)
                            {
                                // When a tap falls past a row end, it is moved to the first or
                                // last pixel of the slot.
                                if (pos < mPos)
                                {
                                    xM = mPos;
                                }
                                else if (pos + bytePerPixel > mPos + shift)
                                {
                                    xM = mPos + shift;
                                }
                                else
                                {
                                    xM = pos;
                                }


                                //calculate destination pixel value
                                b += kernel[rowBytes[xM] * pixelKernelIncrement + y];
                                g += kernel[rowBytes[xM + 1] * pixelKernelIncrement + y];
                                r += kernel[rowBytes[xM + 2] * pixelKernelIncrement + y];
                                ++y;
                                pos += bytePerPixel;
                            }
                            // Steps to the next window slot in circular order, where slot 0
                            // follows the slot at rowShift. This visits kernel rows top to bottom
                            // whichever slot the top row occupies.
                            if (mPos >= rowShift)
                            {
                                // roll to first row
                                mPos = 0;
                            }
                            else
                            {
                                mPos += rowWidthInBytes;
                            }
                            mBytePerPixel += matrixWidth;
                        }

                        //get destination pixel
                        b /= _divisor;
                        g /= _divisor;
                        r /= _divisor;

                        // The integer division truncates toward zero before the offset is added.
                        // Example: a sum of 905 with divisor 9 and offset 0 gives 100.
                        if (_offset != 0)
                        {
                            b += _offset;
                            g += _offset;
                            r += _offset;
                        }

                        // Clamps to the byte range: negative results become 0 and results of 255
                        // or more become 255.
                        if (b <= 0)
                            dstRowData[posSrc] = 0;
                        else if (b >= 255)
                            dstRowData[posSrc] = 255;
                        else
                            dstRowData[posSrc] = (byte)b;

                        if (g <= 0)
                            dstRowData[posSrc + 1] = 0;
                        else if (g >= 255)
                            dstRowData[posSrc + 1] = 255;
                        else
                            dstRowData[posSrc + 1] = (byte)g;

                        if (r <= 0)
                            dstRowData[posSrc + 2] = 0;
                        else if (r >= 255)
                            dstRowData[posSrc + 2] = 255;
                        else
                            dstRowData[posSrc + 2] = (byte)r;

                        posSrc += bytePerPixel;
                    }
                }
                else
                {
                    // General path: every channel is summed, but only the channels selected in
                    // ColorChannel are divided, offset, clamped and stored. The others keep the
                    // source bytes already copied into dstRowData.
                    for (x = roiX; x < roiRight; x++)
                    {
                        r = 0L; g = 0L; b = 0L; alpha = 0L;
                        startRow = posSrc - halfMatrix2;
                        mPos = index_value;
                        mBytePerPixel = matrixWidth;
                        y = 0;
                        while (y < pixelKernelIncrement)
                        {
                            pos = mPos + startRow;

                            while (y < mBytePerPixel)
                            {
                                if (pos < mPos)
                                {
                                    xM = mPos;
                                }
                                else if (pos + bytePerPixel > mPos + shift)
                                {
                                    xM = mPos + shift;
                                }
                                else
                                {
                                    xM = pos;
                                }

                                //calculate destination pixel value
                                b += kernel[rowBytes[xM] * pixelKernelIncrement + y];
                                g += kernel[rowBytes[xM + 1] * pixelKernelIncrement + y];
                                r += kernel[rowBytes[xM + 2] * pixelKernelIncrement + y];
                                // The fourth byte is summed only when alpha is going to be
                                // written.
                                if (ignoreAlphaChannel)
                                    alpha += kernel[rowBytes[xM + 3] * pixelKernelIncrement + y];
                                ++y;
                                pos += bytePerPixel;
                            }
                            if (mPos >= rowShift)
                            {
                                // roll to first row
                                mPos = 0;
                            }
                            else
                            {
                                mPos += rowWidthInBytes;
                            }
                            mBytePerPixel += matrixWidth;
                        }

                        //get destination pixel
                        if ((this._colorChannels & RgbColorChannel.B) != RgbColorChannel.None)
                        {
                            b /= _divisor;

                            if (_offset != 0)
                                b += _offset;

                            if (b <= 0)
                                dstRowData[posSrc] = 0;
                            else if (b >= 255)
                                dstRowData[posSrc] = 255;
                            else
                                dstRowData[posSrc] = (byte)b;
                        }

                        if ((this._colorChannels & RgbColorChannel.G) != RgbColorChannel.None)
                        {
                            g /= _divisor;

                            if (_offset != 0)
                                g += _offset;

                            if (g <= 0)
                                dstRowData[posSrc + 1] = 0;
                            else if (g >= 255)
                                dstRowData[posSrc + 1] = 255;
                            else
                                dstRowData[posSrc + 1] = (byte)g;
                        }

                        if ((this._colorChannels & RgbColorChannel.R) != RgbColorChannel.None)
                        {
                            r /= _divisor;

                            if (_offset != 0)
                                r += _offset;

                            if (r <= 0)
                                dstRowData[posSrc + 2] = 0;
                            else if (r >= 255)
                                dstRowData[posSrc + 2] = 255;
                            else
                                dstRowData[posSrc + 2] = (byte)r;
                        }

                        // Alpha goes through the same divisor, offset and clamp as the color
                        // channels.
                        if (ignoreAlphaChannel)
                        {
                            alpha /= _divisor;

                            if (_offset != 0)
                                alpha += _offset;

                            if (alpha <= 0)
                                dstRowData[posSrc + 3] = 0;
                            else if (alpha >= 255)
                                dstRowData[posSrc + 3] = 255;
                            else
                                dstRowData[posSrc + 3] = (byte)alpha;
                        }

                        posSrc += bytePerPixel;
                    }
                }

                image.WriteRowData(isrc, dstRowData, 0, rowWidthInBytes);

                // Replaces the top slot with the row halfMatrix below the next output row. Near
                // the bottom, it copies the newest slot instead, so the last row repeats.
                CopyRows(rowBytes, image, isrc, init_value, halfMatrix, h, rowWidthInBytes);

                // The slot just refilled is now the bottom row, so the top moves to the next slot
                // and wraps to 0 after matrixWidth - 1. Example 3x3: the top slot cycles 0, 1, 2,
                // 0.
                init_value++;
                index_value += rowWidthInBytes;
                if (init_value > matrixWidth - 1)
                {
                    init_value = 0;
                    index_value = 0;
                }
            }
        }

        /// <summary>
        /// Process Color24 image in place.
        /// </summary>
        /// <param name="image">Image to process.</param>
        /// <param name="roi">The region of interest.</param>
        /// <param name="rectSrc">The source rectangle.</param>
        private void ProcessColor24ImageInPlaceInt(PixelManipulator image, Rectangle roi, Rectangle rectSrc, int bytePerPixel, bool ignoreAlphaChannel)
        {
            // Same algorithm as the long routine, but with int sums and a pre-scaled window.
            // ProcessImageInPlace chooses it when the weights times 255 sum to a value inside the
            // int range.
            if (ignoreAlphaChannel)
                ignoreAlphaChannel = (this._colorChannels & RgbColorChannel.A) != RgbColorChannel.None;

            int matrixWidth = _kernelMatrix.GetLength(0);

            int roiX = Math.Max(0, rectSrc.X - roi.X);
            int roiRight = rectSrc.Width + roiX;
            int roiY = Math.Max(0, rectSrc.Y - roi.Y);
            int roiBottom = rectSrc.Height + roiY;
            int halfMatrix = matrixWidth / 2;
            int halfMatrix2 = halfMatrix * bytePerPixel;
            int rowWidthInBytes = image.RowWidthInBytes;
            int shift = rowWidthInBytes - bytePerPixel;

            int r = 0;
            int g = 0;
            int b = 0;
            int alpha = 0;
            int pos, posSrc, startRow;
            // Window of pixel bytes already multiplied by the tap count, so a byte can index the
            // lookup table without a multiply. Example 3x3: byte 10 is stored as 90.
            // rowBytesUnsafe is the raw row buffer used while reading.
            int[] rowBytes = new int[rowWidthInBytes * matrixWidth];
            byte[] rowBytesUnsafe = new byte[rowWidthInBytes * matrixWidth];
            int i, x, y;
            byte[] dstRowData = new byte[rowWidthInBytes];


            int xIndex = roiX * bytePerPixel;
            int h = roi.Height;

            int init_value = 0;
            int index_value = init_value * rowWidthInBytes;
            int mBytePerPixel = matrixWidth;
            int rowShift = (matrixWidth - 1) * rowWidthInBytes;

            int mPos = 0;

            int pixelKernelIncrement = matrixWidth * matrixWidth;
            // Same table layout as in the long routine, with entries narrowed to int.
            int[] kernel = new int[256 * pixelKernelIncrement];
            int j, ki, xM, yM;
            for (j = 0; j < 256; j++)
            {
                for (ki = 0; ki < matrixWidth; ki++)
                {
                    for (xM = 0; xM < matrixWidth; xM++)
                    {
                        kernel[j * pixelKernelIncrement + (ki * matrixWidth + xM)] = (int)(_kernelMatrix[ki, xM] * j);
                    }
                }
            }


            if (roiY == 0)
            {
                // Same initial fill as the other routines, except that every row read goes through
                // ReadScaledRowData. Copies between slots move values that are already scaled.
                ReadScaledRowData(image, rowBytesUnsafe, pixelKernelIncrement, 0, rowBytes, 0, rowWidthInBytes);

                for (i = 1; i < halfMatrix + 1; i++)
                {
                    Array.Copy(rowBytes, 0, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                }
                if (halfMatrix <= h - 1)
                {
                    for (i = 0; i < halfMatrix; i++)
                    {
                        ReadScaledRowData(image,
                            rowBytesUnsafe,
                            pixelKernelIncrement,
                            i + 1,
                            rowBytes,
                            (halfMatrix + 1 + i) * rowWidthInBytes,
                            rowWidthInBytes);
                    }
                }
                else
                {
                    for (i = 0; i < h - 1; i++)
                    {
                        ReadScaledRowData(image,
                            rowBytesUnsafe,
                            pixelKernelIncrement,
                            i + 1,
                            rowBytes,
                            (halfMatrix + 1 + i) * rowWidthInBytes,
                            rowWidthInBytes);
                    }
                    for (i = 0; i < halfMatrix - (h - 1); i++)
                    {
                        Array.Copy(rowBytes,
                            (halfMatrix + h - 1) * rowWidthInBytes,
                            rowBytes,
                            (halfMatrix + h + i) * rowWidthInBytes,
                            rowWidthInBytes);
                    }
                }
            }
            else
            {
                if (halfMatrix > roiY)
                {
                    ReadScaledRowData(image, rowBytesUnsafe, pixelKernelIncrement, 0, rowBytes, 0, rowWidthInBytes);

                    for (i = 1; i < halfMatrix - roiY; i++)
                    {
                        Array.Copy(rowBytes, 0, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                    }
                    for (i = 0; i < matrixWidth - (halfMatrix - roiY); i++)
                    {
                        ReadScaledRowData(image,
                            rowBytesUnsafe,
                            pixelKernelIncrement,
                            i,
                            rowBytes,
                            rowWidthInBytes * (halfMatrix - roiY + i),
                            rowWidthInBytes);
                    }
                }
                else
                {
                    for (i = 0; i < matrixWidth; i++)
                    {
                        ReadScaledRowData(image,
                            rowBytesUnsafe,
                            pixelKernelIncrement,
                            roiY - halfMatrix + i,
                            rowBytes,
                            rowWidthInBytes * i,
                            rowWidthInBytes);
                    }
                }
            }

            float poscent = 100f / (roiBottom - roiY);
            int percent = 0;
            // Divisor and offset are narrowed to int once, outside the pixel loops.
            int divisor = (int)_divisor;
            int offset = (int)_offset;

            for (int isrc = roiY; isrc < roiBottom; isrc++)
            {
                if ((int)((isrc - roiY) * poscent) != percent)
                {
                    percent = (int)((isrc - roiY) * poscent);
                    if (!RaiseProgress(percent, true))
                        return;
                }
                // The output row starts as the source row, so unselected channels and pixels
                // outside the region keep their bytes.
                image.ReadRowDataUnsafe(isrc, dstRowData, 0, rowWidthInBytes);
                posSrc = xIndex;
                if (_colorChannels == RgbColorChannel.RGB)
                {
                    for (x = roiX; x < roiRight; x++)
                    {
                        r = 0; g = 0; b = 0;
                        startRow = posSrc - halfMatrix2;
                        mPos = index_value;
                        mBytePerPixel = matrixWidth;
                        y = 0;
                        while (y < pixelKernelIncrement)
                        {
                            pos = mPos + startRow;

                            // rowBytes values are pre-scaled, so the stored value plus y is the
                            // table index of weight[y] times the original byte.
                            while (y < mBytePerPixel)
                            {
                                if (pos < mPos)
                                {
                                    yM = mPos;
                                }
                                else if (pos + bytePerPixel > mPos + shift)
                                {
                                    yM = mPos + shift;
                                }
                                else
                                {
                                    yM = pos;
                                }


                                //calculate destination pixel value
                                b += kernel[rowBytes[yM] + y];
                                g += kernel[rowBytes[yM + 1] + y];
                                r += kernel[rowBytes[yM + 2] + y];
                                ++y;
                                pos += bytePerPixel;
                            }
                            // Advances through the circular slots as in the long routine.
                            if (mPos >= rowShift)
                            {
                                // roll to first row
                                mPos = 0;
                            }
                            else
                            {
                                mPos += rowWidthInBytes;
                            }
                            mBytePerPixel += matrixWidth;
                        }

                        //get destination pixel
                        b /= divisor;
                        g /= divisor;
                        r /= divisor;

                        // The offset is added after truncating division, and the result is then
                        // clamped to 0..255.
                        if (offset != 0)
                        {
                            b += offset;
                            g += offset;
                            r += offset;
                        }

                        if (b <= 0)
                            dstRowData[posSrc] = 0;
                        else if (b >= 255)
                            dstRowData[posSrc] = 255;
                        else
                            dstRowData[posSrc] = (byte)b;

                        if (g <= 0)
                            dstRowData[posSrc + 1] = 0;
                        else if (g >= 255)
                            dstRowData[posSrc + 1] = 255;
                        else
                            dstRowData[posSrc + 1] = (byte)g;

                        if (r <= 0)
                            dstRowData[posSrc + 2] = 0;
                        else if (r >= 255)
                            dstRowData[posSrc + 2] = 255;
                        else
                            dstRowData[posSrc + 2] = (byte)r;

                        posSrc += bytePerPixel;
                    }
                }
                else
                {
                    // Per-channel path with the same selection rules as the long routine, using
                    // int arithmetic.
                    for (x = roiX; x < roiRight; x++)
                    {
                        r = 0; g = 0; b = 0; alpha = 0;
                        startRow = posSrc - halfMatrix2;
                        mPos = index_value;
                        mBytePerPixel = matrixWidth;
                        y = 0;
                        while (y < pixelKernelIncrement)
                        {
                            pos = mPos + startRow;

                            while (y < mBytePerPixel)
                            {
                                if (pos < mPos)
                                {
                                    yM = mPos;
                                }
                                else if (pos + bytePerPixel > mPos + shift)
                                {
                                    yM = mPos + shift;
                                }
                                else
                                {
                                    yM = pos;
                                }


                                //calculate destination pixel value
                                b += kernel[rowBytes[yM] + y];
                                g += kernel[rowBytes[yM + 1] + y];
                                r += kernel[rowBytes[yM + 2] + y];
                                if (ignoreAlphaChannel)
                                    alpha += kernel[rowBytes[yM + 3] + y];
                                ++y;
                                pos += bytePerPixel;
                            }
                            if (mPos >= rowShift)
                            {
                                // roll to first row
                                mPos = 0;
                            }
                            else
                            {
                                mPos += rowWidthInBytes;
                            }
                            mBytePerPixel += matrixWidth;
                        }

                        //get destination pixel
                        if ((this._colorChannels & RgbColorChannel.B) != RgbColorChannel.None)
                        {
                            b /= divisor;

                            if (offset != 0)
                                b += offset;

                            if (b <= 0)
                                dstRowData[posSrc] = 0;
                            else if (b >= 255)
                                dstRowData[posSrc] = 255;
                            else
                                dstRowData[posSrc] = (byte)b;
                        }

                        if ((this._colorChannels & RgbColorChannel.G) != RgbColorChannel.None)
                        {
                            g /= divisor;

                            if (offset != 0)
                                g += offset;

                            if (g <= 0)
                                dstRowData[posSrc + 1] = 0;
                            else if (g >= 255)
                                dstRowData[posSrc + 1] = 255;
                            else
                                dstRowData[posSrc + 1] = (byte)g;
                        }

                        if ((this._colorChannels & RgbColorChannel.R) != RgbColorChannel.None)
                        {
                            r /= divisor;

                            if (offset != 0)
                                r += offset;

                            if (r <= 0)
                                dstRowData[posSrc + 2] = 0;
                            else if (r >= 255)
                                dstRowData[posSrc + 2] = 255;
                            else
                                dstRowData[posSrc + 2] = (byte)r;
                        }

                        if (ignoreAlphaChannel)
                        {
                            alpha /= divisor;

                            if (offset != 0)
                                alpha += offset;

                            if (alpha <= 0)
                                dstRowData[posSrc + 3] = 0;
                            else if (alpha >= 255)
                                dstRowData[posSrc + 3] = 255;
                            else
                                dstRowData[posSrc + 3] = (byte)alpha;
                        }

                        posSrc += bytePerPixel;
                    }
                }

                image.WriteRowDataUnsafe(isrc, dstRowData, 0, rowWidthInBytes);

                // Refills the top slot with a scaled row, or near the bottom repeats the newest
                // slot.
                CopyScaledRows(image, rowBytesUnsafe, pixelKernelIncrement, rowBytes, isrc, init_value, halfMatrix, h, rowWidthInBytes);

                // Moves the top of the circular window to the next slot, wrapping to 0.
                init_value++;
                index_value += rowWidthInBytes;
                if (init_value > matrixWidth - 1)
                {
                    init_value = 0;
                    index_value = 0;
                }
            }
        }

        /// <summary>
        /// Reads an image row and stores each byte of row multiplied by the specified factor.
        /// </summary>
        /// <param name="image">Source image.</param>
        /// <param name="buffer">Buffer for row bytes.</param>
        /// <param name="factor">The factor.</param>
        /// <param name="rowNumber">Row number.</param>
        /// <param name="data">Array which receives the multiplied values.</param>
        /// <param name="offset">Offset in array.</param>
        /// <param name="rowWidthInBytes">The width of row.</param>
        private void ReadScaledRowData(PixelManipulator image, byte[] buffer, int factor, int rowNumber, int[] data, int offset, int rowWidthInBytes)
        {
            // Reads the raw row into buffer, then stores each byte times factor starting at
            // data[offset]. Example with factor 9: bytes 0 and 255 become 0 and 2295.
            image.ReadRowData(rowNumber, buffer, 0, rowWidthInBytes);
            for (int i = 0; i < rowWidthInBytes; i++)
            {
                data[i + offset] = buffer[i] * factor;
            }
        }

        /// <summary>
        /// Copies next row (multiplied by the specified factor) to the place of the oldest row in array.
        /// </summary>
        /// <param name="source">Source image.</param>
        /// <param name="buffer">Buffer for row bytes.</param>
        /// <param name="factor">The factor.</param>
        /// <param name="data">Array which contains rows.</param>
        /// <param name="isrc">Current row number.</param>
        /// <param name="init_value">Index of the oldest row in array.</param>
        /// <param name="halfMatrix">Half of matrix width.</param>
        /// <param name="height">Height of image region.</param>
        /// <param name="rowWidthInBytes">The width of row.</param>
        private void CopyScaledRows(PixelManipulator source, byte[] buffer, int factor, int[] data, int isrc, int init_value, int halfMatrix, int height, int rowWidthInBytes)
        {
            // Row isrc + 1 + halfMatrix is read only if its index is at most height - 1. Example:
            // with height 10 and halfMatrix 1, isrc 7 gives 8 < 9, so row 9 is read; at isrc 8 the
            // newest slot is copied instead.
            if (isrc + halfMatrix < height - 1)
            {
                ReadScaledRowData(source, buffer, factor, isrc + 1 + halfMatrix, data, init_value * rowWidthInBytes, rowWidthInBytes);
            }
            else
            {
                // The newest slot comes just before init_value in circular order. When init_value
                // is 0, that is the last slot, halfMatrix * 2.
                Array.Copy(data, (init_value == 0 ? halfMatrix * 2 : init_value - 1) * rowWidthInBytes, data, init_value * rowWidthInBytes, rowWidthInBytes);
            }
        }

        /// <summary>
        /// Process Color48 image in place.
        /// </summary>
        /// <param name="image">Image to process.</param>
        /// <param name="roi">The region of interest.</param>
        /// <param name="rectSrc">The source rectangle.</param>
        private void ProcessColor48ImageInPlace(PixelManipulator image, Rectangle roi, Rectangle rectSrc, int bytePerPixel)
        {
            // Filters 16-bit channels. With four words per pixel the fourth word is alpha, which
            // is processed only when ColorChannel includes A.
            bool ignoreAlphaChannel = (bytePerPixel == 4);
            if (ignoreAlphaChannel)
                ignoreAlphaChannel = (this._colorChannels & RgbColorChannel.A) != RgbColorChannel.None;

            int matrixWidth = _kernelMatrix.GetLength(0);

            int roiX = Math.Max(0, rectSrc.X - roi.X);
            int roiRight = rectSrc.Width + roiX;
            int roiY = Math.Max(0, rectSrc.Y - roi.Y);
            int roiBottom = rectSrc.Height + roiY;
            int halfMatrix = matrixWidth / 2;
            // Half the kernel width in bytes, since pixels take bytePerPixel words of two bytes
            // each; e.g. 2 x 4 x 2 = 16 for a 5x5 kernel on 64-bit pixels.
            int halfMatrix2 = halfMatrix * bytePerPixel * 2;
            int bytePerPixel2 = bytePerPixel << 1;
            int rowWidthInBytes = image.RowWidthInBytes;
            // Byte offset of the last pixel in a row, used as the upper clamp for taps.
            int shift = rowWidthInBytes - bytePerPixel2;
            long r = 0L;
            long g = 0L;
            long b = 0L;
            long alpha = 0L;
            int i, x, y,
                pos, posSrc, startRow;
            byte[] rowBytes = new byte[rowWidthInBytes * matrixWidth];
            int init_value = 0;
            // Byte start of the last slot of the circular window, used to wrap back to slot 0.
            int shift_int = (matrixWidth - 1) * rowWidthInBytes;
            int index_value = init_value * rowWidthInBytes;
            byte[] dstRowData = new byte[rowWidthInBytes];


            int xIndex = roiX * bytePerPixel2;
            int h = roi.Height;

            // Initial window fill with the same layout as the other routines.
            if (roiY == 0)
            {
                image.ReadRowData(0, rowBytes, 0, rowWidthInBytes);
                for (i = 1; i < halfMatrix + 1; i++)
                {
                    Array.Copy(rowBytes, 0, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                }
                if (halfMatrix <= h - 1)
                {
                    for (i = 0; i < halfMatrix; i++)
                    {
                        image.ReadRowData(i + 1, rowBytes, (halfMatrix + 1 + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                }
                else
                {
                    for (i = 0; i < h - 1; i++)
                    {
                        image.ReadRowData(i + 1, rowBytes, (halfMatrix + 1 + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                    for (i = 0; i < halfMatrix - (h - 1); i++)
                    {
                        Array.Copy(rowBytes, (halfMatrix + (h - 1)) * rowWidthInBytes, rowBytes, (halfMatrix + h + i) * rowWidthInBytes, rowWidthInBytes);
                    }
                }
            }
            else
            {
                if (halfMatrix > roiY)
                {
                    image.ReadRowData(0, rowBytes, 0, rowWidthInBytes);

                    for (i = 1; i < halfMatrix - roiY; i++)
                    {
                        Array.Copy(rowBytes, 0, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                    }
                    for (i = 0; i < matrixWidth - (halfMatrix - roiY); i++)
                    {
                        image.ReadRowData(i, rowBytes, rowWidthInBytes * ((halfMatrix - roiY) + i), rowWidthInBytes);
                    }
                }
                else
                {
                    for (i = 0; i < matrixWidth; i++)
                    {
                        image.ReadRowData(roiY - halfMatrix + i, rowBytes, rowWidthInBytes * i, rowWidthInBytes);
                    }
                }
            }

            float poscent = 100f / (roiBottom - roiY);
            int percent = 0;

            for (int isrc = roiY; isrc < roiBottom; isrc++)
            {
                if ((int)((isrc - roiY) * poscent) != percent)
                {
                    percent = (int)((isrc - roiY) * poscent);
                    if (!RaiseProgress(percent, true))
                        return;
                }
                image.ReadRowData(isrc, dstRowData, 0, rowWidthInBytes);
                posSrc = xIndex;
                int posSrcX;
                int rowPos;
                for (x = roiX; x < roiRight; x++)
                {
                    r = 0L; g = 0L; b = 0L; alpha = 0L;
                    startRow = posSrc - halfMatrix2;
                    // Starts at the slot that holds the top window row.
                    rowPos = index_value;
                    for (i = 0; i < matrixWidth; i++)
                    {
                        pos = rowPos + startRow;
                        for (y = 0; y < matrixWidth; y++)
                        {
                            posSrcX = pos;
                            // The two clamps are independent; if both apply, the second wins and
                            // the tap uses the last pixel.
                            if (pos < rowPos)
                            {
                                posSrcX = rowPos;
                            }
                            if (pos + bytePerPixel2 > rowPos + shift)
                            {
                                posSrcX = rowPos + shift;
                            }

                            //get source pixel value
                            long value = rowBytes[posSrcX] | (rowBytes[posSrcX + 1] << 8);
                            // Channels are little-endian words in the order B, G, R. Each is
                            // multiplied directly by the weight in long arithmetic, keeping full
                            // 16-bit precision.
                            long value2 = rowBytes[posSrcX + 2] | (rowBytes[posSrcX + 3] << 8);
                            long value3 = rowBytes[posSrcX + 4] | (rowBytes[posSrcX + 5] << 8);
                            long value4;
                            //calculate destination pixel value
                            b += value * _kernelMatrix[i, y];
                            g += value2 * _kernelMatrix[i, y];
                            r += value3 * _kernelMatrix[i, y];
                            if (ignoreAlphaChannel)
                            {
                                //convert source pixel value to 8-bit value
                                value4 = rowBytes[posSrcX + 6] | (rowBytes[posSrcX + 7] << 8);
                                // Only alpha is brought to 8 bits before weighting. It is restored
                                // later through Convert and LinearConvert8BitTo16Bit, so it keeps
                                // 8-bit precision.
                                value4 = ColorBase.LinearConvert16BitTo8Bit((int)value4);
                                alpha += value4 * _kernelMatrix[i, y];
                            }

                            pos += bytePerPixel2;
                        }
                        // Circular wrap: after the last slot, setting rowPos to -rowWidthInBytes
                        // makes the increment that follows land on slot 0.
                        if (rowPos >= shift_int)
                        {
                            // roll to first row
                            rowPos = -rowWidthInBytes;
                        }
                        rowPos += rowWidthInBytes;
                    }

                    //get destination pixel
                    int result;
                    if ((this._colorChannels & RgbColorChannel.B) != RgbColorChannel.None)
                    {
                        // Convert16 divides, adds the offset times 256 and clamps to 0..65535. The
                        // result is stored low byte first.
                        result = Convert16(b);
                        dstRowData[posSrc] = (byte)result;
                        dstRowData[posSrc + 1] = (byte)(result >> 8);
                    }

                    if ((this._colorChannels & RgbColorChannel.G) != RgbColorChannel.None)
                    {
                        result = Convert16(g);
                        dstRowData[posSrc + 2] = (byte)result;
                        dstRowData[posSrc + 3] = (byte)(result >> 8);
                    }

                    if ((this._colorChannels & RgbColorChannel.R) != RgbColorChannel.None)
                    {
                        result = Convert16(r);
                        dstRowData[posSrc + 4] = (byte)result;
                        dstRowData[posSrc + 5] = (byte)(result >> 8);
                    }

                    if (ignoreAlphaChannel)
                    {
                        // Alpha uses Convert with the plain offset and the 0..255 clamp before
                        // expanding to 16 bits.
                        result = ColorBase.LinearConvert8BitTo16Bit(Convert(alpha));
                        dstRowData[posSrc + 6] = (byte)result;
                        dstRowData[posSrc + 7] = (byte)(result >> 8);
                    }

                    posSrc += bytePerPixel2;
                }
                image.WriteRowData(isrc, dstRowData, 0, rowWidthInBytes);

                // Advances the circular window as in the 24-bit routines.
                CopyRows(rowBytes, image, isrc, init_value, halfMatrix, h, rowWidthInBytes);

                init_value++;
                index_value += rowWidthInBytes;
                if (init_value > matrixWidth - 1)
                {
                    init_value = 0;
                    index_value = 0;
                }
            }
        }

        /// <summary>
        /// Converts 23-bit value to 16-bit value.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>
        /// Converted value.
        /// </returns>
        private ushort Convert16(long value)
        {
            // The offset is shifted left by 8, so an offset of 1 moves a 16-bit result by 256.
            // Example: a sum of 900000 with divisor 9 and offset 1 gives 100000 + 256 = 100256,
            // which clamps to 65535.
            value = value / _divisor + (_offset << 8);
            if (value > 65535)
                return 65535;
            if (value < 0)
                return 0;
            return (ushort)value;
        }

        /// <summary>
        /// Converts 23-bit value to 8-bit value.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>
        /// Converted value.
        /// </returns>
        private byte Convert(long value)
        {
            // Truncating division, then the offset, then the clamp. Example: a sum of -30 with
            // divisor 9 and offset 128 gives -3 + 128 = 125.
            value = value / _divisor + _offset;
            if (value > 255)
                return 255;
            if (value < 0)
                return 0;
            return (byte)value;
        }

        /// <summary>
        /// Copies first rows to the end of array and write next image row to the end of array.
        /// </summary>
        /// <param name="data">Array which contains rows.</param>
        /// <param name="source">Source image.</param>
        /// <param name="rowNumber">Last row number.</param>
        /// <param name="halfMatrix">Half of matrix width.</param>
        /// <param name="height">Height of image region.</param>
        private void CopyRows(byte[] data, PixelManipulator source, int rowNumber, int halfMatrix, int height)
        {
            int rowWidthInBytes = source.RowWidthInBytes;

            // Moves window slots 1 to 2*halfMatrix up into slots 0 to 2*halfMatrix - 1, which
            // drops the top row. The bottom slot keeps its old contents.
            Array.Copy(data, rowWidthInBytes, data, 0, halfMatrix * 2 * rowWidthInBytes);

            // When the next needed row exists, it overwrites the bottom slot. Otherwise the bottom
            // slot keeps the last row, which then repeats past the bottom edge. Example with
            // height 10 and halfMatrix 2: at rowNumber 6 row 9 is read, and from rowNumber 7 on
            // row 9 repeats.
            if (rowNumber + halfMatrix < height - 1)
                source.ReadRowData(rowNumber + 1 + halfMatrix, data, halfMatrix * 2 * rowWidthInBytes, rowWidthInBytes);
        }


        /// <summary>
        /// Copies next row to the place of the oldest row in array (for processing a forward)
        /// </summary>
        /// <param name="data">Array which contains rows</param>
        /// <param name="source">Source image.</param>
        /// <param name="isrc">Current row number</param>
        /// <param name="init_value">Index of the oldest row in array.</param>
        /// <param name="halfMatrix">Half of matrix width.</param>
        /// <param name="height">Height of image region.</param>
        /// <param name="rowWidthInBytes">The width of row.</param>
        private void CopyRows(byte[] data, PixelManipulator source, int isrc, int init_value, int halfMatrix, int height, int rowWidthInBytes)
        {
            // Circular counterpart of the shifting CopyRows: only the top slot init_value is
            // overwritten, and no rows move.
            if (isrc + halfMatrix < height - 1)
            {
                source.ReadRowData(isrc + 1 + halfMatrix, data, init_value * rowWidthInBytes, rowWidthInBytes);
            }
            else
            {
                // Past the bottom, this copies the newest slot, the one before init_value in
                // circular order (the last slot when init_value is 0), so the last row repeats.
                Array.Copy(data, (init_value == 0 ? halfMatrix * 2 : init_value - 1) * rowWidthInBytes, data, init_value * rowWidthInBytes, rowWidthInBytes);
            }
        }

        /// <summary>
        /// Gets the matrix divisor.
        /// </summary>
        /// <returns>
        /// Divisor.
        /// </returns>
        private long GetMatrixDivisor()
        {
            // Plain sum of all weights. Example: a 3x3 kernel of ones gives 9, which averages the
            // neighbourhood.
            long divisor = 0;

            for (int i = 0; i < _kernelMatrix.GetLength(0); i++)
            {
                for (int j = 0; j < _kernelMatrix.GetLength(1); j++)
                {
                    divisor += _kernelMatrix[i, j];
                }
            }

            // A kernel whose weights sum to zero or less, such as one with sum 0, gets divisor 1,
            // so its weighted sums are used unscaled.
            if (divisor <= 0)
                return 1;

            return divisor;
        }
        #endregion
    }
}
