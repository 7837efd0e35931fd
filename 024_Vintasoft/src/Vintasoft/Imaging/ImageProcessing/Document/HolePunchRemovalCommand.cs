using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using App;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Document;
using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
    using Color = System.Drawing.Color;
    /// <summary>
    /// Removing hole punches from the image.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class HolePunchRemovalCommand : ProcessingCommandWithRegion
    {

        #region Fields

        private static ReadOnlyCollection<PixelFormat> supportedPixelFormats;
        private bool cancelCommand;
        private Color fillColor = Color.Empty;
        private bool fillColorAutoDetection = true;
        private int minHoleSize = 20;
        private int maxHoleSize = 100;
        private HolePunchLocation holePunchLocation = HolePunchLocation.Left;


        #region For internal use

        private int outputImageIndex;

        #endregion

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="HolePunchRemovalCommand"/> class.
        /// </summary>
        static HolePunchRemovalCommand()
        {
            // create supported pixel formats collection
            List<PixelFormat> supportedFormats = new List<PixelFormat>();
            supportedFormats.Add(Vintasoft.Imaging.PixelFormat.BlackWhite);
            supportedFormats.Add(Vintasoft.Imaging.PixelFormat.Indexed1);
            supportedFormats.Add(Vintasoft.Imaging.PixelFormat.Indexed4);
            supportedFormats.Add(Vintasoft.Imaging.PixelFormat.Gray8);
            supportedFormats.Add(Vintasoft.Imaging.PixelFormat.Indexed8);
            supportedFormats.Add(Vintasoft.Imaging.PixelFormat.Gray16);
            supportedFormats.Add(Vintasoft.Imaging.PixelFormat.Bgr24);
            supportedFormats.Add(Vintasoft.Imaging.PixelFormat.Bgr48);
            supportedFormats.Add(Vintasoft.Imaging.PixelFormat.Bgr32);
            supportedFormats.Add(Vintasoft.Imaging.PixelFormat.Bgra32);
            supportedFormats.Add(Vintasoft.Imaging.PixelFormat.Bgra64);

            // create collection of supported pixel formats
            supportedPixelFormats = supportedFormats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HolePunchRemovalCommand"/> class.
        /// </summary>
        public HolePunchRemovalCommand()
        {
            System.ComponentModel.LicenseManager.Validate(GetType());
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.ReadText2008Len36();
            }
        }

        /// <summary>
        /// Gets the collection of input pixel formats that
        /// are supported by the <see cref="HolePunchRemovalCommand"/> class.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets the color for filling of hole punches.
        /// </summary>
        [DefaultValue(typeof(Color), "0, 0, 0, 0")]
        [Description("Color for filling of hole punches.")]
        public Color FillColor
        {
            get
            {
                return fillColor;
            }
            set
            {
                if (fillColorAutoDetection)
                    throw new InvalidOperationException(StringTable.ReadText620Len152());
                fillColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether color for filling of hole punches should be detected automatically.
        /// </summary>
        [DefaultValue(true)]
        [Description("Indicates whether color for filling of hole punches is detected automatically.")]
        public bool FillColorAutoDetection
        {
            get
            {
                return fillColorAutoDetection;
            }
            set
            {
                fillColorAutoDetection = value;
            }
        }

        /// <summary>
        /// Gets or sets a minimum size of hole in pixels.
        /// </summary>
        /// <remarks>
        /// Default value is 20.
        /// Minimum value is 6.
        /// Maximum value is 400.
        /// </remarks>
        [Description("Minimum size, in pixels, of the holes to be removed.\r\nValid values are from 6 to 400.")]
        [DefaultValue(20)]
        public int MinHoleSize
        {
            get
            {
                return minHoleSize;
            }
            set
            {
                minHoleSize = Math.Max(6, Math.Min(400, value));
            }
        }

        /// <summary>
        /// Gets or sets a maximum size of hole in pixels.
        /// </summary>
        /// <remarks>
        /// Default value is 100.
        /// Minimum value is 6.
        /// Maximum value is 600.
        /// </remarks>
        [Description("Maximum size, in pixels, of the holes to be removed.\r\nValid values are from 6 to 600.")]
        [DefaultValue(100)]
        public int MaxHoleSize
        {
            get
            {
                return maxHoleSize;
            }
            set
            {
                maxHoleSize = Math.Max(6, Math.Min(600, value));
            }
        }

        /// <summary>
        /// Gets or sets a location of holes to remove.
        /// </summary>
        /// <remarks>
        /// Default values is <see cref="HolePunchLocation.Left"/>.
        /// </remarks>
        [DefaultValue(Vintasoft.Imaging.ImageProcessing.Document.HolePunchLocation.Left)]
        [Description("Location of the hole punches to remove.")]
        public HolePunchLocation HolePunchLocation
        {
            get
            {
                return holePunchLocation;
            }
            set
            {
                holePunchLocation = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the sequence number.
        /// </summary>
        internal int GetSequenceNumber()
        {
            return outputImageIndex;
        }

        /// <summary>
        /// Sets the sequence number.
        /// </summary>
        /// <param name="value">The sequence number.</param>
        internal void SetSequenceNumber(int value)
        {
            outputImageIndex = value;
        }

        /// <summary>
        /// Gets a pixel format of the output image that will be created
        /// after the image processing command is applied to the image with the specified pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of input image.</param>
        /// <returns>
        /// A pixel format of the output image that will be created
        /// after the image processing command is applied
        /// to the image with the specified pixel format
        /// or
        /// <see cref="Vintasoft.Imaging.PixelFormat.Undefined"/>, if the command will return an image with undefined pixel format.
        /// </returns>
        public override Vintasoft.Imaging.PixelFormat GetOutputPixelFormat(Vintasoft.Imaging.PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return Vintasoft.Imaging.PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current
        /// <see cref="HolePunchRemovalCommand"/> object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this <see cref="HolePunchRemovalCommand"/>.
        /// </returns>
        public override object Clone()
        {
            HolePunchRemovalCommand command = new HolePunchRemovalCommand();
            command.RegionOfInterest = RegionOfInterest;
            command.IsNested = IsNested;
            command.Results = Results;

            command.fillColor = fillColor;
            command.FillColorAutoDetection = FillColorAutoDetection;
            command.HolePunchLocation = HolePunchLocation;
            command.MaxHoleSize = MaxHoleSize;
            command.MinHoleSize = MinHoleSize;

            return command;
        }

        /// <summary>
        /// Processing of the image.
        /// </summary>
        /// <param name="image">Processed image.</param>
        /// <returns>
        /// <b>True</b> if image processing is successful;
        /// otherwise, <b>false</b>.
        /// </returns>
        /// <remarks>
        /// In this method the image is processed in place (source image will be changed).
        /// </remarks>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            cancelCommand = false;

            // MinHoleSize and MaxHoleSize are clamped independently, so a caller can set a minimum
            // above the maximum; the pair is only checked here, when the command runs.
            if (maxHoleSize < minHoleSize)
                throw new ImageProcessingException(ResourceStrings.PrimaryText);



            #region find image region for searching the circle objects

            #region check ROI size

            // Each edge strip is a quarter of the ROI; for an ROI 2000 wide and 2800 high the side
            // strips are 500 pixels wide and the top and bottom strips are 700 pixels high.
            System.Drawing.Rectangle rectangle = GetSafeRegionOfInterest(image);

            int roiX = rectangle.X;
            int roiY = rectangle.Y;

            int roiWidth = rectangle.Width;
            int roiHeight = rectangle.Height;

            // find ROI sizes
            int sizeInPersentage = roiWidth / 4;
            int sizeInPersentageY = roiHeight / 4;

            // find left and right rectangle coordinates
            int startLeftX = roiX + sizeInPersentage;
            int endRightX = roiX + roiWidth - sizeInPersentage;

            // find top and bottom rectangle coordinates
            int startTopY = roiY + sizeInPersentageY;
            int endBottomY = roiY + roiHeight - sizeInPersentageY;

            #endregion


            #region find search rectangles sizes


            // central rectangle with sizes correspond to ROI using start coordinates
            Rectangle searchRectangleMain = new Rectangle(
                startLeftX,
                startTopY,
                roiWidth - (2 * sizeInPersentage),
                roiHeight - (2 * sizeInPersentageY));

            // left rectangle
            Rectangle searchRectangleLeft = new Rectangle(
                roiX,
                roiY,
                sizeInPersentage,
                roiHeight);

            // top rectangle
            Rectangle searchRectangleTop = new Rectangle(
                roiX,
                roiY,
                roiWidth,
                sizeInPersentageY);

            // right rectangle
            Rectangle searchRectangleRight = new Rectangle(
                endRightX,
                roiY,
                sizeInPersentage,
                roiHeight);

            // bottom rectangle
            Rectangle searchRectangleBottom = new Rectangle(
                roiX,
                endBottomY,
                roiWidth,
                sizeInPersentageY);

            #endregion


            // Set when the location is a combination of edges; the whole ROI is then searched and
            // found holes are filtered by edge afterwards.
            bool isMainRectSearch = false;

            switch (HolePunchLocation)
            {
                case HolePunchLocation.Left:
                    rectangle = searchRectangleLeft;
                    break;
                case HolePunchLocation.Right:
                    rectangle = searchRectangleRight;
                    break;
                case HolePunchLocation.Top:
                    rectangle = searchRectangleTop;
                    break;
                case HolePunchLocation.Bottom:
                    rectangle = searchRectangleBottom;
                    break;

                // Undefined leaves the rectangle as the whole ROI, so holes are searched
                // everywhere and no edge filtering is applied.
                case HolePunchLocation.Undefined:
                    break;

                case HolePunchLocation.Left | HolePunchLocation.Right:
                default:
                    isMainRectSearch = true;
                    break;
            }

            #endregion

            #region find hole punces

            // A ROI narrower than 4 pixels gives strips of 0 width, so the command reports failure
            // instead of running detection on an empty region.
            if (rectangle.Width <= 1 || rectangle.Height <= 1)
                return false;

            // create command, which tries find hole punches by user settings
            TextBlockDetectCommand holePunchCommand = new TextBlockDetectCommand();
            holePunchCommand.IsNested = true;

            holePunchCommand.RegionOfInterest = new RegionOfInterest(rectangle);

            // fill hole punch size list
            List<ComponentFilter> sizes = new List<ComponentFilter>();
            // The detector takes half the configured sizes; the default 20..100 becomes 10..50.
            sizes.Add(new RectangleDetector(minHoleSize / 2, maxHoleSize / 2));

            holePunchCommand.Filters = sizes;

            holePunchCommand.Canceled += holePunchCommand_Canceled;
            // Detection only runs on a 1-bit image, so any other format is first binarized into a
            // temporary copy and the source image stays untouched until filling.
            if (image.PixelFormat == PixelFormat.BlackWhite)
            {
                holePunchCommand.Progress += holePunchCommand_Progress;
                holePunchCommand.ExecuteInPlace(image);
            }
            else
            {
                // convert image to black/white format and execute search command
                ChangePixelFormatToBlackWhiteCommand blackWhiteCommand = new ChangePixelFormatToBlackWhiteCommand(BinarizationMode.Halftone);
                blackWhiteCommand.IsNested = true;
                blackWhiteCommand.Progress += blackWhiteCommand_Progress;
                blackWhiteCommand.Canceled += blackWhiteCommand_Canceled;
                VintasoftImage imageBlackWhite = blackWhiteCommand.Execute(image);
                try
                {
                    // Binarization may be cancelled through its Canceled event; the temporary
                    // image is still disposed by the finally block.
                    if (cancelCommand)
                        return false;

                    // The binarized search reports into the 10..20 percent band, after
                    // binarization used 0..10.
                    holePunchCommand.Progress += holePunchSaveCommand_Progress;
                    holePunchCommand.ExecuteInPlace(imageBlackWhite);
                }
                finally
                {
                    if (imageBlackWhite != null)
                        imageBlackWhite.Dispose();
                }
            }

            // Any nested command that raised Canceled sets this flag, and the method then returns
            // false without painting.
            if (cancelCommand)
                return false;

            ReadOnlyCollection<DetectedBlock> holePunches = holePunchCommand.Blocks;

            if (holePunches.Count == 0)
                return false;

            #endregion

            #region check location of found circle objects

            ReadOnlyCollection<DetectedBlock> actualHoles;

            // if user need to remove only one location
            if ((HolePunchLocation & HolePunchLocation.Undefined) == 0 && isMainRectSearch != false)
            {
                #region if hole punce search operation was not aplplied for middle rectangle
                List<DetectedBlock> actualHolePunches = new List<DetectedBlock>();

                // iterage all hole punces
                for (int i = 0; i < holePunches.Count; i++)
                {
                    // get hole punch
                    HoleShape currentHolePunch = holePunches[i] as HoleShape;
                    if (currentHolePunch != null)
                    {
                        bool insertHole = false;

                        // get area of current hole punch
                        Rectangle holeRect = currentHolePunch.GetLocalArea();

                        // check, doest hole putch instersects area of search rectangle
                        if (!searchRectangleMain.IntersectsWith(holeRect))
                        {
                            // check, that hole punch has dimensions and area as for simple hole punch
                            if (
                                ((int)HolePunchLocation & 1) > 0 && searchRectangleLeft.Contains(holeRect) ||
                                ((int)HolePunchLocation & 2) > 0 && searchRectangleRight.Contains(holeRect) ||
                                ((int)HolePunchLocation & 4) > 0 && searchRectangleTop.Contains(holeRect) ||
                                ((int)HolePunchLocation & 8) > 0 && searchRectangleBottom.Contains(holeRect))
                            {
                                insertHole = true;
                            }
                        }

                        if (insertHole)
                        {
                            actualHolePunches.Add(holePunches[i]);
                        }
                    }
                }

                actualHoles = actualHolePunches.AsReadOnly();
                #endregion
            }
            else
            {
                actualHoles = holePunches;
            }

            // With a single hole there is nothing to compare, so grouping by width is skipped.
            if (actualHoles.Count > 1)
            {
                actualHoles = GetOptimalHolePunchCollection(actualHoles);
            }

            #endregion

            #region Find fill color

            ColorBase fillVintasoftColor = null;

            // check, if need to autodetect fill color
            if (FillColorAutoDetection)
            {
                // if palette has black/white indexed format
                if (image.Palette.IsBlackWhite)
                    fillVintasoftColor = new IndexedColor(new Palette(image.Palette), 1);
                else if (image.Palette.IsBlackWhiteInverted)
                    fillVintasoftColor = new IndexedColor(new Palette(image.Palette), 0);
                else
                {
                    // get fill color of corrected
                    GetBackgroundColorCommand findFillColor = new GetBackgroundColorCommand();
                    findFillColor.IsNested = true;
                    findFillColor.Canceled += findFillColor_Canceled;
                    findFillColor.ExecuteInPlace(image);

                    if (cancelCommand)
                        return false;

                    // Indexed formats need a palette index, while formats above 8 bits per pixel
                    // take a direct color; white is the fallback when no background is found.
                    switch (image.PixelFormat)
                    {
                        case Imaging.PixelFormat.Indexed1:
                        case Imaging.PixelFormat.Indexed4:
                        case Imaging.PixelFormat.Gray8:
                        case Imaging.PixelFormat.Indexed8:
                            // get indexed fill color
                            if (findFillColor.IsBackgroundColorFound)
                            {
                                fillVintasoftColor = new IndexedColor(new Palette(image.Palette), findFillColor.BackgroundColorIndex);
                            }
                            else
                            {
                                // if fill color was not found set it to white
                                fillVintasoftColor = new IndexedColor(new Palette(image.Palette), new Argb32Color(Color.White));
                            }
                            break;
                        // if bits per pixel is more than 8
                        case Imaging.PixelFormat.Gray16:
                        case Imaging.PixelFormat.Bgr24:
                        case Imaging.PixelFormat.Bgr32:
                        case Imaging.PixelFormat.Bgra32:
                        case Imaging.PixelFormat.Bgr48:
                        case Imaging.PixelFormat.Bgra64:
                            if (findFillColor.IsBackgroundColorFound)
                                fillVintasoftColor = new Argb32Color(findFillColor.BackgroundColor);
                            else
                                fillVintasoftColor = new Argb32Color(Color.White);
                            break;
                    }
                }

                // convert vintasoft color to color
                fillColor = fillVintasoftColor.ToColor();
            }
            else
            {
                fillVintasoftColor = new Argb32Color(FillColor);
                // if bits per pixel is less than or equal to 8 bit create indexed color
                if (image.BitsPerPixel <= 8)
                    fillVintasoftColor = new IndexedColor(image.Palette, fillVintasoftColor);
            }

            #endregion

            #region fill found hole punches

            // create command, which tries fill test punches using found fill color
            HalftoneRemover commandFill = new HalftoneRemover(fillVintasoftColor);
            commandFill.IsNested = true;

            commandFill.SetSegments(actualHoles);
            // Filling is limited to the search rectangle, so only the chosen strips or ROI are
            // painted.
            commandFill.RegionOfInterest = new RegionOfInterest(rectangle);
            commandFill.Progress += new EventHandler<ImageProcessingProgressEventArgs>(commandFill_Progress);
            commandFill.Canceled += new EventHandler<ImageProcessingCanceledEventArgs>(commandFill_Canceled);
            // The fill pass reports into the 20..100 percent band of overall progress.
            bool executeResult = commandFill.ExecuteInPlace(image);

            if (cancelCommand)
                return false;

            return executeResult;
            #endregion
        }

        #region Work with collection of hole punches
        /// <summary>
        /// Returns optimal collection of hole punches.
        /// </summary>
        /// <param name="holePunches">Collection of hole punches.</param>
        private ReadOnlyCollection<DetectedBlock> GetOptimalHolePunchCollection(ReadOnlyCollection<DetectedBlock> holePunches)
        {
            // output collection
            List<DetectedBlock> outputValues = new List<DetectedBlock>();

            // hole punces count
            int itCount = holePunches.Count;

            // collection of width
            List<int> widthes = new List<int>();
            // collection of count of same sizes
            List<int> tupleCount = new List<int>();
            // collection, which containt list of hole punces with same sizes
            Dictionary<int, List<DetectedBlock>> dictWidth = new Dictionary<int, List<DetectedBlock>>();

            // iterate all hole punces
            for (int i = 0; i < itCount; i++)
            {
                // get width of current hole punce
                int currentWidth = (holePunches[i] as HoleShape).GetLocalArea().Width;
                // inaccuracy in 30%
                int inaccuracy = (int)(currentWidth * 0.3);

                bool sameElement = false;
                // find samw elements in width collection
                for (int j = 0; j < widthes.Count; j++)
                {
                    // if current holp punce has same width with 30% inaccuracy
                    if (Math.Abs(widthes[j] - currentWidth) <= inaccuracy)
                    {
                        sameElement = true;
                        tupleCount[j]++;
                        // The dictionary is keyed by the first width that started each group, not
                        // by an average of its members.
                        dictWidth[widthes[j]].Add(holePunches[i]);
                        break;
                    }
                }

                if (!sameElement)
                {
                    widthes.Add(currentWidth);
                    tupleCount.Add(1);
                    dictWidth[currentWidth] = new List<DetectedBlock>();
                    dictWidth[currentWidth].Add(holePunches[i]);
                }
            }

            // find needed width
            int findWidth = 0;
            // Two candidates are tracked: the widest group of all, and the widest group holding at
            // least two holes; -1 means none was found.
            int findedDiffHoles = -1;

            int findWidthThree = 0;

            int findedDiffHolesTwo = -1;

            // needed result
            int neededWidth;


            // iterate all widthes
            for (int i = 0; i < widthes.Count; i++)
            {
                int currentSize = widthes[i];

                if (tupleCount[i] > 1)
                {
                    if (currentSize > findWidthThree)
                    {
                        findWidthThree = currentSize;
                        findedDiffHolesTwo = i;
                    }
                }

                if (currentSize > findWidth)
                {
                    findWidth = currentSize;
                    findedDiffHoles = i;
                }
            }

            // When the widest group itself has several holes, both candidates are the same and it
            // is chosen directly.
            if (findedDiffHoles == findedDiffHolesTwo)
            {
                neededWidth = findWidth;
            }
            else
            {
                // if maximum width is a one hole punch
                if (findedDiffHolesTwo == -1)
                {
                    neededWidth = findWidth;
                }
                else if (tupleCount[findedDiffHolesTwo] > 5)
                {
                    // if there more than one hole punches with same sizes, need to omit individual hole punch CR000014204
                    neededWidth = findWidthThree;
                }
                else
                {

                    // Otherwise the single widest hole competes with the repeated group: its Score
                    // is compared with the group's average Score, and the higher value wins.
                    double firstDeviation = dictWidth[findWidth][0].Score;
                    double secondDeviation = 0;

                    for (int i = 0; i < dictWidth[findWidthThree].Count; i++)
                    {
                        secondDeviation += dictWidth[findWidthThree][i].Score;
                    }

                    double averageSeconDeviation = secondDeviation / dictWidth[findWidthThree].Count;

                    if (firstDeviation > averageSeconDeviation)
                    {
                        neededWidth = findWidth;
                    }
                    else
                    {
                        neededWidth = findWidthThree;
                    }
                }
            }

            #region iterate all avaliable sizes
            for (int i = 0; i < widthes.Count; i++)
            {
                // need to find only needed element
                if (widthes[i] == neededWidth)
                {
                    outputValues.AddRange(dictWidth[widthes[i]]);
                    break;
                }
            }
            #endregion
            return outputValues.AsReadOnly();
        }
        #endregion

        #region holePunchCommand event handlers

        /// <summary>
        /// Handles the Progress event of the holePunchCommand control.
        /// </summary>
        private void holePunchCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Detection on an image already in black/white format maps to 0..20 percent of overall
            // progress.
            e.Cancel = !RaiseProgress(0.2f * e.Progress, e.CanCancel);
        }

        /// <summary>
        /// Handles the Progress event of the holePunchCommand control when the binarized image is searched.
        /// </summary>
        private void holePunchSaveCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Offset 10 follows binarization, which used the first 10 percent.
            e.Cancel = !RaiseProgress(10 + 0.1f * e.Progress, e.CanCancel);
        }

        /// <summary>
        /// Handles the Canceled event of the holePunchCommand control.
        /// </summary>
        private void holePunchCommand_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            cancelCommand = true;
        }

        #endregion

        #region commandFill event handlers

        /// <summary>
        /// Handles the Progress event of the commandFill control.
        /// </summary>
        private void commandFill_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            e.Cancel = !RaiseProgress(20 + 0.8f * e.Progress, e.CanCancel);
        }

        /// <summary>
        /// Handles the Canceled event of the commandFill control.
        /// </summary>
        void commandFill_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            cancelCommand = true;
        }

        #endregion

        #region blackWhiteCommand event handlers

        /// <summary>
        /// Handles the Progress event of the blackWhiteCommand control.
        /// </summary>
        void blackWhiteCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Binarization takes the first 10 percent of overall progress.
            e.Cancel = !RaiseProgress(0.1f * e.Progress, e.CanCancel);
        }

        /// <summary>
        /// Handles the Canceled event of the blackWhiteCommand control.
        /// </summary>
        void blackWhiteCommand_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            cancelCommand = true;
        }

        #endregion

        #region findFillColor event handlers

        /// <summary>
        /// Handles the Canceled event of the findFillColor control.
        /// </summary>
        void findFillColor_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            cancelCommand = true;
        }


        #endregion

        #endregion
    }
}
