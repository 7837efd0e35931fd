using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Drawing;
using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
	/// Provides base implementation for the image processing command, 
    /// which can process rectangular region of image.
	/// </summary>
    /// <example>
    /// If you need to use specified region of the image, you can set the <see cref="RegionOfInterest"/> property
    /// (by default the <see cref="RegionOfInterest"/> value has <see cref="RegionOfInterest.IsEmpty"/> equal to <b>true</b>, which means that command is ignoring the region feature):
    /// <code source="..\..\..\Source\DemosCS\Imaging\ImageProcessing\ImageProcessingCommands.cs" region="ProcessingCommandWithRegion" lang="cs" title="C#: ProcessingCommandWithRegion" />
    /// <code source="..\..\..\Source\DemosVB\Imaging\ImageProcessing\ImageProcessingCommands.vb" region="ProcessingCommandWithRegion" lang="vb" title="VB.NET: ProcessingCommandWithRegion" />
    /// 
    /// If you need to process the multi-resolutional image (image in which one image frame
    /// contains its multi-resolutional version) you can set the <see cref="ProcessingCommandBase.FrameNumber"/> property and
    /// to get the desired image resolution you can use the <see cref="VintasoftImage.DataIndex"/> property:
    /// <code source="..\..\..\Source\DemosCS\Imaging\ImageProcessing\ImageProcessingCommands.cs" region="ProcessingCommandWithRegion_mr" lang="cs" title="C#: ProcessingCommandWithRegion" />
    /// <code source="..\..\..\Source\DemosVB\Imaging\ImageProcessing\ImageProcessingCommands.vb" region="ProcessingCommandWithRegion_mr" lang="vb" title="VB.NET: ProcessingCommandWithRegion" />
    /// </example>
    public abstract class ProcessingCommandWithRegion : ProcessingCommandBase
    {

        #region Fields

        /// <summary>
        /// Rectangular region of image which must be processed by the image processing command.
        /// </summary>
        RegionOfInterest _regionOfInterest = new RegionOfInterest();

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingCommandWithRegion"/> class.
        /// </summary>
        protected ProcessingCommandWithRegion()
            : base()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Rectangular region of the image which must be processed by the image processing command.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(RegionOfInterest), "0, 0, 0, 0")]
        [System.ComponentModel.Description("Region of the image which should be processed by the image processing command.")]
        public RegionOfInterest RegionOfInterest
        {
            get
            {
                return _regionOfInterest;
            }
            set
            {
                if (value != null)
                {
                    // Negative coordinates or sizes are rejected here. Zero sizes are allowed, and
                    // a region with both sizes zero means the whole image.
                    if (value.X < 0 || value.Y < 0 || value.Width < 0 || value.Height < 0)
                        throw new ImageProcessingException(
                            string.Format(CultureInfo.InvariantCulture, SR.GetString("CommandPropertyHasIncorrectValue"), this.Name, "RegionOfInterest"));

                    _regionOfInterest = value;
                }
                else
                {
                    // A null value is replaced by an empty region, so the getter never returns
                    // null.
                    _regionOfInterest = new RegionOfInterest();
                }
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Copies content of this processing command to another processing command.
        /// </summary>
        /// <param name="command">The processing command.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            // The cast throws if the target command is not a ProcessingCommandWithRegion.
            base.CopyTo(command);
            ProcessingCommandWithRegion originalCommand =
                (ProcessingCommandWithRegion)command;

            // The region is cloned so the two commands do not share one mutable object. Assigning
            // through the setter also runs its negative-value checks again.
            originalCommand.RegionOfInterest =
                (RegionOfInterest)RegionOfInterest.Clone();   
        }

        #endregion


        #region PROTECTED

        /// <summary>
        /// Returns the safe region of interest of specified image.
        /// </summary>
        /// <param name="sourceImage">The source image.</param>
        /// <returns>Safe rectangle of the image which must be processed by the image processing command and
        /// which is lied inside of image rectangle.</returns>
        protected System.Drawing.Rectangle GetSafeRegionOfInterest(VintasoftImage sourceImage)
        {
            return GetSafeRegionOfInterest(sourceImage.Width, sourceImage.Height);
        }

        /// <summary>
        /// Returns the safe region of interest of image, which width and height are specified.
        /// </summary>
        /// <param name="imageWidth">Width of image.</param>
        /// <param name="imageHeight">Height of image.</param>
        /// <returns>Safe rectangle of the image which must be processed by the image processing command and
        /// which is lied inside of image rectangle.</returns>
        protected System.Drawing.Rectangle GetSafeRegionOfInterest(int imageWidth, int imageHeight)
        {
            // get region of interest 
            int roiWidth = RegionOfInterest.Width;
            // Only a region with both width and height zero counts as the default here. If just
            // one of them is zero, the else branch throws.
            int roiHeight = RegionOfInterest.Height;

            // if ROI is default
            if (roiWidth == 0 && roiHeight == 0)
            {
                // return the ROI with size of source image
                return new System.Drawing.Rectangle(0, 0, imageWidth, imageHeight);
            }
            else
            {
                // These checks repeat the setter's checks because X, Y, Width and Height can still
                // be changed on the region object after it was assigned.
                int roiX = RegionOfInterest.X;
                // if X value is incorrect
                if (roiX < 0)
                    throw new ImageProcessingException(SR.GetString("BadROI_X"));

                int roiY = RegionOfInterest.Y;
                // if Y value is incorrect
                if (roiY < 0)
                    throw new ImageProcessingException(SR.GetString("BadROI_Y"));

                // if width of ROI is incorrect
                if (roiWidth < 0)
                    throw new ImageProcessingException(SR.GetString("BadROI_Width"));

                // if width of ROI is zero
                if (roiWidth == 0)
                    throw new ImageProcessingException(SR.GetString("ROI_WidthIsZero"));

                // if height of ROI is incorrect
                if (roiHeight < 0)
                    throw new ImageProcessingException(SR.GetString("BadROI_Height"));

                // if height of ROI is zero
                if (roiHeight == 0)
                    throw new ImageProcessingException(SR.GetString("ROI_HeightIsZero"));

                // For an image of 100x80 and a region of (90, 70, 50, 50), the intersection is
                // (90, 70, 10, 10), so the region is cut to the image.
                Rectangle fullRect = new Rectangle(0, 0, imageWidth, imageHeight);
                Rectangle roiRect = new Rectangle(roiX, roiY, roiWidth, roiHeight);
                // intersect Rectangles
                Rectangle roi = Rectangle.Intersect(fullRect, roiRect);

                // A region lying entirely outside the image, for example with X at or beyond the
                // image width, gives an empty intersection and throws.
                if (roi.Width <= 0 || roi.Height <= 0)
                    throw new ImageProcessingException(RestartState.RegionOfInterestOutsideImage, this.Name);
                
                return roi;
            }
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Returns <b>true</b> if ROI is empty or ROI is equal to image size;
        /// otherwise <b>false</b>.
        /// </summary>
        internal bool CoversImage(VintasoftImage image)
        {
            // An empty region (either size zero) is treated as the whole image.
            if (RegionOfInterest.IsEmpty)
                return true;

            // Any positive offset leaves a strip on the left or top that the region does not
            // cover.
            int roiX = RegionOfInterest.X;
            if (roiX > 0)
                return false;
            int roiY = RegionOfInterest.Y;
            if (roiY > 0)
                return false;

            // For a 100x80 image, the region (0, 0, 100, 80) covers it, and (0, 0, 99, 80) does
            // not.
            if (roiX + RegionOfInterest.Width < image.Width)
                return false;
            if (roiY + RegionOfInterest.Height < image.Height)
                return false;

            return true;
        }

        #endregion

        #endregion

    }
}
