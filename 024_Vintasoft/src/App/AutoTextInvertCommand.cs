using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace App
{
    /// <summary>
    /// Finds blocks in a black-white image using the given filters. The image is never modified,
    /// and results are read from Blocks after execution.
    /// </summary>
    class TextBlockDetectCommand : ProcessingCommandWithRegion
    {
        #region Fields

        static readonly ReadOnlyCollection<PixelFormat> pixelFormatSupported;

        List<ComponentFilter> filters = new List<ComponentFilter>();

        /// <summary>
        /// Cleared at the start of each run and again when the run is cancelled, so Blocks never
        /// holds results from an earlier run.
        /// </summary>
        List<DetectedBlock> foundRegions = new List<DetectedBlock>();

        double matchThreshold = 0.7;

        #endregion


        #region Constructors

        static TextBlockDetectCommand()
        {
            List<PixelFormat> pixelFormats = new List<PixelFormat>();
            pixelFormats.Add(PixelFormat.BlackWhite);
            pixelFormatSupported = pixelFormats.AsReadOnly();
        }

        internal TextBlockDetectCommand()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of command.
        /// </summary>
        public override string Name
        {
            get { return StringTable.ReadTextBlockDetectName(); }
        }

        /// <summary>
        /// Gets a value indicating whether this command can modify the source image.
        /// </summary>
        /// <value>
        /// <b>true</b> if this command can modify the source image; otherwise, <b>false</b>.
        /// </value>
        public override bool CanModifyImage
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a read-only collection of the pixel formats, which are supported by current processing command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return pixelFormatSupported;
            }
        }

        #endregion



        #region Methods

        internal List<ComponentFilter> Filters
        {
            get
            {
                return filters;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                filters = value;
            }
        }

        internal ReadOnlyCollection<DetectedBlock> Blocks
        {
            get
            {
                // Returns a read-only view of the live list, so it reflects the next run unless
                // the caller copies it.
                return foundRegions.AsReadOnly();
            }
        }

        internal double MatchThreshold
        {
            get
            {
                return matchThreshold;
            }
            set
            {
                // Clamps to the range 0..1; the value is passed to CreateBlock for each area.
                matchThreshold = Math.Max(0, Math.Min(1, value));
            }
        }

        /// <summary>
        /// Returns pixel format of command output image when a specified pixel format is used as input format.
        /// </summary>
        /// <param name="inputPixelFormat">Input pixel format.</param>
        /// <returns>
        /// Output pixel format of command.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // if input image pixel format is supported
            if (IsPixelFormatSupported(inputPixelFormat))
                // return output image pixel format
                return inputPixelFormat;
            // input image pixel format is not supported
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a deep copy of command, includes all properties and settings.
        /// </summary>
        /// <returns>
        /// The deep copy of command.
        /// </returns>
        public override object Clone()
        {
            // Filters are copied into a new list, and MatchThreshold is copied too.
            TextBlockDetectCommand cmd = new TextBlockDetectCommand();
            cmd.Filters = new List<ComponentFilter>(this.filters);
            cmd.MatchThreshold = this.matchThreshold;
            cmd.RegionOfInterest = this.RegionOfInterest;
            cmd.IsNested = this.IsNested;
            cmd.Results = this.Results;
            return cmd;
        }

        /// <summary>
        /// Processes the <i>image</i>.
        /// </summary>
        /// <param name="image">Image to process.</param>
        /// <returns>
        /// Always false, the image is not changed.
        /// </returns>
        /// <exception cref="ImageProcessingException">The error occurred during processing of image.</exception>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Without filters there is nothing to search for, so the run fails instead of
            // returning an empty result.
            if (filters == null || filters.Count == 0)
                throw new ImageProcessingException(StringTable.ReadFiltersNotSetText());
            int filterCount = filters.Count;

            foundRegions.Clear();

            bool isChanged;
            int width;
            int height;

            // stage #1

            BinaryMask wr = new BinaryMask();
            Rectangle safeRegionOfInterest = GetSafeRegionOfInterest(image);
            // The numbers 1 and 10 are the progress range for mask extraction. In this call,
            // isChanged signals cancellation, not a change to the image.
            wr.ExtractFromImage(image, safeRegionOfInterest, 1, 10, new EventHandler<ProgressEventArgs>(Canceled1), out isChanged);

            width = safeRegionOfInterest.Width;
            height = safeRegionOfInterest.Height;

            if (isChanged)
                // task cancelled
                return false;

            // stage #2
            List<ImageBounds>[] foundAreas = DetectAreas(filters, wr, 10, 20, new EventHandler<ProgressEventArgs>(Canceled1), out isChanged);

            // if task is cancelled
            if (isChanged)
                return false;

            // calculate count of all foundAreas
            int totalRegionCount = 0;
            for (int j = 0; j < filterCount; j++)
                totalRegionCount += foundAreas[j].Count;

            // With 79 areas, each area advances progress by exactly 1.
            float alreadyProcessed = 21;
            float progressStep = (100 - alreadyProcessed) / totalRegionCount;

            ShapeMask areaFoundMask = new ShapeMask(width, height);
            for (int filterIndex = 0; filterIndex < filterCount; filterIndex++)
            {
                ComponentFilter filter = filters[filterIndex];

                // if used filter supports negative finding
                if (filter.SupportNegativeSearch)
                {
                    // sort filter regions by width
                    foundAreas[filterIndex].Sort(new DescendingComparer());

                    for (int i = 0; i < foundAreas[filterIndex].Count; i++)
                    {
                        // get found area
                        ImageBounds area = foundAreas[filterIndex][i];

                        // update the progress
                        alreadyProcessed += progressStep;
                        if (!RaiseProgress(alreadyProcessed, true))
                        {
                            foundRegions.Clear();
                            return false;
                        }

                        // The coverage test applies only once at least one block has been found,
                        // because the mask is empty before that.
                        if (foundRegions.Count > 0)
                        {
                            int center = (area.Left + area.Right) / 2;
                            int areaRectX;
                            int areaRecty;

                            // get X and Y coordinates of area
                            if (area.Transposed)
                            {
                                areaRectX = area.Top;
                                areaRecty = center;
                            }
                            else
                            {
                                areaRectX = center;
                                areaRecty = area.Top;
                            }

                            // if area is covered by other found block
                            if (areaFoundMask.IsSet(areaRectX, areaRecty))
                                // skip this area
                                continue;
                        }

                        // direction of searching
                        wr.Transposed = area.Transposed;

                        // maximize found block
                        DetectedBlock r = filter.CreateBlock(wr, area, matchThreshold);

                        // if found
                        if (r != null)
                        {
                            if (area.Transposed)
                                // update the region
                                r.Normalize();

                            areaFoundMask.AddShape(r);

                            // add block into found block collection
                            foundRegions.Add(r);
                        }
                    }
                }
            }

            // find not "negative" filters
            for (int filterIndex = 0; filterIndex < filterCount; filterIndex++)
            {
                // get parameters
                ComponentFilter filter = filters[filterIndex];

                // if filter doesn't support negative searching
                if (!filter.SupportNegativeSearch)
                {
                    // find collection
                    ICollection<DetectedBlock> regions = filter.ExtractBlocks(wr);

                    // copy blocks into collection
                    foundRegions.AddRange(regions);
                }
            }

            // add offset of region of interest to found blocks
            if (safeRegionOfInterest.X > 0 || safeRegionOfInterest.Y > 0)
            {
                int recX = safeRegionOfInterest.X;
                int recY = safeRegionOfInterest.Y;
                for (int i = 0; i < foundRegions.Count; i++)
                    foundRegions[i].Offset(recX, recY);
            }

            // Always returns false, because this command only detects blocks and never changes
            // pixels.
            return false;
        }

        void Canceled1(object sender, ProgressEventArgs e)
        {
            if (!RaiseProgress(e.Progress, e.CanCancel))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Detects the areas.
        /// </summary>
        private List<ImageBounds>[] DetectAreas(List<ComponentFilter> filters, BinaryMask wr, double basePercent, double totalPercent, EventHandler<ProgressEventArgs> canceled1, out bool isChanged)
        {
            // obtain count of filters
            int filterCount = filters.Count;

            // create collection for found regions
            List<ImageBounds>[] foundAreas = new List<ImageBounds>[filterCount];
            for (int i = 0; i < filterCount; i++)
                foundAreas[i] = new List<ImageBounds>();

            // get the image size
            int height = wr.Height;
            int width = wr.Width;

            // find min and max length
            int minLength = width;
            int maxLength = 0;

            // find min steps
            int horizontalStep = int.MaxValue;
            int verticalStep = int.MaxValue;

            bool hFind = false;
            bool vFind = false;

            for (int i = 0; i < filterCount; i++)
            {
                ComponentFilter f = filters[i];
                if (f.SupportNegativeSearch)
                {
                    // find min one
                    if (f.MinLength < minLength)
                        minLength = f.MinLength;

                    // find max one
                    if (f.MaxLength > maxLength)
                        maxLength = f.MaxLength;

                    if (f.SearchHorizontal)
                    {
                        hFind = true;
                        int step = f.HorizontalStep;
                        if (step < horizontalStep)
                            horizontalStep = step;
                    }

                    if (f.SearchVertical)
                    {
                        vFind = true;
                        int step = f.VerticalStep;
                        if (step < verticalStep)
                            verticalStep = step;
                    }
                }
            }

            // if nothing is recognized
            if (!hFind && !vFind)
            {
                // return empty collection
                isChanged = false;
                // With no negative-search filter, every list stays empty.
                return foundAreas;
            }

            // call function to search and collect into collection
            if (hFind)
            {
                // A step of 0 or less would never advance the scan loop, so it is raised to 1.
                if (horizontalStep <= 0)
                    horizontalStep = 1;

                // A run cannot be longer than a line, so the maximum is limited to the width here
                // and to the height for the vertical pass.
                int hMaxLength = maxLength;
                if (hMaxLength > width)
                    hMaxLength = width;

                double ratio = 0.02;
                // Returns null when cancelled; the caller checks isChanged before using the
                // result.
                CollectionHorisontal(false, filters, wr, horizontalStep, minLength, hMaxLength, ratio, foundAreas, basePercent, totalPercent, canceled1, out isChanged);
                if (isChanged)
                    return null;
            }

            // call function to search and collect into collection
            if (vFind)
            {
                if (verticalStep <= 0)
                    verticalStep = 1;

                if (maxLength > height)
                    maxLength = height;

                double ratio = 0.02;
                CollectionHorisontal(true, filters, wr, verticalStep, minLength, maxLength, ratio, foundAreas, basePercent, totalPercent, canceled1, out isChanged);
                if (isChanged)
                    return null;
            }

            // return collection
            isChanged = false;
            return foundAreas;
        }

        /// <summary>
        /// Builds the collection of areas.
        /// </summary>
        private void CollectionHorisontal(bool firstSearchV, List<ComponentFilter> filters, BinaryMask dx, int step, int minLength, int maxLength, double ratio, List<ImageBounds>[] foundRects, double basePercent, double totalPercent, EventHandler<ProgressEventArgs> OnProgress, out bool isChanged)
        {
            // set the search direction
            dx.Transposed = firstSearchV;

            // obtain count of filters
            int filterCount = filters.Count;

            // get count of lines
            int lineCount = dx.Height;
            // get length of line
            int lineLength = dx.Width;
            // create forming arrays
            int[] ds = new int[lineLength];
            int[] dt = new int[lineLength];
            double progressRange = totalPercent - basePercent;
            double pos = basePercent;

            // For example, a 10-point range with step 4 over 200 lines gives 0.2 per scanned line.
            double progressStep = progressRange * step / lineCount;
            int percent = (int)pos;

            // Starts at step/2 so the sampled lines fall in the middle of each band; with step 4
            // the lines are 2, 6, 10 and so on.
            for (int x = step / 2; x < lineCount; x += step)
            {
                // scan image
                int totLengs;
                dx.FindRunsInto(x, 0, lineLength, minLength, maxLength, ratio, ds, dt, out totLengs);

                // iterate all filters
                for (int j = 0; j < filterCount; j++)
                {
                    ComponentFilter finder = filters[j];
                    if (finder.SupportNegativeSearch)
                    {
                        // if searcher is correct
                        if (firstSearchV ? finder.SearchVertical : finder.SearchHorizontal)
                        {
                            int minRun = finder.MinLength;
                            int maxRun = finder.MaxLength;
                            for (int i = 0; i < totLengs; i++)
                            {
                                // if length of a new line is in the bounds
                                int ln = dt[i];
                                if ((ln >= minRun) && (ln <= maxRun))
                                {
                                    // build a small area
                                    ImageBounds r = new ImageBounds(ds[i], x, ds[i] + ln - 1, x);

                                    // convert to the coordinates of an area
                                    ImageBounds area = finder.ExtractComponent(dx, r);

                                    // if correct
                                    if (area != null)
                                    {
                                        // set direction of search
                                        area.SetMarked(firstSearchV);

                                        // add to the collection
                                        foundRects[j].Add(area);
                                    }
                                }
                            }
                        }
                    }
                }
                if (OnProgress != null)
                {
                    pos = pos + progressStep;
                    // Reports only when the whole percentage changes, which limits how often the
                    // callback is invoked.
                    if ((int)pos > percent)
                    {
                        ProgressEventArgs arg = new ProgressEventArgs((int)pos, true);
                        OnProgress(this, arg);

                        percent = (int)pos;

                        if (arg.Cancel)
                        {
                            isChanged = true;
                            return;
                        }
                    }
                }
            }

            isChanged = false;
        }


        /// <summary>
        /// A comparer for use with <see cref="ImageBounds"/> for sorting by width in descending order.
        /// </summary>
        private class DescendingComparer : IComparer<ImageBounds>
        {
            /// <summary>
            /// Performs a comparison of two <see cref="ImageBounds"/> objects.
            /// </summary>
            /// <param name="x">The first <see cref="ImageBounds"/> object to compare.</param>
            /// <param name="y">The second <see cref="ImageBounds"/> object to compare.</param>
            /// <returns>
            /// Value indicating result of the comparison.
            /// </returns>
            public int Compare(ImageBounds x, ImageBounds y)
            {
                // Subtracting widths sorts wider bounds first; the values cannot overflow because
                // widths are not negative.
                return y.Width - x.Width;
            }

        }

        #endregion

    }



    partial class ComponentFilter
    {
        #region Fields

        bool supportNegativeSearch = false;

        int lineWidth;

        int lineLength;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentFilter" /> class.
        /// </summary>
        internal ComponentFilter()
        {
            this.supportNegativeSearch = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentFilter" /> class.
        /// </summary>
        /// <param name="lineWidth">Minimum length.</param>
        /// <param name="lineLength">Maximum length.</param>
        internal ComponentFilter(int lineWidth, int lineLength)
        {
            // A filter built this way supports negative search; it requires 0 <= lineWidth <=
            // lineLength.
            if (lineWidth < 0)
                throw new ArgumentOutOfRangeException(StringTable.ReadWidthRangeText());
            if (lineLength < 0)
                throw new ArgumentOutOfRangeException(StringTable.ReadLengthRangeText());
            if (lineLength < lineWidth)
                throw new ArgumentOutOfRangeException(StringTable.ReadLengthRangeText());

            this.supportNegativeSearch = true;
            this.lineWidth = lineWidth;
            this.lineLength = lineLength;
        }

        #endregion

    }



    class DetectedBlock
    {
        /// <summary>
        /// Gets the graphics path of this instance.
        /// </summary>
        /// <returns></returns>
        internal virtual GraphicsPath ToGraphicsPath()
        {
            // Combines the outlines of all parts without joining them, so a block with no parts
            // gives an empty path.
            GraphicsPath res = new GraphicsPath();
            ShapeGeometry[] bs = GetParts();
            for (int i = 0; i < bs.Length; i++)
                res.AddPath(bs[i].ToPath(), false);
            return res;
        }

        /// <summary>
        /// Draws this instance.
        /// </summary>
        internal virtual void Draw(Graphics gr, Brush br)
        {
        }

        /// <summary>
        /// Moves this instance by the specified offset.
        /// </summary>
        internal virtual void Offset(int dx, int dy)
        {
        }

        internal virtual double Score { get; set; }

        internal virtual void Normalize()
        {
        }

        /// <summary>
        /// Gets the parts.
        /// </summary>
        /// <returns></returns>
        internal virtual ShapeGeometry[] GetParts()
        {
            return new ShapeGeometry[0];
        }
    }
}
