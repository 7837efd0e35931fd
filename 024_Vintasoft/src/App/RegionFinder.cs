/*
 * Finds roughly four-sided blocks in a binary mask and returns them as PixelRegion objects in mask
 * coordinates. DetectShapes labels each foreground pixel with the shorter of its horizontal and
 * vertical run lengths, bridges gaps between similar labels, then traces the outlines of pixels
 * whose label lies within the size limits. ExtractBlocks redraws each large enough outline as a
 * filled local mask, traces that again, and keeps outlines that pass size, outline length,
 * background share, hull fill and side-length tests. DetectShapes clears the lists it is given, so
 * each candidate's outlines must be used before the next call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using Vintasoft.Imaging;

namespace App
{
    /// <summary>
    /// Represents detector that can find rectangle shapes on the image.
    /// </summary>
    internal class RegionFinder : ComponentFilter
    {
        #region FIELDS

        /// <summary>
        /// Bounds on the width and height of an outline's bounding box; the smaller minimum and the
        /// smaller maximum also become the run-length limits low and high used by DetectShapes.
        /// </summary>
        int minRectWidth;
        int maxRectWidth;
        int minRectHeight;
        int maxRectHeight;
        /// <summary>
        /// Accepted range for the share of a candidate's filled polygon that falls on background
        /// pixels of the input mask, as computed in ExtractBlocks.
        /// </summary>
        double minAspectRatio;
        double maxAspectRatio;
        int label;

        #endregion



        #region CONSTRUCTOR

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="RegionFinder"/> class.
        /// </summary>
        /// <param name="minWidth">Minimal width of a rectangle, in pixels.</param>
        /// <param name="maxWidth">Maximal width of a rectangle, in pixels.</param>
        /// <param name="minHeight">Minimal height of a rectangle, in pixels.</param>
        /// <param name="maxHeight">Maximal height of a rectangle, in pixels.</param>
        /// <param name="minAspect">Minimal aspect ratio.</param>
        /// <param name="maxAspect">Maximal aspect ratio.</param>
        internal RegionFinder(int minWidth, int maxWidth, int minHeight, int maxHeight, double minAspect, double maxAspect)
        {
            // The limits are copied as given with no checks; DetectShapes later casts the derived
            // run-length limits to short.
            this.minRectWidth = minWidth;
            this.minRectHeight = minHeight;
            this.maxRectWidth = maxWidth;
            this.maxRectHeight = maxHeight;
            this.minAspectRatio = minAspect;
            this.maxAspectRatio = maxAspect;
        }

        #endregion



        #region PROPERTIES

        /// <summary>
        /// Gets or sets the label of the finder.
        /// </summary>
        internal int Label
        {
            get { return label; }
            set { label = value; }
        }

        #endregion




        #region METHODS

        #region Internal

        /// <summary>
        /// Detects shapes.
        /// </summary>
        /// <param name="mask">The binary mask.</param>
        /// <returns>The detected shapes.</returns>
        internal override ICollection<DetectedBlock> ExtractBlocks(BinaryMask mask)
        {
            List<DetectedBlock> shapes = new List<DetectedBlock>();

            // get image width
            int imageWidth = mask.Width;

            // First pass on the whole mask: each entry of shapesPoints lists the linear indices
            // y*imageWidth+x along one outline, and shapesRectangles holds its bounding box at the
            // same position.
            List<List<int>> shapesPoints = new List<List<int>>();
            List<Rectangle> shapesRectangles = new List<Rectangle>();
            DetectShapes(mask, shapesPoints, shapesRectangles);

            // Reused for every candidate; DetectShapes clears both lists before filling them, so
            // they only ever hold the outlines found on the current candidate's local mask.
            List<List<int>> goodShapesPoints = new List<List<int>>();
            List<Rectangle> goodShapesRectangles = new List<Rectangle>();

            for (int shapeNum = 0; shapeNum < shapesPoints.Count; shapeNum++)
            {
                // rect is the candidate's bounding box in image coordinates; its origin shifts
                // points into the local mask here and back out when a region is built.
                Rectangle rect = shapesRectangles[shapeNum];
                int rectX = rect.X;
                int rectY = rect.Y;
                int rectWidth = rect.Width;
                int rectHeight = rect.Height;

                // Only the minimums are checked at this stage; the maximum limits are applied to
                // the outlines found on the local mask below.
                if ((rectWidth >= minRectWidth && rectHeight >= minRectHeight))
                {
                    // A local mask the size of rect, filled from the outline polygon, so the
                    // second DetectShapes pass works on the polygon's area instead of the original
                    // pixels.
                    BinaryMask shapeMask = new BinaryMask();

                    using (GraphicsPath path = new GraphicsPath(FillMode.Winding))
                    {
                        // Indices are decoded with the full image width and shifted by -rectX,
                        // -rectY into the local mask; e.g. index 1205 with imageWidth 100 and rect
                        // at (3, 10) gives (5-3, 12-10) = (2, 2).
                        path.AddPolygon(GetPointsFromIndexes(shapesPoints[shapeNum], imageWidth, -rectX, -rectY));

                        Rectangle pathBounds;
                        // The flags and the local mask share rect's width and height, so indices
                        // found on that mask decode with rectWidth.
                        bool[] pathFlags = MaskExtractor.RasterizePathToMask(path, rectWidth, rectHeight, out pathBounds);
                        bool canceled;
                        shapeMask.FillFromFlags(rectWidth, rectHeight, pathFlags, 0.0, 0.0, null, out canceled);
                    }

                    // Second pass on the local mask; it refills goodShapesPoints and
                    // goodShapesRectangles with coordinates relative to rect.
                    DetectShapes(shapeMask, goodShapesPoints, goodShapesRectangles);

                    for (int blocksNum = 0; blocksNum < goodShapesPoints.Count; blocksNum++)
                    {
                        List<int> shapePoints = goodShapesPoints[blocksNum];
                        Rectangle shapeRect = goodShapesRectangles[blocksNum];
                        int width = shapeRect.Width;
                        int height = shapeRect.Height;

                        // Unlike the first pass, both the minimum and the maximum size limits
                        // apply to the local outline's bounding box.
                        if (width >= minRectWidth &&
                            width <= maxRectWidth &&
                            height >= minRectHeight &&
                            height <= maxRectHeight)
                        {
                            int pointsCount = shapePoints.Count;

                            // Outline length check: a 40 by 20 box has periphery 120, so an
                            // outline of more than 240 points is dropped.
                            int periphery = (width + height) * 2;
                            if (pointsCount > 2 * periphery)
                                continue;

                            Point[] points1 = new Point[shapePoints.Count];

                            for (int pointNum = 0; pointNum < pointsCount; pointNum++)
                            {
                                int index = shapePoints[pointNum];
                                // Local indices come from the local mask, whose width is
                                // rectWidth, so they decode with rectWidth and stay relative to
                                // rect.
                                points1[pointNum] = new Point(index % rectWidth, index / rectWidth);
                            }

                            int intersectionCount;
                            int allDetected;
                            // Fills the outline polygon and counts its pixels (allDetected) and
                            // how many of those are background on the original mask
                            // (intersectionCount).
                            GetIntersectionCount(mask, points1, rect, shapeRect, out intersectionCount, out allDetected);

                            // Share of the filled polygon lying on background; e.g. 850 background
                            // pixels out of 1000 filled gives 0.85, which must fall within
                            // minAspectRatio to maxAspectRatio.
                            double aspect = (double)intersectionCount / allDetected;

                            if (aspect < minAspectRatio || aspect > maxAspectRatio)
                                continue;


                            // The hull helper takes PointF points; coordinates stay relative to
                            // rect.
                            PointF[] points = new PointF[pointsCount];
                            for (int pointNum = 0; pointNum < pointsCount; pointNum++)
                            {
                                Point point = points1[pointNum];
                                points[pointNum] = new PointF(point.X, point.Y);
                            }

                            PointF[] hullPoints = GeometryMath.GetConvexHull(points);

                            // get area of the convex hull
                            int hullArea;
                            // The hull area in pixels is found by filling the hull the same way as
                            // the outline, on a bitmap the size of shapeRect.
                            GetIntersectionCount(hullPoints, rect, shapeRect, out hullArea);

                            // Drops outlines that fill less than half of their convex hull; e.g. a
                            // hull area of 1000 needs at least 500 filled pixels.
                            if (allDetected < hullArea * 0.5)
                                continue;

                            bool fineSideAngles;
                            // Side test on the hull: after nearly collinear edges are merged there
                            // must be at least four sides in fitting proportions, as decided by
                            // CheckSideAngles.
                            CheckSideAngles(hullPoints, out fineSideAngles);

                            if (fineSideAngles)
                            {
                                // for each point
                                for (int pointNum = 0; pointNum < pointsCount; pointNum++)
                                {
                                    // Each accepted point moves from local to image coordinates,
                                    // and its index is rewritten with imageWidth so the region's
                                    // indices decode with the stride passed to PixelRegion.
                                    Point point = points1[pointNum];

                                    // get point x coordinate
                                    int pointX = point.X + rectX;

                                    // get point y coordinate
                                    int pointY = point.Y + rectY;
                                    points1[pointNum] = new Point(pointX, pointY);
                                    // shapePoints is the same list object as
                                    // goodShapesPoints[blocksNum], so ToArray below picks up these
                                    // image indices; e.g. local (2, 2) with rect at (3, 10) and
                                    // imageWidth 100 becomes 12*100+5 = 1205.
                                    shapePoints[pointNum] = pointY * imageWidth + pointX;
                                }

                                // shapeRect was relative to rect; adding rect's origin puts it in
                                // image coordinates, matching the indices.
                                shapeRect.X += rectX;
                                shapeRect.Y += rectY;

                                // create new shape
                                PixelRegion shape = new PixelRegion(
                                    imageWidth,
                                    goodShapesPoints[blocksNum].ToArray(),
                                    shapeRect);

                                shapes.Add(shape);

                            }
                        }
                    }
                }


            }

            return shapes;
        }

        /// <summary>
        /// Creates a shape. This finder does not create shapes this way.
        /// </summary>
        /// <param name="mask">The binary mask.</param>
        /// <param name="bounds">The image bounds.</param>
        /// <param name="value">The value.</param>
        /// <returns>Always <b>null</b>.</returns>
        internal override DetectedBlock CreateBlock(BinaryMask mask, ImageBounds bounds, double value)
        {
            return null;
        }

        #endregion

        #region Private

        /// <summary>
        /// Counts the pixels of the shape and the shape pixels that are background on the mask.
        /// </summary>
        /// <param name="mask">The binary mask.</param>
        /// <param name="points">The shape points.</param>
        /// <param name="pointsBounds">The bounds of the region that contains the shape.</param>
        /// <param name="shapeBounds">The shape bounds.</param>
        /// <param name="intersectionCount">The number of shape pixels that are background on the mask.</param>
        /// <param name="detectedCount">The number of shape pixels.</param>
        private void GetIntersectionCount(
            BinaryMask mask,
            Point[] points,
            Rectangle pointsBounds,
            Rectangle shapeBounds,
            out int intersectionCount,
            out int detectedCount)
        {
            // get width and height of the shape bounds
            int shapeWidth = shapeBounds.Width;
            int shapeHeight = shapeBounds.Height;

            // calculate offset of the shape on the mask
            int offsetX = pointsBounds.X + shapeBounds.X;
            // Points are relative to pointsBounds and shapeBounds uses the same origin, so bitmap
            // pixel (x, y) maps to mask pixel (x + offsetX, y + offsetY).
            int offsetY = pointsBounds.Y + shapeBounds.Y;

            // The bitmap is only as large as shapeBounds; the translation below moves shapeBounds'
            // corner to its origin, so parts of the polygon outside shapeBounds fall off the
            // bitmap.
            using (VintasoftImage bitmap = new VintasoftImage(shapeWidth, shapeHeight, Vintasoft.Imaging.PixelFormat.Bgr24))
            {
                using (Graphics g = bitmap.OpenGraphics())
                {
                    g.TranslateTransform(-shapeBounds.X, -shapeBounds.Y);
                    Brush brush = new SolidBrush(Color.White);
                    g.FillPolygon(brush, points);
                    // Drawing is finished before the pixels are locked for reading.
                    bitmap.CloseGraphics();
                }

                Vintasoft.Imaging.PixelManipulator manipulator = bitmap.OpenPixelManipulator();
                manipulator.LockPixels(new Rectangle(0, 0, shapeWidth, shapeHeight),
                    Vintasoft.Imaging.BitmapLockMode.Read);
                int stride = manipulator.Stride;
                // One buffer of stride bytes is read per row; in Bgr24 each pixel takes three
                // bytes, so pixel x starts at byte 3*x.
                byte[] pixelRow = new byte[stride];
                // number of detected white colors
                detectedCount = 0;
                // number of white colors, which are background on the mask
                intersectionCount = 0;
                for (int y = 0; y < shapeHeight; y++)
                {
                    manipulator.ReadRowDataUnsafe(y, pixelRow, 0, stride);
                    for (int x = 0; x < shapeWidth; x++)
                    {
                        // Only the first byte of each pixel is tested; the white fill sets it to
                        // 255.
                        if (pixelRow[3 * x] == 255)
                        {
                            detectedCount++;
                            if (mask.IsBackground(x + offsetX, y + offsetY))
                                intersectionCount++;
                        }
                    }
                }
                manipulator.UnlockPixels();
                bitmap.ClosePixelManipulator(false);
            }
        }

        /// <summary>
        /// Calculates the area of the polygon, in pixels.
        /// </summary>
        /// <param name="points">The polygon points.</param>
        /// <param name="pointsBounds">The bounds of the region that contains the polygon.</param>
        /// <param name="shapeBounds">The shape bounds.</param>
        /// <param name="area">The number of polygon pixels.</param>
        private void GetIntersectionCount(
            PointF[] points,
            Rectangle pointsBounds,
            Rectangle shapeBounds,
            out int area)
        {
            // get width and height of the shape bounds
            int shapeWidth = shapeBounds.Width;
            int shapeHeight = shapeBounds.Height;

            // Same drawing and counting as the other overload, but without any mask lookup, so the
            // result is just the number of filled pixels on a shapeBounds-sized bitmap.
            using (VintasoftImage bitmap = new VintasoftImage(shapeWidth, shapeHeight, Vintasoft.Imaging.PixelFormat.Bgr24))
            {
                using (Graphics g = bitmap.OpenGraphics())
                {
                    g.TranslateTransform(-shapeBounds.X, -shapeBounds.Y);
                    Brush brush = new SolidBrush(Color.White);
                    g.FillPolygon(brush, points);
                    bitmap.CloseGraphics();
                }

                Vintasoft.Imaging.PixelManipulator manipulator = bitmap.OpenPixelManipulator();
                manipulator.LockPixels(new Rectangle(0, 0, shapeWidth, shapeHeight),
                    Vintasoft.Imaging.BitmapLockMode.Read);
                int stride = manipulator.Stride;
                byte[] pixelRow = new byte[stride];
                // number of detected white colors
                area = 0;
                for (int y = 0; y < shapeHeight; y++)
                {
                    manipulator.ReadRowDataUnsafe(y, pixelRow, 0, stride);
                    for (int x = 0; x < shapeWidth; x++)
                    {
                        if (pixelRow[3 * x] == 255)
                            area++;
                    }
                }
                manipulator.UnlockPixels();
                bitmap.ClosePixelManipulator(false);
            }
        }

        /// <summary>
        /// Generates a DIB image from the specified info.
        /// </summary>
        /// <param name="points">The points indices.</param>
        /// <param name="width">The image width, in pixels.</param>
        /// <param name="dX">The x offset of point.</param>
        /// <param name="dy">The y offset of point.</param>
        /// <returns>Array of points.</returns>
        private Point[] GetPointsFromIndexes(List<int> points, int width, int dX, int dy)
        {
            Point[] pointList = new Point[points.Count];

            for (int num = 0; num < points.Count; num++)
            {
                int index = points[num];
                pointList[num] = new Point(index % width + dX, index / width + dy);
            }

            return pointList;
        }

        /// <summary>
        /// Counts the in-bounds four-neighbours that are outside the band (non-negative and below
        /// lowIndex or above highIndex). A pixel with one or two such neighbours is a boundary
        /// pixel where a trace can start or continue. Neighbours beyond the image edge are not
        /// counted, and negative trace marks never count as outside.
        /// </summary>
        bool ExtraSearchBack(short[] indices, int width, int height, int index, int x, int y, short lowIndex, short highIndex)
        {
            int neighborCount = 0;

            if (x > 0 && ExtraSearch(indices[index - 1], lowIndex, highIndex))
                neighborCount++;

            if (x < width - 1 && ExtraSearch(indices[index + 1], lowIndex, highIndex))
                neighborCount++;

            if (y > 0 && ExtraSearch(indices[index - width], lowIndex, highIndex))
                neighborCount++;

            if (y < height - 1 && ExtraSearch(indices[index + width], lowIndex, highIndex))
                neighborCount++;

            // Zero outside neighbours means an interior pixel; three or four mean a spur or
            // isolated pixel. Both cases return false here.
            return neighborCount == 1 || neighborCount == 2;
        }

        /// <summary>
        /// A pixel can be stepped onto when it is not outside the band itself and has zero, one or
        /// two outside neighbours. Negative values pass the first test, so already traced pixels
        /// marked -1 stay walkable; this lets a walk return to its start pixel.
        /// </summary>
        private bool SearchBack(short[] indices, int width, int height, int index, short lowIndex, short highIndex)
        {
            short value = indices[index];

            if ((value >= 0 && value < lowIndex) || (value > highIndex))
                return false;

            if (ExtraSearchBack(indices, width, height, index, index % width, index / width, lowIndex, highIndex))
                return true;

            if (NeedSearchBack(indices, width, height, index, lowIndex, highIndex))
                return true;
            else
                return false;
        }

        /// <summary>
        /// True when no in-bounds neighbour is outside the band, i.e. the pixel sits inside the
        /// band; with width 1 or height 1 the missing neighbours are skipped.
        /// </summary>
        private bool NeedSearchBack(short[] indices, int width, int height, int index, short lowIndex, short highIndex)
        {
            int x = index % width;
            int y = index / width;
            if (x > 0 && !IsIndexValid(indices[index - 1], lowIndex, highIndex))
                return false;

            if (x < width - 1 && !IsIndexValid(indices[index + 1], lowIndex, highIndex))
                return false;

            if (y > 0 && !IsIndexValid(indices[index - width], lowIndex, highIndex))
                return false;

            if (y < height - 1 && !IsIndexValid(indices[index + width], lowIndex, highIndex))
                return false;

            return true;
        }

        /// <summary>
        /// Complement of ExtraSearch for non-negative limits: negative trace marks and labels from
        /// low to high count as inside the band.
        /// </summary>
        private bool IsIndexValid(short value, short lowIndex, short highIndex)
        {
            return value < 0 || value >= lowIndex && value <= highIndex;
        }

        /// <summary>
        /// Outside the band means background 0 when low is above 0, a run shorter than low, or a
        /// run longer than high; negative trace marks are never outside.
        /// </summary>
        private bool ExtraSearch(short value, short lowIndex, short highIndex)
        {
            return (value >= 0 && value < lowIndex) || (value > highIndex);
        }

        /// <summary>
        /// The three stages must run in this order on one fresh label array: Scan sets the
        /// run-length labels, Search bridges gaps between them, and SearchBack traces the labels
        /// and marks them.
        /// </summary>
        private void DetectShapes(BinaryMask source, List<List<int>> points, List<Rectangle> rectangles)
        {
            points.Clear();
            rectangles.Clear();

            // get width of source image
            int width = source.Width;

            // get height of source image
            int height = source.Height;

            // Labels start as 0 for background; foreground pixels get the shorter of their
            // horizontal and vertical runs, and SearchBack later overwrites visited pixels with
            // -1, -2 or -3.
            short[] indices = new short[width * height];

            // Labels from low to high form the band that is traced; e.g. minimum 10 by 20 and
            // maximum 100 by 50 give low 10 and high 50, so pixels whose shorter run is 9 or 60
            // lie outside it.
            short lowIndex = (short)Math.Min(minRectWidth, minRectHeight);
            short highIndex = (short)Math.Min(maxRectWidth, maxRectHeight);

            Scan(source, width, height, indices);

            Search(width, height, indices, lowIndex, highIndex);

            SearchBack(width, height, indices, lowIndex, highIndex, points, rectangles);
        }

        private void Scan(BinaryMask source, int width, int height, short[] indices)
        {
            // Only the untransposed layout is supported; a transposed mask throws before any label
            // is written.
            if (source.Transposed)
                throw new NotSupportedException();

            // The horizontal pass must come first: it sets every foreground label, and the
            // vertical pass can only lower them.
            ScanHorizontal(source, width, height, indices);
            ScanVertical(source, width, height, indices);
        }

        private void ScanHorizontal(BinaryMask source, int width, int height, short[] indices)
        {
            int count = 0;

            // count is the index of the current row's first pixel.
            for (int y = 0; y < height; count += width, y++)
            {
                int x = 0;
                while (x < width)
                {
                    while (x < width && source.IsBackgroundAt(x, y))
                        x++;

                    if (x >= width)
                        break;

                    int start = x;

                    while (x < width && source.IsForegroundAt(x, y))
                        x++;

                    int runLength = x - start;
                    // Runs longer than short.MaxValue are clamped so the label fits in a short.
                    short value = runLength > short.MaxValue ? short.MaxValue : (short)runLength;

                    // Every pixel of a run gets the run's full length; e.g. a run from x=4 to x=9
                    // writes 6 into all six pixels.
                    for (int j = start; j < x; j++)
                    {
                        indices[count + j] = value;
                    }
                }
            }
        }

        private void ScanVertical(BinaryMask source, int width, int height, short[] indices)
        {
            for (int x = 0; x < width; x++)
            {
                int y = 0;
                while (y < height)
                {
                    while (y < height && source.IsBackgroundAt(x, y))
                        y++;

                    if (y >= height)
                        break;

                    int start = y;

                    while (y < height && source.IsForegroundAt(x, y))
                        y++;

                    int runLength = y - start;
                    short value = runLength > short.MaxValue ? short.MaxValue : (short)runLength;

                    // num walks down the column, starting at row start and stepping by width.
                    for (int j = start, num = start * width + x; j < y; j++, num += width)
                    {
                        // Keeps the smaller run; e.g. a pixel in a 40-pixel horizontal run and a
                        // 3-pixel vertical run ends with 3, so thin strokes get small labels.
                        if (value < indices[num])
                            indices[num] = value;
                    }
                }
            }
        }

        private void Search(int width, int height, short[] indices, short low, short high)
        {
            // The vertical pass reads labels already changed by the horizontal pass.
            SearchHorizontal(width, height, indices, low, high);
            SearchVertical(width, height, indices, low, high);
        }

        private void SearchHorizontal(int width, int height, short[] indices, short low, short high)
        {
            short[] block = new short[width];

            for (int y = 0; y < height; y++)
            {
                int index = y * width;
                // Matches are sought in a copy of the row, so they use the labels as they were
                // before this row's writes, which go straight into indices.
                Array.Copy(indices, index, block, 0, width);
                // maxRectWidth caps how far along the row a match is sought.
                SearchGrowth(block, width, low, high, maxRectWidth, indices, index, 1);
            }
        }

        private void SearchVertical(int width, int height, short[] indices, short low, short high)
        {
            short[] block = new short[height];

            for (int x = 0; x < width; x++)
            {
                int start = x;

                for (int y = 0; y < height; y++)
                {
                    // The column is gathered with stride width into a contiguous buffer;
                    // SearchGrowth writes back from offset x with step width.
                    block[y] = indices[start];
                    start += width;
                }

                SearchGrowth(block, height, low, high, maxRectHeight, indices, x, width);
            }
        }

        /// <summary>
        /// Traces outlines of the band, taking start pixels in row-major order and walking pixel by
        /// pixel until the walk returns to its start. An outline is recorded only when its maxX
        /// last grew no later than its maxY and the walk has at least
        /// 2*(minRectWidth+minRectHeight) steps. Otherwise its pixels are marked -2 or -3, which,
        /// like -1, keeps them from starting another trace.
        /// </summary>
        private void SearchBack(
            int width,
            int height,
            short[] indices,
            short low,
            short high,
            List<List<int>> points,
            List<Rectangle> rectangles)
        {
            List<int> connectedBlocks = new List<int>();

            int y = 0;
            int index = 0;
            for (; y < height; y++)
            {
                for (int x = 0; x < width; index++, x++)
                {
                    short value = indices[index];

                    // Only band labels can start a trace; negative marks from earlier traces also
                    // fail this test, given a non-negative low.
                    if (value < low || value > high)
                        continue;

                    // A start pixel must touch the outside on one or two sides.
                    if (!ExtraSearchBack(indices, width, height, index, x, y, low, high))
                        continue;

                    // The start pixel is marked before the first step is chosen, so the walk
                    // treats it as visited and can step back onto it to finish.
                    indices[index] = -1;
                    connectedBlocks.Clear();

                    int nextX;
                    int nextY;
                    BinaryMask.Direction direction;
                    int nextIndex;

                    // The first step goes right only if the pixel above is outside or off the
                    // image, so outside stays to the left of travel; the next branches try up,
                    // left and down with the matching side checks.
                    if (x < width - 1 &&
                        (y == 0 || ExtraSearch(indices[index - width], low, high)) &&
                        SearchBack(indices, width, height, index + 1, low, high))
                    {
                        direction = BinaryMask.Direction.Right;

                        nextIndex = index + 1;
                        nextX = x + 1;
                        nextY = y;
                    }
                    else if (y > 0 &&
                        (x == 0 || ExtraSearch(indices[index - 1], low, high)) &&
                        SearchBack(indices, width, height, index - width, low, high))
                    {
                        direction = BinaryMask.Direction.Up;

                        nextIndex = index - width;
                        nextX = x;
                        nextY = y - 1;
                    }
                    else if (x > 0 &&
                        (y == height - 1 || ExtraSearch(indices[index + width], low, high)) &&
                        SearchBack(indices, width, height, index - 1, low, high))
                    {
                        direction = BinaryMask.Direction.Left;

                        nextIndex = index - 1;
                        nextX = x - 1;
                        nextY = y;
                    }
                    else if (y < height - 1 &&
                        (x == width - 1 || ExtraSearch(indices[index + 1], low, high)) &&
                        SearchBack(indices, width, height, index + width, low, high))
                    {
                        direction = BinaryMask.Direction.Down;

                        nextIndex = index + width;
                        nextX = x;
                        nextY = y + 1;
                    }
                    else
                    {
                        // No neighbour fits, so the pixel is marked -2 and no outline is recorded.
                        indices[index] = -2;
                        continue;
                    }

                    int minX = x;
                    int maxX = x;
                    int minY = y;
                    int maxY = y;

                    connectedBlocks.Add(index);

                    // These hold the list length at the last growth of maxX and of maxY; a counter
                    // stays -1 if its bound never grows.
                    int ySkipCounter = -1;
                    int xSkipCounter = -1;

                    // Ends when the walk steps back onto the start index; a pixel passed twice is
                    // appended twice, so connectedBlocks counts steps, not distinct pixels.
                    while (nextIndex != index)
                    {
                        indices[nextIndex] = -1;
                        connectedBlocks.Add(nextIndex);
                        // minX and maxX start equal, so at most one of them changes per step; the
                        // same holds for y.
                        if (minX > nextX)
                        {
                            minX = nextX;
                        }
                        else if (maxX < nextX)
                        {
                            maxX = nextX;
                            xSkipCounter = connectedBlocks.Count;
                        }

                        if (minY > nextY)
                        {
                            minY = nextY;
                        }
                        else if (maxY < nextY)
                        {
                            maxY = nextY;
                            ySkipCounter = connectedBlocks.Count;
                        }

                        // Each case tries, relative to the heading, a left turn, then straight on,
                        // then a right turn, and otherwise steps back the way it came; e.g.
                        // heading Right tries Up, Right, Down, then Left.
                        switch (direction)
                        {
                            case BinaryMask.Direction.Right:
                                if (nextY > 0 && SearchBack(indices, width, height, nextIndex - width, low, high))
                                {
                                    nextIndex -= width;
                                    nextY--;
                                    direction = BinaryMask.Direction.Up;
                                }
                                else if (nextX < width - 1 && SearchBack(indices, width, height, nextIndex + 1, low, high))
                                {
                                    nextIndex++;
                                    nextX++;
                                    direction = BinaryMask.Direction.Right;
                                }
                                else if (nextY < height - 1 && SearchBack(indices, width, height, nextIndex + width, low, high))
                                {
                                    nextIndex += width;
                                    nextY++;
                                    direction = BinaryMask.Direction.Down;
                                }
                                else
                                {
                                    // The pixel behind is the one just left, so the step back is
                                    // made without a check.
                                    nextIndex--;
                                    nextX--;
                                    direction = BinaryMask.Direction.Left;
                                }
                                break;

                            case BinaryMask.Direction.Down:
                                if (nextX < width - 1 && SearchBack(indices, width, height, nextIndex + 1, low, high))
                                {
                                    nextIndex++;
                                    nextX++;
                                    direction = BinaryMask.Direction.Right;
                                }
                                else if (nextY < height - 1 && SearchBack(indices, width, height, nextIndex + width, low, high))
                                {
                                    nextIndex += width;
                                    nextY++;
                                    direction = BinaryMask.Direction.Down;
                                }
                                else if (nextX > 0 && SearchBack(indices, width, height, nextIndex - 1, low, high))
                                {
                                    nextIndex--;
                                    nextX--;
                                    direction = BinaryMask.Direction.Left;
                                }
                                else
                                {
                                    nextIndex -= width;
                                    nextY--;
                                    direction = BinaryMask.Direction.Up;
                                }
                                break;

                            case BinaryMask.Direction.Left:
                                if (nextY < height - 1 && SearchBack(indices, width, height, nextIndex + width, low, high))
                                {
                                    nextIndex += width;
                                    nextY++;
                                    direction = BinaryMask.Direction.Down;
                                }
                                else if (nextX > 0 && SearchBack(indices, width, height, nextIndex - 1, low, high))
                                {
                                    nextIndex--;
                                    nextX--;
                                    direction = BinaryMask.Direction.Left;
                                }
                                else if (nextY > 0 && SearchBack(indices, width, height, nextIndex - width, low, high))
                                {
                                    nextIndex -= width;
                                    nextY--;
                                    direction = BinaryMask.Direction.Up;
                                }
                                else
                                {
                                    nextIndex++;
                                    nextX++;
                                    direction = BinaryMask.Direction.Right;
                                }
                                break;

                            case BinaryMask.Direction.Up:
                                if (nextX > 0 && SearchBack(indices, width, height, nextIndex - 1, low, high))
                                {
                                    nextIndex--;
                                    nextX--;
                                    direction = BinaryMask.Direction.Left;
                                }
                                else if (nextY > 0 && SearchBack(indices, width, height, nextIndex - width, low, high))
                                {
                                    nextIndex -= width;
                                    nextY--;
                                    direction = BinaryMask.Direction.Up;
                                }
                                else if (nextX < width - 1 && SearchBack(indices, width, height, nextIndex + 1, low, high))
                                {
                                    nextIndex++;
                                    nextX++;
                                    direction = BinaryMask.Direction.Right;
                                }
                                else
                                {
                                    nextIndex += width;
                                    nextY++;
                                    direction = BinaryMask.Direction.Down;
                                }
                                break;
                        }
                    }

                    int count = connectedBlocks.Count;
                    // A box traced right along its top and then down its right side grows maxX
                    // last near the top-right corner and maxY later, so it is kept; when maxX grew
                    // last, every pixel of the walk is marked -2.
                    if (xSkipCounter > ySkipCounter)
                    {
                        for (int j = 0; j < count; j++)
                        {
                            int blockIndex = connectedBlocks[j];
                            indices[blockIndex] = -2;
                        }
                    }
                    else
                    {
                        // A walk shorter than the perimeter of the smallest allowed box is marked
                        // -3; e.g. a minimum of 10 by 20 needs at least 60 steps.
                        int minPerimeter = (this.minRectWidth + this.minRectHeight) * 2;
                        if (count < minPerimeter)
                        {
                            for (int k = 0; k < count; k++)
                            {
                                int blockIndex = connectedBlocks[k];
                                indices[blockIndex] = -3;
                            }
                        }
                        else
                        {
                            // Adding 1 turns the inclusive extremes into sizes; e.g. x from 5 to
                            // 44 gives width 40.
                            int boundsWidth = (maxX - minX) + 1;
                            int boundsHeight = (maxY - minY) + 1;

                            // A copy is stored because connectedBlocks is cleared for the next
                            // trace.
                            points.Add(new List<int>(connectedBlocks));
                            rectangles.Add(new Rectangle(minX, minY, boundsWidth, boundsHeight));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bridges stretches of out-of-band labels in one row or column between two pixels with
        /// similar band labels. For each band label it scans forward until background 0, a match or
        /// maxLength positions. A match is a later label from low to high and within about 0.9 to
        /// 1.11 times value. If no label between the two ends is below one fifteenth of their
        /// average, every out-of-band label between them is set to that average in indices.
        /// </summary>
        private void SearchGrowth(
            short[] shapePointIndices,
            int length,
            short low,
            short high,
            int maxLength,
            short[] indices,
            int indexOffset,
            int step)
        {
            // search position of region
            int index = 0;

            // new index
            short newIndex;

            // for each point in cycle
            while (index < length)
            {
                // get next index
                short value = shapePointIndices[index];

                // if index is too small or too big
                if (value < low || value > high)
                {
                    // continue search
                    index++;
                    continue;
                }

                // generate index bounds based on index value
                int lowColor = Math.Max(low * 90, value * 81);
                // e.g. value 20 with low 10 and high 50: lowColor = max(900, 1620) = 1620 and
                // highColor = min(4500, 2000) = 2000, so a later label matches when 90 times it
                // lies in 1620 to 2000, i.e. 18 to 22.
                int highColor = Math.Min(high * 90, value * 100);

                // for each next point in cycle
                for (int newIndexPosition = index + 1; newIndexPosition < length; newIndexPosition++)
                {
                    // get next index
                    short newValue = shapePointIndices[newIndexPosition];

                    // if value is zero
                    if (newValue == 0)
                        // stop search
                        break;

                    // The zero test above stops at background, so a bridge never crosses a gap in
                    // the foreground.
                    if (newValue * 90 >= lowColor && newValue * 90 <= highColor)
                    {
                        // The fill value is the integer average, e.g. 20 and 21 give 20; threshold
                        // is one fifteenth of it, truncated, e.g. 1 for 20.
                        newIndex = (short)((value + newValue) / 2);
                        short threshold = (short)(newIndex / 15.0);
                        bool flag = false;
                        // Any label below threshold between the two ends blocks this bridge, and
                        // the search goes on to later positions.
                        for (int j = index; j < newIndexPosition; j++)
                        {
                            if (shapePointIndices[j] < threshold)
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            for (int k = index; k < newIndexPosition; k++)
                            {
                                // Only out-of-band labels are overwritten; band labels between the
                                // ends keep their values, and threshold here just holds the label
                                // being checked.
                                threshold = shapePointIndices[k];
                                if ((threshold < low) || (threshold > high))
                                {
                                    // k*step maps the buffer position back into the array: step 1
                                    // along a row starting at indexOffset, or step width down a
                                    // column starting at column x.
                                    indices[indexOffset + (k * step)] = newIndex;
                                }
                            }
                            // After one bridge, the outer loop moves on by one position rather
                            // than jumping past the bridged span.
                            break;
                        }
                    }

                    // maxLength limits how far past index a match is sought.
                    if ((newIndexPosition - index) >= maxLength)
                    {
                        break;
                    }
                }
                index++;
            }
        }

        /// <summary>
        /// Decides whether a convex hull looks four-sided. Edges joined at nearly straight vertices
        /// (inner angle within 5 degrees of pi) are merged into one side, and the side lengths are
        /// collected. Exactly four sides pass outright. With more, the four longest must make up at
        /// least 80% of the perimeter, the second longest must be at least 80% of the longest, and
        /// the fourth longest at least half of the third; fewer than four fail.
        /// </summary>
        private void CheckSideAngles(PointF[] points, out bool fineSideAngles)
        {
            #region definition of side angles

            // number of points in the shape
            int pointsCount = points.Length;

            // index of first point with normal angle
            int firstNormalAngleIndex = -1;

            // angle tolerance.
            // for side angles this angle will be 5 degrees
            // if angle is out of tolerance, line contains in different shape
            double angleTolerance = GeometryMath.DegreesToRadians(5.0);

            // previous length of line
            float previousSideLength = 0;

            // first search:
            // try to find index of the first point with normal angle
            for (int pointNum1 = 0; pointNum1 < pointsCount; pointNum1++)
            {
                // next point index
                int pointNum2 = pointNum1 == pointsCount - 1 ? 0 : pointNum1 + 1;

                // Neighbours wrap around the closed polygon: the next vertex after the last is 0,
                // and the previous vertex before 0 is the last.
                int pointNum3 = pointNum1 == 0 ? pointsCount - 1 : pointNum1 - 1;

                PointF point2 = points[pointNum2];
                PointF point3 = points[pointNum3];
                PointF point1 = points[pointNum1];

                // get angle of the point
                double angle = GeometryMath.GetInnerAngle(point1, point2, point3);

                // try to find index of the first point with normal angle
                double angleDiff = Math.Abs(angle - Math.PI);

                // This is the first real corner. The second pass starts just after it, so its
                // final iteration lands on this corner and closes any merged side still open.
                if (angleDiff > angleTolerance)
                {
                    firstNormalAngleIndex = pointNum1 + 1;

                    // get length of line
                    previousSideLength = GeometryMath.GetDistance(point1, point2);
                    break;
                }
            }



            #endregion

            #region calculation of side angles

            // current length of line
            float currentSideLength = 0;

            float perimeter = 0;

            // second search:
            // calculate side angles of the shape
            bool newSide = false;

            // Each entry added is a side length, with nearly collinear edges summed into one
            // entry.
            List<float> sideAngles = new List<float>();

            float sideLength = 0;

            for (int pointsNum = 0; pointsNum < pointsCount; pointsNum++)
            {
                // The double modulo keeps the index in range when no corner was found and the
                // start is -1: with 6 points, pointsNum 0 gives ((-1 % 6) + 6) % 6 = 5.
                int currentIndex = (((firstNormalAngleIndex + pointsNum) % pointsCount) + pointsCount) % pointsCount;

                int nextIndex = (currentIndex == (pointsCount - 1)) ? 0 : (currentIndex + 1);

                int previousIndex = (currentIndex == 0) ? (pointsCount - 1) : (currentIndex - 1);

                PointF point1 = points[nextIndex];
                PointF point2 = points[previousIndex];
                PointF point = points[currentIndex];

                // currentSideLength is the edge from this vertex to the next; perimeter sums every
                // edge once.
                currentSideLength = GeometryMath.GetDistance(point, point1);
                perimeter += currentSideLength;

                double angle = GeometryMath.GetInnerAngle(point, point1, point2);
                double diff = Math.Abs(angle - Math.PI);
                // A straight vertex joins the edge before it and the edge after it into one side;
                // e.g. for corner A, straight B, corner C, B starts a side of |AB| + |BC| and C
                // adds it to the list.
                if (diff <= angleTolerance)
                {
                    if (!newSide)
                    {
                        newSide = true;
                        sideLength = previousSideLength + currentSideLength;
                    }
                    else
                    {
                        sideLength += currentSideLength;
                    }
                }
                else if (newSide)
                {
                    newSide = false;
                    // A corner closes the merged side that ends at it.
                    sideAngles.Add(sideLength);
                    sideLength = 0;
                }
                else
                {
                    // A corner right after another corner adds the single edge between them.
                    sideAngles.Add(previousSideLength);
                }

                previousSideLength = currentSideLength;
            }
            #endregion

            #region checking of side angles

            // if side angles have less than 4 elements
            if (sideAngles.Count < 4)
            {
                // shape is wrong
                fineSideAngles = false;
                return;
            }

            // Exactly four sides pass without the proportion tests.
            if (sideAngles.Count == 4)
            {
                fineSideAngles = true;
                return;
            }

            // Sorted longest first, so entries 0 to 3 are the four longest sides.
            sideAngles.Sort();
            sideAngles.Reverse();

            float longestSidesLength = 0;
            for (int i = 0; i < 4; i++)
            {
                longestSidesLength = longestSidesLength + sideAngles[i];
            }
            // e.g. sides 100, 90, 50, 30 and 10 give 270 / 280 = 0.96, which is above 0.8.
            float longestSidesRatio = longestSidesLength / perimeter;
            if (longestSidesRatio < 0.8f)
            {
                fineSideAngles = false;
                return;
            }

            double tolerance1 = 0.2;
            double tolerance2 = 0.5;

            // Requires entry 1 to be at least 0.8 times entry 0, and entry 3 at least half of
            // entry 2; with 100, 90, 50, 30 the hull passes since 90 >= 80 and 50 - 30 = 20 <= 25.
            if (sideAngles[0] < sideAngles[1] * (1.0 - tolerance1) ||
                sideAngles[1] < sideAngles[0] * (1.0 - tolerance1) ||
                (sideAngles[2] - sideAngles[3]) > (sideAngles[2] * (1.0 - tolerance2)))
            {
                fineSideAngles = false;
                return;
            }

            fineSideAngles = true;

            #endregion
        }

        #endregion

        #endregion
    }
}
