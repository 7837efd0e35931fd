using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.Utils;

using App;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Finds and defines the coordinates of the halftone regions that are on the image.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class HalftoneRecognitionCommand : ProcessingCommandBase
    {
        #region Fields

        private int maxSegmentSize = 10;
        private int cellSize = 20;
        private int minHalftoneHeight = 25;
        private int minHalftoneWidth = 25;

        private List<Point[]> halftoneRegions = new List<Point[]>();

        private int stage;

        /// <summary>
        /// Pixel formats supported by the command.
        /// </summary>
        private static ReadOnlyCollection<PixelFormat> supportedPixelFormats;

        /// <summary>
        /// Minimum probability of halftone cell.
        /// </summary>
        private const double CellThresholdUpLevel = 0.5;
        /// <summary>
        /// Minimum probability of cell that adjoins a halftone cell.
        /// </summary>
        private const double CellThresholdUpLevelHalf = 0.1;

        #endregion



        #region Constructors

        static HalftoneRecognitionCommand()
        {
            List<PixelFormat> pixelFormats = new List<PixelFormat>();
            pixelFormats.Add(PixelFormat.BlackWhite);
            supportedPixelFormats = pixelFormats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HalftoneRecognitionCommand"/> class.
        /// </summary>
        public HalftoneRecognitionCommand()
        {
            // check class license
            LicenseManager.Validate(this.GetType());
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="HalftoneRecognitionCommand"/> class.
        /// </summary>
        /// <param name="maxSegmentSize">Maximum halftone segment size in pixels.</param>
        /// <param name="cellSize">Size in pixels of cells the image is divided into.</param>
        /// <param name="minHalftoneSize">Minimal size in pixels of a halftone region.</param>
        public HalftoneRecognitionCommand(int maxSegmentSize, int cellSize, Size minHalftoneSize)
            : this()
        {
            this.MaxSegmentSize = maxSegmentSize;
            this.CellSize = cellSize;
            this.MinHalftoneWidth = minHalftoneSize.Width;
            this.MinHalftoneHeight = minHalftoneSize.Height;
        }

        #endregion



        #region Properties

        public override string Name
        {
            get
            {
                return StringTable.ReadText772Len40();
            }
        }

        public override bool CanModifyImage
        {
            get
            {
                return false;
            }
        }

        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets the maximal length, in pixels, of a halftone segment.
        /// </summary>
        [Description("Maximal length, in pixels, of a halftone segment.\r\nValid values are from 2 to 50.")]
        [DefaultValue(10)]
        public int MaxSegmentSize
        {
            get
            {
                return maxSegmentSize;
            }
            set
            {
                // Values are clamped to 2..50 instead of rejected.
                maxSegmentSize = Math.Max(2, Math.Min(50, value));
            }
        }

        /// <summary>
        /// Gets or sets the size, in pixels, of cells the image is divided into.
        /// </summary>
        [DefaultValue(20)]
        [Description("Size, in pixels, of cells the image is divided into.\r\nValid values are from 10 to 500.")]
        public int CellSize
        {
            get
            {
                return cellSize;
            }
            set
            {
                // Values are clamped to 10..500, so a cell is never smaller than 10 pixels.
                cellSize = Math.Max(10, Math.Min(500, value));
            }
        }

        /// <summary>
        /// Gets or sets the minimal height, in pixels, of a halftone region.
        /// </summary>
        [DefaultValue(25)]
        [Description("Minimal height, in pixels, of a halftone region.\r\nMinimal value is 10.")]
        public int MinHalftoneHeight
        {
            get
            {
                return minHalftoneHeight;
            }
            set
            {
                minHalftoneHeight = Math.Max(10, value);
            }
        }

        /// <summary>
        /// Gets or sets the minimal width, in pixels, of a halftone region.
        /// </summary>
        [Description("Minimal width, in pixels, of a halftone region.\r\nMinimal value is 10.")]
        [DefaultValue(25)]
        public int MinHalftoneWidth
        {
            get
            {
                return minHalftoneWidth;
            }
            set
            {
                minHalftoneWidth = Math.Max(10, value);
            }
        }

        /// <summary>
        /// Gets the regions of halftone, that are detected on the processed image.
        /// </summary>
        /// <value>An array of arrays of points that describe halftone regions of the processed image.</value>
        [Browsable(false)]
        public ReadOnlyCollection<Point[]> HalftoneRegions
        {
            get
            {
                return halftoneRegions.AsReadOnly();
            }
        }

        #endregion



        #region Methods

        internal int GetStage()
        {
            return stage;
        }

        internal void SetStage(int value)
        {
            stage = value;
        }

        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            else
                return PixelFormat.Undefined;
        }

        public override object Clone()
        {
            // The copy goes through the constructor, so the property clamps apply to it as well;
            // found regions are not copied.
            HalftoneRecognitionCommand command = new HalftoneRecognitionCommand(this.MaxSegmentSize, this.CellSize,
                new Size(this.MinHalftoneWidth, this.MinHalftoneHeight));
            command.IsNested = IsNested;
            // The clone shares the same Results object, not a copy.
            command.Results = Results;
            return command;
        }

        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Regions from an earlier run are dropped first, so HalftoneRegions reflects only the
            // latest image, even when processing stops early.
            halftoneRegions.Clear();

            int width = image.Width;
            int height = image.Height;

            // check size of image
            if (width < minHalftoneWidth || height < minHalftoneHeight)
                return false;

            // create the progress controller
            IProgressController progressController = new SimpleProgressController(progressController_Progress);
            // start progressing
            progressController.Start(5);
            // next stage of progress
            if (!progressController.NextStage(this, true))
                return false;

            // array for image pixels presentation
            bool[] image2d = new bool[width * height];

            // initialize image2d array
            MaskExtractor.FillMaskFromImage(image, width, height, image2d);

            // create array for storing cell types
            short[] cellType;

            // next stage of progress
            if (!progressController.NextStage(this, true))
                return false;

            //
            // Determines, for each black pixel, the number of short segments in its row and column sequences.
            cellType = Recognize(image2d, width, height);

            // next stage of progress
            if (!progressController.NextStage(this, true))
                return false;

            //
            // Prepared array for analyzing in segmentation.
            // Every array element stores information about density of halftone pixels in cell:
            // -1 - cell does not contain black pixels
            // 0 to 1 - density of halftone pixels in cell
            int lineCountX, lineCountY;
            double[] halftoneCells;
            RecognizeCells(cellType, width, height, out lineCountX, out lineCountY, out halftoneCells);

            // next stage of progress
            if (!progressController.NextStage(this, true))
                return false;

            //
            // Detection of the halftone cells
            byte[] halftone2d = new byte[halftoneCells.Length];
            for (int i = 0; i < halftoneCells.Length; i++)
            {
                double cellDensity = halftoneCells[i];
                byte halftoneState = 0x00;

                if (cellDensity >= 0)
                {
                    if (cellDensity > CellThresholdUpLevel)
                        halftoneState = 0x01;
                    else if (cellDensity > CellThresholdUpLevelHalf)
                    {
                        // cell is not filled completely, but can be part of halftone, if it's around of filled halftone cell
                        int x = i % lineCountX;
                        int y = i / lineCountX;

                        if ((x > 0 && halftoneCells[i - 1] > CellThresholdUpLevel) ||
                            (x < lineCountX - 1 && halftoneCells[i + 1] > CellThresholdUpLevel) ||
                            (y > 0 && halftoneCells[i - lineCountX] > CellThresholdUpLevel) ||
                            (y < lineCountY - 1 && halftoneCells[i + lineCountX] > CellThresholdUpLevel))
                        {
                            // 2 marks a neighbour cell and 1 a full cell; the later steps only
                            // test for a value above 0.
                            halftoneState = 0x02;
                        }
                    }
                }

                halftone2d[i] = halftoneState;
            }

            // find cell, that is part of halftone
            List<Point> blackPixels = new List<Point>();
            for (int i = 0; i < halftone2d.Length; i++)
            {
                if (halftone2d[i] > 0)
                {
                    int x = i % lineCountX;
                    int y = i / lineCountX;
                    blackPixels.Add(new Point(x, y));
                }
            }

            List<Point[]> segmentation = new List<Point[]>();
            if (blackPixels.Count > 0)
            {
                // find geometric non-connected regions of black pixels
                Point[][] dirtyRegions = GetContiguousRegions(blackPixels.ToArray());
                for (int i = 0; i < dirtyRegions.Length; i++)
                {
                    // convert region from cells presentation to pixels presentation
                    Point[] region = MaskExtractor.TraceOutline(dirtyRegions[i], lineCountX, lineCountY, cellSize, cellSize);
                    segmentation.Add(region);
                }
            }

            // next stage of progress
            if (!progressController.NextStage(this, true))
                return false;

            for (int i = 0; i < segmentation.Count; i++)
            {
                Rectangle rect = GeometryMath.GetBoundingRectangleInt(segmentation[i]);
                // The size filter is on the bounding box of the pixel outline, so a thin diagonal
                // region can pass even if its area is small.
                if (rect.Width >= minHalftoneWidth &&
                    rect.Height >= minHalftoneHeight)
                {
                    halftoneRegions.Add(segmentation[i]);
                }
            }

            if (Results != null)
            {
                HalftoneRecognitionCommandResult result = new HalftoneRecognitionCommandResult(halftoneRegions.AsReadOnly());
                Results.Add(result);
                // Results is locked after this command's result is added.
                Results.Lock();
            }

            segmentation.Clear();

            // finish the progress
            progressController.Finish(this);

            // The image is never changed, matching CanModifyImage; false is returned on the
            // success path too.
            return false;
        }

        /// <summary>
        /// Recognizes the halftone pixels.
        /// </summary>
        /// <param name="image2d">Boolean array that presents image.</param>
        /// <param name="width">Width of image.</param>
        /// <param name="height">Height of image.</param>
        private short[] Recognize(bool[] image2d, int width, int height)
        {
            // create array that stores cell type
            short[] cellType = new short[width * height];

            // create variable to store length of segments
            List<int> length = new List<int>();
            // create variable to store start point of row or column
            List<int> start = new List<int>();
            // create variable to store offset between row or column
            List<int> offset = new List<int>();

            //
            // Analyzes the segments of black pixels in rows.

            // index of element in array
            int index = 0;
            for (int y = 0; y < height; y++)
            {
                length.Clear();
                start.Clear();
                offset.Clear();

                int counter = 0;
                // Starting at -1 makes the first run's offset equal to x + 1, so a run at the row
                // start has a gap of 1 and not 0.
                int offsetCounter = -1;
                for (int x = 0; x < width; x++)
                {
                    if (image2d[index])
                    {
                        // black pixel
                        if (counter == 0)
                        {
                            start.Add(x);
                            offset.Add(x - offsetCounter);
                        }
                        counter++;
                    }
                    else if (counter > 0)
                    {
                        // white pixel
                        length.Add(counter);
                        counter = 0;
                        offsetCounter = x;
                    }

                    index++;
                }

                // add the last segment
                if (counter > 0)
                    length.Add(counter);

                int segmentCount = start.Count;
                // Number of short runs seen since the last long run; every run in such a streak is
                // later stamped with the streak length, so a longer streak of dots scores each of
                // its pixels higher.
                int rcount = 0;
                int initObjs = y * width;
                for (int i = 0; i < segmentCount; i++)
                {
                    int l = length[i];
                    // A run's reach is its own length plus the gap before it, since offset counts
                    // from the last white pixel before the previous run ended. Example: a white
                    // pixel at x=3 and a run from x=6 of length 2 gives offset 3 and reach 5,
                    // which is short with the default limit of 10.
                    int rl = l + offset[i];

                    // A run counts as short only if the run and its leading gap together fit
                    // within MaxSegmentSize, so isolated dots far apart do not form a streak.
                    if (rl <= maxSegmentSize)
                    {
                        rcount++;
                        continue;
                    }

                    // A long run closes the current streak: every short run before it gets the
                    // streak count, and the long run's own pixels get 1.
                    for (int j = 0; j < rcount; j++)
                    {
                        int index2 = start[i - rcount + j];
                        int cc = length[i - rcount + j];
                        for (int k = 0; k < cc; k++)
                        {
                            // Each row writes its pixels outright; the column pass later may only
                            // lower these values.
                            cellType[index2 + initObjs + k] = (short)rcount;
                        }
                    }
                    int index3 = start[i];
                    for (int j = 0; j < l; j++)
                    {
                        cellType[index3 + initObjs + j] = 1;
                    }
                    rcount = 0;
                }

                // A streak still open at the row end has no closing long run, so it is stamped
                // here with its count.
                if (rcount > 0)
                {
                    for (int i = 0; i < rcount; i++)
                    {
                        int index2 = start[segmentCount - rcount + i];
                        int cc = length[segmentCount - rcount + i];
                        for (int j = 0; j < cc; j++)
                        {
                            cellType[index2 + initObjs + j] = (short)rcount;
                        }
                    }
                }
            }

            //
            // Analyzes the segments of black pixels in columns.
            for (int x = 0; x < width; x++)
            {
                length.Clear();
                start.Clear();
                offset.Clear();

                // begin counting run length
                int counter = 0;
                // Same start value as the row pass, so columns and rows measure the first gap the
                // same way.
                int offsetCounter = -1;
                for (int y = 0, pos = x; y < height; y++, pos += width)
                {
                    if (image2d[pos])
                    {
                        // black pixel
                        if (counter == 0) // begin
                        {
                            start.Add(y);
                            offset.Add(y - offsetCounter);
                        }
                        counter++;
                    }
                    else if (counter > 0)
                    {
                        // white pixel
                        length.Add(counter);
                        counter = 0;
                        offsetCounter = y;
                    }
                }
                // add the last segment
                if (counter > 0)
                    length.Add(counter);

                int segmentCount = start.Count;
                // partial segmentation
                int rcount = 0;
                for (int i = 0; i < segmentCount; i++)
                {
                    int l = length[i];
                    int rl = l + offset[i];

                    if (rl <= maxSegmentSize)
                    {
                        rcount++;
                        continue;
                    }

                    for (int j = 0; j < rcount; j++)
                    {
                        int index2 = start[i - rcount + j];
                        int cc = length[i - rcount + j];
                        int startIndex = index2 * width + x;
                        for (int k = 0; k < cc; k++)
                        {
                            // Math.Min keeps the smaller of the row and column scores, so a pixel
                            // scores high only when it lies in a dotted sequence both across and
                            // down. A pixel on a long run in either direction ends at 1.
                            cellType[startIndex] = Math.Min(cellType[startIndex], (short)rcount);
                            startIndex += width;
                        }
                    }

                    int index3 = start[i];
                    int endIndex = index3 * width + x;
                    for (int j = 0; j < l; j++)
                    {
                        // A long vertical run drops its pixels to 1 even if the row pass gave them
                        // a high streak count.
                        cellType[endIndex] = Math.Min(cellType[endIndex], (short)1);
                        endIndex += width;
                    }
                    rcount = 0;
                }
                // partial segmentation is over

                if (rcount > 0)
                {
                    for (int i = 0; i < rcount; i++)
                    {
                        int index2 = start[segmentCount - rcount + i];
                        int cc = length[segmentCount - rcount + i];
                        int startIndex = index2 * width + x;
                        for (int j = 0; j < cc; j++)
                        {
                            cellType[startIndex] = Math.Min(cellType[startIndex], (short)rcount);
                            startIndex += width;
                        }
                    }
                }
            }

            return cellType;
        }

        /// <summary>
        /// Prepared array for analyzing in segmentation.
        /// </summary>
        /// <param name="cellType">An array that contains pixel attributes:
        /// 0 - pixel is white;
        /// 1 - pixel belongs to a long segment;
        /// other values - number of short segments in the sequence that pixel belongs to.</param>
        /// <param name="width">Width of halftone image.</param>
        /// <param name="height">Height of halftone image.</param>
        /// <param name="lineCountX">Out value. Number of cells in row.</param>
        /// <param name="lineCountY">Out value. Number of cells in each column.</param>
        /// <param name="halftoneCells">Out value. Array of halftone cell square values.</param>
        private void RecognizeCells(short[] cellType, int width, int height, out int lineCountX, out int lineCountY, out double[] halftoneCells)
        {
            List<double> halftoneCellsList = new List<double>();

            //
            // Count of pixels in X and Y
            int offsetY = 0;
            while (offsetY < height)
            {
                // Cells on the bottom and right edges are cut to what is left of the image, so
                // they are scored against their smaller area.
                int offsetH = Math.Min(cellSize, height - offsetY);
                int offsetYPlusOffsetH = offsetY + offsetH;

                int offsetX = 0;
                while (offsetX < width) // X
                {
                    int offsetW = Math.Min(cellSize, width - offsetX);
                    int offsetXPlusOffsetW = offsetX + offsetW;

                    int detailPixelsCount = 0;
                    int blackPixelsCount = 0;

                    int startY = offsetY;
                    int startX = offsetX;

                    for (int y = 0; y < offsetH; y++)
                    {
                        for (int x = 0; x < offsetW; x++)
                        {
                            short type = cellType[(startY + y) * width + (startX + x)];
                            // Zero marks white pixels; they add neither to detail nor to density.
                            if (type <= 0)
                                continue;

                            detailPixelsCount++;
                            // Pixels of long runs (value 1) mark the cell as holding black pixels
                            // but add nothing to the density; only streak counts above 1 do.
                            if (type > 1)
                                blackPixelsCount += type;
                        }
                    }

                    if (detailPixelsCount > 0)
                    {
                        // normalize to 0...1 square value
                        double halftoneCell = blackPixelsCount / ((double)offsetW * offsetH);
                        halftoneCellsList.Add(halftoneCell);
                    }
                    else
                    {
                        // -1 marks a cell with no black pixels; the detection loop skips it
                        // because it needs a value of 0 or more.
                        halftoneCellsList.Add(-1);
                    }

                    offsetX += offsetW;
                }

                offsetY += offsetH;
            }

            halftoneCells = halftoneCellsList.ToArray();
            halftoneCellsList.Clear();

            // Ceiling division gives the same cell count as the loops, including a partial last
            // cell. Example: width 45 with cells of 20 gives 3 columns of cells.
            lineCountX = (width + cellSize - 1) / cellSize;
            lineCountY = (height + cellSize - 1) / cellSize;
        }

        /// <summary>
        /// Gets the geometrically contiguous regions from a set of points.
        /// </summary>
        private static Point[][] GetContiguousRegions(Point[] points)
        {
            // get region of image that contains points
            Rectangle rect = GeometryMath.GetBoundingRectangleInt(points);

            int x1 = rect.X;
            int y1 = rect.Y;
            // Width and height are one more than the bounding box extent so the highest cell
            // coordinate still fits in the array.
            int width = rect.Width + 1;
            int height = rect.Height + 1;

            // prepare array presentation of points
            bool[,] array = new bool[height, width];
            for (int i = 0; i < points.Length; i++)
            {
                array[points[i].Y - y1, points[i].X - x1] = true;
            }

            // Each point is pushed at most once, since it is cleared before being pushed, so a
            // stack as long as the point list cannot overflow.
            Point[] stack = new Point[points.Length];

            List<List<Point>> checkedRegions = new List<List<Point>>();

            List<Point> currentRegion = null;
            for (int i = 0; i < points.Length; i++)
            {
                int x = points[i].X - x1;
                int y = points[i].Y - y1;

                // if pixel is black
                if (array[y, x])
                {
                    currentRegion = new List<Point>();
                    checkedRegions.Add(currentRegion);

                    // find geometrically contiguous region
                    FindPixels(array, x1, y1, x, y, width, height, currentRegion, stack);
                }
            }

            // create jagged array of data that contains geometrically contiguous regions
            Point[][] result = new Point[checkedRegions.Count][];
            for (int i = 0; i < checkedRegions.Count; i++)
            {
                result[i] = checkedRegions[i].ToArray();
            }

            return result;
        }

        /// <summary>
        /// Iterative flood fill with an explicit stack, so large regions cannot overflow the call
        /// stack. Every point is cleared in the array when pushed, not when popped, so no point is
        /// added twice. Points are stored back in the original coordinates by adding the offsets.
        /// </summary>
        private static void FindPixels(
            bool[,] array,
            int offsetX,
            int offsetY,
            int x,
            int y,
            int width,
            int height,
            List<Point> region,
            Point[] stack)
        {
            int stackBottom = 0;

            stack[stackBottom].X = x;
            stack[stackBottom].Y = y;

            // set that first pixel of region is checked
            array[y, x] = false;

            while (stackBottom >= 0)
            {
                x = stack[stackBottom].X;
                y = stack[stackBottom].Y;

                stackBottom--;
                region.Add(new Point(offsetX + x, offsetY + y));

                int upX;
                int upY = y - 1;
                // handling of pixels that are located above of specified pixel
                if (upY >= 0)
                {
                    upX = x - 1;
                    // if upper left pixel is not checked
                    if (upX >= 0 && array[upY, upX])
                    {
                        // check that there are forward black square
                        if (array[upY, upX + 1] || array[upY + 1, upX])
                        {
                            // mark top left pixel as checked
                            array[upY, upX] = false;

                            // store coordinates of point in stack
                            stackBottom++;
                            stack[stackBottom].X = upX;
                            stack[stackBottom].Y = upY;
                        }
                    }

                    upX++;

                    // if top pixel is not checked
                    if (array[upY, upX])
                    {
                        // mark top pixel as checked
                        array[upY, upX] = false;

                        // store coordinates of point in stack
                        stackBottom++;
                        stack[stackBottom].X = upX;
                        stack[stackBottom].Y = upY;
                    }

                    upX++;

                    // if top right pixel is not checked
                    if (upX < width)
                    {
                        if (array[upY, upX])
                        {
                            // check that there are forward black square
                            if (array[upY, upX - 1] || array[upY + 1, upX])
                            {
                                // mark pixel as checked
                                array[upY, upX] = false;

                                // store coordinates of point in stack
                                stackBottom++;
                                stack[stackBottom].X = upX;
                                stack[stackBottom].Y = upY;
                            }
                        }
                    }
                }

                // upY is back on the current row here, whether or not the row above existed.
                upY++;
                upX = x - 1;

                // handling of left pixel
                if (upX >= 0 && array[upY, upX])
                {
                    // mark left pixel as checked
                    array[upY, upX] = false;

                    // store coordinates of point in stack
                    stackBottom++;
                    stack[stackBottom].X = upX;
                    stack[stackBottom].Y = upY;
                }

                upX += 2;

                // handling of right pixel
                if (upX < width && array[upY, upX])
                {
                    // mark right pixel as checked
                    array[upY, upX] = false;

                    // store coordinates of point in stack
                    stackBottom++;
                    stack[stackBottom].X = upX;
                    stack[stackBottom].Y = upY;
                }

                upY++;
                if (upY < height)
                {
                    upX = x - 1;
                    // handling of bottom left pixel
                    if (upX >= 0 && array[upY, upX])
                    {
                        // check that there are forward black square
                        if (array[upY - 1, upX] || array[upY, upX + 1])
                        {
                            // mark bottom left pixel as checked
                            array[upY, upX] = false;

                            // store coordinates of point in stack
                            stackBottom++;
                            stack[stackBottom].X = upX;
                            stack[stackBottom].Y = upY;
                        }
                    }
                    upX++;

                    // handling of bottom pixel
                    if (array[upY, upX])
                    {
                        // mark bottom pixel as checked
                        array[upY, upX] = false;

                        // store coordinates of point in stack
                        stackBottom++;
                        stack[stackBottom].X = upX;
                        stack[stackBottom].Y = upY;
                    }

                    upX++;
                    // handling of bottom right pixel
                    if (upX < width && array[upY, upX])
                    {
                        // check that there are forward black square
                        if (array[upY, upX - 1] || array[upY - 1, upX])
                        {
                            // mark bottom right pixel as checked
                            array[upY, upX] = false;

                            // store coordinates of point in stack
                            stackBottom++;
                            stack[stackBottom].X = upX;
                            stack[stackBottom].Y = upY;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Progress event of the progress controller.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.ProgressEventArgs"/> instance containing the event data.</param>
        private void progressController_Progress(object sender, ProgressEventArgs e)
        {
            // Progress of 100 is not passed on; when the listener asks to stop, the cancel is set
            // only where the stage allows it.
            if (e.Progress != 100 && !RaiseProgress(e.Progress, e.CanCancel))
            {
                if (e.CanCancel)
                    e.Cancel = true;
            }
        }

        #endregion
    }
}
