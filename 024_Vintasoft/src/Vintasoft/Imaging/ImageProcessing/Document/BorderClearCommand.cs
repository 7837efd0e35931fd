/*
 * Clears an image's borders in place. It first finds the background color, or its palette index,
 * then builds a black-white image mask and the mask's component list. Finally it paints through
 * that mask onto the whole image, with a paint method chosen by pixel format. Nested commands
 * report progress through handlers that map their progress onto one 0 to 99 scale, and
 * cancellation at any step makes ProcessImageInPlace return false. The bwCommandCanceled field
 * links the Canceled handler of the binarization command to the check that follows its Execute
 * call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using App;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Info;

using DrawingRectangle = System.Drawing.Rectangle;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
    using Color = System.Drawing.Color;
    /// <summary>
    /// Clears borders of the image.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class BorderClearCommand : ProcessingCommandBase
    {
        #region Fields

        /// <summary>
        /// Set by bwCommand_Canceled during the binarization step and checked right after it; it is
        /// an instance field, so it is reset before each binarization run.
        /// </summary>
        bool bwCommandCanceled;

        /// <summary>
        /// Shared by all instances and filled once by the static constructor, so
        /// SupportedPixelFormats returns the same read-only collection every time.
        /// </summary>
        static ReadOnlyCollection<PixelFormat> supportedPixelFormats;
        #endregion



        #region Constructor

        /// <summary>
        /// Initializes static members of the <see cref="BorderClearCommand"/> class.
        /// </summary>
        static BorderClearCommand()
        {
            // Lists the 11 formats that ProcessImageInPlace handles in its switch statements; a
            // format added here also needs a branch in those switches.
            List<PixelFormat> pixelFormats = new List<PixelFormat>();
            pixelFormats.Add(PixelFormat.Indexed1);
            pixelFormats.Add(PixelFormat.BlackWhite);
            pixelFormats.Add(PixelFormat.Indexed4);
            pixelFormats.Add(PixelFormat.Indexed8);
            pixelFormats.Add(PixelFormat.Gray8);
            pixelFormats.Add(PixelFormat.Gray16);
            pixelFormats.Add(PixelFormat.Bgr24);
            pixelFormats.Add(PixelFormat.Bgr48);
            pixelFormats.Add(PixelFormat.Bgr32);
            pixelFormats.Add(PixelFormat.Bgra32);
            pixelFormats.Add(PixelFormat.Bgra64);
            supportedPixelFormats = pixelFormats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BorderClearCommand"/> class.
        /// </summary>
        public BorderClearCommand()
        {
            LicenseManager.Validate(GetType());
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the image processing command.
        /// </summary>
        /// <value>Name of the image processing command.</value>
        public override string Name
        {
            get
            {
                return "Border clear";
            }
        }

        /// <summary>
        /// Returns a read-only collection of <see cref="PixelFormat"/> values 
        /// that are supported by this <see cref="BorderClearCommand"/> command.
        /// </summary>
        /// <value>Read-only collection of <see cref="PixelFormat"/> values.</value>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return supportedPixelFormats;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns an output pixel format of the processed image
        /// if input image has the specified pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Input pixel format.</param>
        /// <returns>Output pixel format of the processed image.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Processing is in place and keeps the format, so a supported input maps to itself and
            // any other input maps to Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
		}


        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public override object Clone()
        {
            // The constructor validates the license again. Only IsNested and Results carry over,
            // because the command has no other settings.
            BorderClearCommand command = new BorderClearCommand();
            command.IsNested = IsNested;
            command.Results = this.Results;

            return command;
        }

        #endregion



        #region Protected methods

        /// <summary>
        /// Processes the image.
        /// </summary>
        /// <param name="image">An image.</param>
        /// <returns>
        /// <b>True</b> if image is processed successfully;
        /// <b>false</b> otherwise.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            int imageWidth = image.Width;
            int imageHeight = image.Height;


            ImageMask imageMask;

            bool canceled;

            // These defaults stay unused for Indexed1 and BlackWhite, which skip background
            // detection and apply the mask directly.
            Color transparentColor = Color.Empty;
            byte transparentColorIndex = 0;

            // Progress plan: a bilevel image builds its mask over 0 to 5. Any other format spends
            // 0 to 20 on binarization and 20 to 25 on the mask. The component list then fills the
            // rest, up to 99.
            double nextCommandProgressShift = 0;
            double lastCommandProgressShift = 99;

            // Palette and 8-bit gray formats need a background index, and the deeper formats need
            // a Color. If no background is found, the method returns false before anything in the
            // image changes.
            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    {
                        GetBackgroundColorCommand command = new GetBackgroundColorCommand();
                        command.IsNested = true;
                        command.ExecuteInPlace(image);
                        if (!command.IsBackgroundColorFound)
                            return false;
                        transparentColorIndex = command.BackgroundColorIndex;
                    }
                    break;
                case PixelFormat.Gray16:
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    {
                        GetBackgroundColorCommand command = new GetBackgroundColorCommand();
                        command.IsNested = true;
                        command.ExecuteInPlace(image);
                        if (!command.IsBackgroundColorFound)
                            return false;
                        transparentColor = command.BackgroundColor;
                    }
                    break;
            }


            // convert image pixel format to black white
            switch (image.PixelFormat)
            {
                // Already bilevel, so the mask is built straight from the image with no conversion
                // step.
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                    nextCommandProgressShift = 0;
                    imageMask = new ImageMask();
                    imageMask.BuildMaskAuto(image, 0, 5, EventHandlerOnProgress, out canceled);
                    nextCommandProgressShift = 5;
                    break;
                default:
                    {
                        // Clears any cancel flag left from an earlier run of this instance, so a
                        // stale value cannot end this run early.
                        bwCommandCanceled = false;

                        ChangePixelFormatToBlackWhiteCommand command = new ChangePixelFormatToBlackWhiteCommand();
                        command.IsNested = true;
                        command.BinarizationMode = BinarizationMode.Global;
                        command.LuminanceComputationMode = LuminanceComputationMode.Standard;
                        // The Progress handler scales this command's 0 to 100 progress by 0.2. For
                        // example, 50 percent reports as 10, which keeps this step within 0 to 20.
                        command.Progress += new EventHandler<ImageProcessingProgressEventArgs>(bwCommand_Progress);
                        command.Canceled += new EventHandler<ImageProcessingCanceledEventArgs>(bwCommand_Canceled);
                        // The mask is built from a temporary bilevel copy that the using block
                        // disposes. The source image is not written until the painting switch
                        // below.
                        using (VintasoftImage bwImage = command.Execute(image))
                        {
                            // A canceled conversion returns false before a mask is built from an
                            // incomplete result.
                            if (bwCommandCanceled)
                                return false;

                            imageMask = new ImageMask();
                            imageMask.BuildMaskAuto(bwImage, 20, 25, EventHandlerOnProgress, out canceled);
                        }
                        nextCommandProgressShift = 25;
                    }
                    break;
            }
            // Both branches set canceled through BuildMaskAuto's out parameter, so this one check
            // covers either path.
            if (canceled)
                return false;

            // Picks up the progress range where mask building stopped, at 5 or 25, and runs to 99.
            imageMask.BuildComponentList(nextCommandProgressShift, lastCommandProgressShift, EventHandlerOnProgress, out canceled);

            if (canceled)
                return false;


            // The rectangle covers the whole image.
            DrawingRectangle rect = new DrawingRectangle(0, 0, imageWidth, imageHeight);


            // Each branch passes the background detected earlier to the paint method for that
            // pixel layout. Bilevel images have no background value, so the mask is applied to
            // them directly.
            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                    imageMask.ApplyMaskToImage(image, rect);
                    break;
                case PixelFormat.Indexed4:
                    imageMask.PaintFourBitPixels(image, transparentColorIndex, rect);
                    break;
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    imageMask.PaintGrayscale(image, transparentColorIndex, rect);
                    break;
                case PixelFormat.Gray16:
                    imageMask.PaintSixteenBitGray(image, transparentColor, rect);
                    break;
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    imageMask.PaintColorPixels(image, transparentColor, rect);
                    break;
            }
            return true;
        }

        #endregion

        
        #region Event handlers

        /// <summary>
        /// Forwards mask progress unchanged, since BuildMaskAuto and BuildComponentList already
        /// receive absolute range bounds. A false result from RaiseProgress becomes a cancel
        /// request, which surfaces through their out canceled parameter.
        /// </summary>
        void EventHandlerOnProgress(object sender, ProgressEventArgs e)
        {
            if (!RaiseProgress(e.Progress, e.CanCancel))
                e.Cancel = true;
        }



        void bwCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Progress is scaled to the first 20 percent of the overall range. A refused progress
            // report cancels the binarization command.
            e.Cancel = !RaiseProgress(0.2f * e.Progress, e.CanCancel);
        }

        /// <summary>
        /// Only records the cancellation; ProcessImageInPlace reads the flag once Execute returns.
        /// </summary>
        void bwCommand_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            bwCommandCanceled = true;
        }

        #endregion


    }
}
