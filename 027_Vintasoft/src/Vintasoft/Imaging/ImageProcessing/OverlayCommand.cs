/*
 * Draws an overlay image onto a source image in place, at the command's region of interest.
 * ProcessImageInPlace takes one of three paths. With Transparency on, no transparent color, a 24
 * or 48 bpp source and a Bgra32 overlay, it builds an alpha mask and hands the work to a masked
 * overlay command. With Transparency on, an Indexed1 overlay whose two palette entries are fully
 * transparent and fully opaque, and a Gray8, Indexed8, Gray16, Bgr24 or Bgr48 source, it paints
 * the opaque overlay pixels row by row itself. Otherwise it resizes the overlay to the region,
 * converts it to the source's format and blends the bitmaps. The progress handlers share
 * isCanceled, commandNumber and internalProgress, so each nested step's 0–100 maps to its slice of
 * the overall range, and one cancel stops every later step.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.ImageColors;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// The overlay image onto a source image.
    /// </summary>
    public class OverlayCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Set when RaiseProgress returns false in a progress handler or in the 1-bit overlay rows;
        /// each later progress callback then cancels at once, and ProcessImageInPlace returns false
        /// after a nested step or the 1-bit overlay that ran while it was set.
        /// </summary>
        private bool isCanceled = false;

        /// <summary>
        /// Indicates whether this instance uses transparency color.
        /// </summary>
        bool hasTransparentColor = false;

        /// <summary>
        /// Transparent color.
        /// </summary>
        System.Drawing.Color transparentColor = System.Drawing.Color.Transparent;

        /// <summary>
        /// Defines whether transparent pixels of overlay image must be skipped.
        /// </summary>
        bool transparency = false;

        /// <summary>
        /// Image that should be overlaid on top of the source image.
        /// </summary>
        VintasoftImage overlayImage;

        /// <summary>
        /// Command internal progress in percents.
        /// </summary>
        int internalProgress = 0;

        /// <summary>
        /// The number commands.
        /// </summary>
        int commandNumber = 1;
        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayCommand"/> class.
        /// </summary>
        public OverlayCommand()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayCommand"/> class.
        /// </summary>
        /// <param name="overlayImage">Image ("top image") that should be overlaid on top of the source image.</param>
        public OverlayCommand(VintasoftImage overlayImage)
            : this(overlayImage, Point.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayCommand"/> class.
        /// </summary>
        /// <param name="position">Position of the specified image.</param>
        /// <param name="overlayImage">Image ("top image") that should be overlaid on top of the source image.</param>
        public OverlayCommand(VintasoftImage overlayImage, Point position)
        {
            // Stores a reference to the caller's image, not a copy. This command never disposes
            // overlayImage; only images it creates itself are disposed.
            this.overlayImage = overlayImage;
            // The region starts at position and takes the overlay's own width and height, so by
            // default the overlay is drawn unscaled. A region of another size set later makes
            // ProcessImageInPlace resize the overlay to it. Reading overlayImage.Width here means
            // this constructor needs a non-null image.
            this.RegionOfInterest = new RegionOfInterest(
                position.X,
                position.Y,
                overlayImage.Width,
                overlayImage.Height);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of this image processing command.
        /// </summary>
        [Browsable(false)]
        public override string Name
        {
            get
            {
                // Read-only; the text comes from StringTable rather than from a field of this
                // instance.
                return StringTable.OverlayCommandName();
            }
        }

        /// <summary>
        /// Gets or sets the image ("top image") that should be overlaid on top of the source image.
        /// </summary>
        [DefaultValue(null)]
        [Description("Image (\"top image\") that should be overlaid on top of the source image.")]
        public VintasoftImage OverlayImage
        {
            get
            {
                // Returns the stored reference itself; CopyTo hands this same reference to the
                // target command.
                return overlayImage;
            }
            set
            {
                // Setting the image leaves RegionOfInterest unchanged, so a region sized by the
                // constructor for an earlier image keeps that size. If the region's width and
                // height are both zero, ProcessImageInPlace uses this image's size instead.
                overlayImage = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the image processing command
        /// do not overlay pixel of image if pixel has transparent color.
        /// </summary>
        [Description("Indicates whether the image processing command do not overlay pixel of image if pixel has transparent color.")]
        [DefaultValue(false)]
        public bool Transparency
        {
            get
            {
                // Read in several places: it selects the mask path and the 1-bit path, is handed
                // to the palette converter, and goes to Blend.
                return transparency;
            }
            set
            {
                // Turning it on alone changes the path taken only when HasTransparentColor is
                // false. With both on, the mask path is skipped, and the palette lookup for a
                // transparent index is not done.
                transparency = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="TransparentColor"/> property is used.
        /// </summary>
        [Description("Indicates whether the TransparentColor property is used.")]
        [DefaultValue(false)]
        public bool HasTransparentColor
        {
            get
            {
                // Checked at the start of processing; with it on, only 24 or 32 bpp source images
                // are accepted.
                return hasTransparentColor;
            }
            set
            {
                // Set it before execution. A true value with a source of another bit depth makes
                // ProcessImageInPlace throw before anything is changed.
                hasTransparentColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a color which must be used as transparent color.
        /// </summary>
        [Description("Color which must be used as transparent color.")]
        [DefaultValue(typeof(System.Drawing.Color), "0, 255, 255, 255")]
        public System.Drawing.Color TransparentColor
        {
            get
            {
                // Returned by value, since Color is a struct.
                return transparentColor;
            }
            set
            {
                // Goes to Blend as a packed ARGB int through ToArgb, alpha included, along with
                // the HasTransparentColor flag.
                transparentColor = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// When overridden in derived class, returns pixel format of the image that will be created
        /// by processing the specified pixel format of input image.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of the input image.</param>
        /// <returns>
        /// Pixel format of output image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // if input pixel format is supported
            if (IsPixelFormatSupported(inputPixelFormat))
            {
                // return input pixel format
                return inputPixelFormat;
            }

            // return undefined pixel format
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Copies the specified <see cref="ProcessingCommandBase"/> (shallow copy).
        /// </summary>
        /// <param name="command">The command to copy.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            // Base state is copied first; the settings of this class follow.
            base.CopyTo(command);

            // Throws InvalidCastException when command is not an OverlayCommand or a subclass of
            // it.
            OverlayCommand overlayCommand = (OverlayCommand)command;
            // Shallow copy: both commands then refer to one image, so disposing or editing it
            // affects both.
            overlayCommand.OverlayImage = OverlayImage;
            overlayCommand.HasTransparentColor = HasTransparentColor;
            overlayCommand.Transparency = Transparency;
            // The progress fields are not copied. Each run resets isCanceled and sets
            // commandNumber and internalProgress before its first nested step.
            overlayCommand.TransparentColor = TransparentColor;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A clone of this instance.</returns>
        public override object Clone()
        {
            // Built with the parameterless constructor, so no region is derived from an image;
            // every value comes from CopyTo.
            OverlayCommand clone = new OverlayCommand();
            CopyTo(clone);
            return clone;
        }

        /// <summary>
        /// When overridden in derived class, processes the specified
        /// image and modifies an image by using source image.
        /// </summary>
        /// <param name="image">Specifies an image that must be modified by command.</param>
        /// <returns>
        /// <b>true</b> if processing is successful;
        /// <b>false</b> if processing is canceled by user.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Checked before anything else, so a missing overlay throws without touching the
            // image.
            if (overlayImage == null)
                throw new ImageProcessingException(StringTable.OverlayImageNotSpecified());

            // An explicit transparent color is accepted only for 24 or 32 bpp sources. This check
            // runs before the cancel flag is reset.
            if (hasTransparentColor && image.BitsPerPixel != 24 && image.BitsPerPixel != 32)
                throw new ImageProcessingException(StringTable.TransparentColorNotAllowed());

            // The flag is an instance field shared with every progress handler, so it is cleared
            // here. A cancel left over from an earlier run would otherwise make every nested step
            // cancel at its first callback.
            isCanceled = false;

            // if image must be overlaid with transparency
            if (transparency && !hasTransparentColor)
            {
                // if input image has RGB pixel format
                if (image.BitsPerPixel == 48 || image.BitsPerPixel == 24)
                {
                    // if overlay image has Bgra32 pixel format
                    if (overlayImage.PixelFormat == PixelFormat.Bgra32)
                    {
                        // Two steps share the progress range on this path: the mask build and then
                        // the masked overlay.
                        commandNumber = 2;
                        // Execute below returns the mask as a new image. The using block disposes
                        // it once the masked overlay has run.
                        Color.GetAlphaChannelMaskCommand getAlphaChannelMaskCommand = new Color.GetAlphaChannelMaskCommand();
                        getAlphaChannelMaskCommand.Progress += ProgressChanged;
                        getAlphaChannelMaskCommand.IsNested = true;
                        // Slot 1 of 2: ProgressChanged maps the mask's 0–100 to 0–50 overall.
                        internalProgress = 1;
                        using (VintasoftImage transparentPoints = getAlphaChannelMaskCommand.Execute(overlayImage))
                        {
                            // Slot 2 of 2: a 40% report from the masked overlay becomes 40/2 +
                            // 100*(2-1)/2 = 70 overall.
                            internalProgress = 2;
                            OverlayMaskedCommand overlayMaskedCommand = new OverlayMaskedCommand(overlayImage, transparentPoints);
                            // The nested command gets this command's region, so the overlay is
                            // placed by the same ROI as on the other paths.
                            overlayMaskedCommand.RegionOfInterest = RegionOfInterest;
                            overlayMaskedCommand.Progress += ProgressChanged;
                            overlayMaskedCommand.IsNested = true;
                            // execute command
                            overlayMaskedCommand.ExecuteInPlace(image);
                        }
                        // This path bypasses the general blend below; a cancel during it is
                        // reported as no success.
                        return !isCanceled;
                    }
                }
            }

            // The blend path numbers its slots from here. Each step increments internalProgress
            // just before it runs, so the first step lands in slot 1.
            internalProgress = 0;
            // The base count of 2 covers loading the overlay bitmap and the blend; a conversion
            // and a resize each add one below. With both, commandNumber is 4: resize 0–25, load
            // 25–50, convert 50–75, blend 75–100.
            commandNumber = 2;

            // create ROI
            int x = RegionOfInterest.X;
            int y = RegionOfInterest.Y;
            int width = RegionOfInterest.Width;
            int height = RegionOfInterest.Height;
            // Top-left of the region in the source image; Blend writes the overlay there.
            Point destPoint = new Point(x, y);

            // True only when overlayImageCopy is a resized image created here. This method owns
            // that image and disposes it on the later returns of the blend path.
            bool needSwitchBackToOverlayImage = false;
            // At first this is the caller's image itself, not a copy.
            VintasoftImage overlayImageCopy = overlayImage;

            // if ROI is not set
            if (width == 0 && height == 0)
            {
                // The fallback needs both sides to be zero. A region with only one zero side is
                // used as it stands and goes into the resize branch below.
                width = overlayImageCopy.Width;
                height = overlayImageCopy.Height;
            }

            // if source image 
            // or
            // overlay image palette are not equals
            if (image.PixelFormat != overlayImageCopy.PixelFormat ||
                (image.Palette.ColorCount > 0 &&
                !image.Palette.IsBlackWhite &&
                !image.Palette.IsBlackWhiteInverted &&
                !image.Palette.Equals(overlayImageCopy.Palette)))
            {
                // Reserves a progress slot for the conversion step, which runs under the same test
                // further down. Black-and-white and inverted black-and-white palettes count as
                // matching, so equal formats with such palettes add no slot.
                commandNumber++;
            }

            // if imageSize of parent and child image are not equal
            if (width != overlayImageCopy.Width || height != overlayImageCopy.Height)
            {
                // progress of resizing child image will be shown, so we need to increase number of command
                commandNumber++;
                // internal progress is increased
                internalProgress++;
                // resize overlay image
                ResizeCommand resizeCommand = new ResizeCommand(width, height);
                resizeCommand.IsNested = true;
                // Resize progress goes through ResizeChildImage in slot 1, and a cancel there sets
                // isCanceled.
                resizeCommand.Progress += ResizeChildImage;
                // Execute returns a new image with the region's size, and overlayImageCopy refers
                // to it from here on.
                overlayImageCopy = resizeCommand.Execute(overlayImage);
                needSwitchBackToOverlayImage = true;
                // The resize returns no cancel result, so the shared flag set by ResizeChildImage
                // is checked. Only the resized copy exists so far, so it is the only thing
                // disposed.
                if (isCanceled)
                {
                    overlayImageCopy.Dispose();
                    return false;
                }
            }

            // if overlay image has Indexed1 pixel format
            // and
            // source image has Gray8 ... Bgr48 pixel format
            if (overlayImageCopy.PixelFormat == PixelFormat.Indexed1 &&
                (image.PixelFormat == PixelFormat.Gray8 ||
                image.PixelFormat == PixelFormat.Indexed8 ||
                image.PixelFormat == PixelFormat.Gray16 ||
                image.PixelFormat == PixelFormat.Bgr24 ||
                image.PixelFormat == PixelFormat.Bgr48))
            {
                // if image must be overlaid with transparency
                if (transparency)
                {
                    // An Indexed1 palette has two entries, and the top byte of each entry is its
                    // alpha.
                    int[] palette = overlayImageCopy.Palette.GetAsArray();
                    // Taken only when one entry has alpha 0 and the other alpha 255, in either
                    // order. For example, alphas 0 and 128 fall through to the general blend.
                    if ((((byte)(palette[0] >> 24)) == 0 && ((byte)(palette[1] >> 24)) == 255) ||
                        (((byte)(palette[0] >> 24)) == 255 && ((byte)(palette[1] >> 24)) == 0))
                    {
                        // Same point as destPoint: the region's top-left in the source image.
                        Point destinationPoint = new Point(x, y);
                        // Each helper paints the overlay's opaque pixels with the opaque entry's
                        // color and leaves the other pixels as they are. It works directly on
                        // pixel rows, without Blend, and reports its own 0–100 progress, not
                        // scaled by commandNumber.
                        switch (image.PixelFormat)
                        {
                            case PixelFormat.Indexed8:
                            case PixelFormat.Gray8:
                                // Indexed8 shares the Gray8 helper because both store one byte per
                                // pixel; the helper writes the nearest index in the source
                                // palette.
                                OverlayGray8Image(image, overlayImageCopy, destinationPoint);
                                break;
                            case PixelFormat.Gray16:
                                OverlayGray16Image(image, overlayImageCopy, destinationPoint);
                                break;
                            case PixelFormat.Bgr24:
                                OverlayBgr24Image(image, overlayImageCopy, destinationPoint);
                                break;
                            case PixelFormat.Bgr48:
                                OverlayBgr48Image(image, overlayImageCopy, destinationPoint);
                                break;
                        }
                        // Done without the general blend, so the source image keeps its pixel
                        // format and the Gray16 round trip below is skipped; a cancel during it is
                        // reported as no success.
                        return !isCanceled;
                    }
                }
            }

            // if pixel format of images are not equal and pixel format is Gray16
            PixelFormat currentImagePixelFormat = image.PixelFormat;
            // Compares whole pixel formats, not only bit depth. It is taken before the Gray16
            // conversion below, so it still describes the original formats.
            bool bitsPerPixelAreEqual = (image.PixelFormat == overlayImageCopy.PixelFormat);
            // A Gray16 source with a differently formatted overlay is blended as Bgr24: it is
            // converted here and turned back into Gray16 after the blend.
            if (!bitsPerPixelAreEqual && currentImagePixelFormat == PixelFormat.Gray16)
            {
                // change current image to Bgr24 pixel format
                ChangePixelFormatToBgrCommand changePixelFormatCommand = new ChangePixelFormatToBgrCommand(PixelFormat.Bgr24);
                changePixelFormatCommand.IsNested = true;
                // This conversion has no progress handler and is followed by no cancel check.
                changePixelFormatCommand.ExecuteInPlace(image);
            }

            // Decides whether the overlay must be converted before blending. The test matches the
            // one that counted the conversion slot, but it is applied to the overlay after any
            // resize.
            bool needToChangePixelFormat = false;
            if (bitsPerPixelAreEqual)
            {
                // if palettes are not same and palettes have colors
                if (image.Palette.ColorCount > 0 &&
                    !image.Palette.IsBlackWhite &&
                    !image.Palette.IsBlackWhiteInverted &&
                    !image.Palette.Equals(overlayImageCopy.Palette))
                {
                    needToChangePixelFormat = true;
                }
            }
            else
            {
                // Formats differ. This includes the Gray16 case just converted, where the overlay
                // is now converted to Bgr24.
                needToChangePixelFormat = true;
            }

            // subscribe to OverlayImage loading progress event
            overlayImageCopy.LoadingProgress += new EventHandler<ProgressEventArgs>(LoadOverlayImageProgress);

            // increment number of commands, because we will load overlay image
            internalProgress++;

            // Correctors are turned off only in a clone of the settings, so the image's own
            // settings stay as they are. The bitmap is acquired without correctors, and every exit
            // below releases it with this same settings object.
            RenderingSettings overlaySettings = overlayImageCopy.RenderingSettings.CreateClone();
            overlayImageCopy.DisableImageCorrectors(overlaySettings);
            // load image
            VintasoftBitmap overlayBitmap = overlayImageCopy.AcquireBitmap(overlaySettings);

            // unsubscribe from OverlayImage loading progress event
            overlayImageCopy.LoadingProgress -= new EventHandler<ProgressEventArgs>(LoadOverlayImageProgress);

            // Holds the converted overlay when a conversion runs; it is built from overlayBitmap
            // and disposed on each later exit.
            VintasoftImage foreImage = null;
            // -1 means no palette index is treated as transparent. It is filled in from the
            // palette converter or, if that gives none, from the source palette.
            int transparentColorIndex = -1;
            if (needToChangePixelFormat)
            {
                // increment number of commands
                internalProgress++;

                // convert overlay image to same pixel format as source image
                foreImage = new VintasoftImage(overlayBitmap, false);

                // Chosen by the source image's format, so the overlay reaches Blend in that
                // format.
                ProcessingCommandBase convertCommand = null;
                switch (image.PixelFormat)
                {
                    case PixelFormat.Indexed1:
                    case PixelFormat.Indexed4:
                    case PixelFormat.Indexed8:
                        // Converting against the source's own palette makes the overlay's index
                        // values stand for the same colors as the source's.
                        if (image.Palette != null)
                            convertCommand =
                                new ChangePixelFormatToPaletteCommand(image.PixelFormat, image.Palette);
                        else
                            convertCommand =
                                new ChangePixelFormatToPaletteCommand(image.PixelFormat);
                        ((ChangePixelFormatToPaletteCommand)convertCommand).Transparency = Transparency;
                        break;

                    case PixelFormat.Gray8:
                    case PixelFormat.Gray16:
                        // Gray16 reaches this case only when the formats already match, because a
                        // Gray16 source with another overlay format was turned into Bgr24 above.
                        convertCommand = new ChangePixelFormatToGrayscaleCommand(image.PixelFormat);
                        break;

                    case PixelFormat.Bgr24:
                    case PixelFormat.Bgr32:
                    case PixelFormat.Bgra32:
                    case PixelFormat.Bgr48:
                    case PixelFormat.Bgra64:
                    case PixelFormat.Bgr555:
                    case PixelFormat.Bgr565:
                        convertCommand = new ChangePixelFormatToBgrCommand(image.PixelFormat);
                        break;

                    case PixelFormat.BlackWhite:
                        // Black-white sources get the overlay binarized with one global threshold,
                        // with luminance computed in the standard mode.
                        convertCommand = new ChangePixelFormatToBlackWhiteCommand(BinarizationMode.Global);
                        ((ChangePixelFormatToBlackWhiteCommand)convertCommand).LuminanceComputationMode =
                            LuminanceComputationMode.Standard;
                        break;
                }
                convertCommand.IsNested = true;
                // The conversion uses the slot after the load. For example, with commandNumber 3
                // and no resize it is slot 2, so a 50% report becomes 50/3 + 100/3 = 50 overall.
                convertCommand.Progress += ProgressChanged;
                convertCommand.ExecuteInPlace(foreImage);

                // Only the palette converter reports a transparent index; for the other converters
                // the value stays -1.
                ChangePixelFormatToPaletteCommand changeCommand = convertCommand as ChangePixelFormatToPaletteCommand;
                if (changeCommand != null)
                    transparentColorIndex = changeCommand.TransparentColorIndex;

                // Cancel cleanup runs in reverse order of creation: the converted image, the
                // acquired overlay bitmap, then the resized copy if one was made.
                if (isCanceled)
                {
                    foreImage.Dispose();
                    overlayImageCopy.ReleaseBitmap(overlaySettings);
                    if(needSwitchBackToOverlayImage)
                        overlayImageCopy.Dispose();
                    return false;
                }

                // From here Blend reads the converted pixels. The bitmap acquired earlier is still
                // released through overlaySettings at the end.
                overlayBitmap = foreImage.GetVintasoftBitmap();
            }

            // With Transparency on, no explicit color and no index from conversion, the source
            // palette is asked for its transparent entry.
            if (transparency && !hasTransparentColor && transparentColorIndex == -1)
                transparentColorIndex = image.Palette.FindTransparentIndex();

            // The blend takes the final slot; with no resize and no conversion it is slot 2 of 2,
            // so its 0–100 maps to 50–100.
            internalProgress++;
            // The source bitmap is also acquired through a corrector-free clone of the settings
            // and released with that same clone.
            RenderingSettings imageSettings = image.RenderingSettings.CreateClone();
            image.DisableImageCorrectors(imageSettings);
            VintasoftBitmap imageBitmap = image.AcquireBitmap(imageSettings);

            // The whole overlay bitmap, already the region's size, is blended at destPoint. The
            // transparency flag, the explicit color, the palette index and a progress callback
            // that may set isCanceled all go to Blend.
            PixelOperations.Blend(
                overlayBitmap, new Rectangle(0, 0, overlayBitmap.Width, overlayBitmap.Height),
                imageBitmap, destPoint, transparency, hasTransparentColor, transparentColor.ToArgb(), transparentColorIndex, 
                new EventHandler<ProgressEventArgs>(BlendImageProgress));

            // Blend signals a cancel only through the shared flag. SetImage is skipped, so the
            // blended bitmap is not stored in the image, and bitmaps and temporary images are
            // cleaned up as on success.
            if (isCanceled)
            {
                image.ReleaseBitmap(imageSettings);
                overlayImageCopy.ReleaseBitmap(overlaySettings);
                if(foreImage != null)
                {
                    foreImage.Dispose();
                    foreImage = null;
                }
                if(needSwitchBackToOverlayImage)
                {
                    overlayImageCopy.Dispose();
                    overlayImageCopy = null;
                }
                return false;
            }

            // Stores the blended bitmap in the image before the bitmap is released.
            image.SetImage(imageBitmap);
            image.ReleaseBitmap(imageSettings);
            overlayImageCopy.ReleaseBitmap(overlaySettings);

            if(foreImage != null)
            {
                foreImage.Dispose();
                foreImage = null;
            }
            // Only the resized copy made here is disposed; overlayImage belongs to the caller.
            if(needSwitchBackToOverlayImage)
            {
                overlayImageCopy.Dispose();
                overlayImageCopy = null;
            }

            // Tests the format saved before the Gray16 to Bgr24 conversion, so a Gray16 source
            // leaves this method as Gray16. The step runs whenever the source started as Gray16,
            // including when the formats matched and no conversion was made.
            if (currentImagePixelFormat == PixelFormat.Gray16)
            {
                ToGray16Command convertGray16Command = new ToGray16Command();
                convertGray16Command.IsNested = true;
                convertGray16Command.ExecuteInPlace(image);
            }

            return true;
        }

        /// <summary>
        /// Overlay command progress changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ProgressEventArgs"/> instance containing the event data.</param>
        void LoadOverlayImageProgress(object sender, ProgressEventArgs e)
        {
            // if operation was canceled
            if (isCanceled)
            {
                // cancel operation
                e.Cancel = true;
                // Once any step has canceled, later callbacks pass the cancel on without raising
                // progress again.
                return;
            }
            // calculate overall progress
            float overallProgress = (float)(e.Progress) / commandNumber;
            // Overall progress is this step's share plus the full slots before it. With
            // commandNumber 3, internalProgress 2 and e.Progress 60: 60/3 + 100*(2-1)/3 = 20 +
            // 33.3 = 53.3. The result of RaiseProgress is then stored both in e.Cancel and in
            // isCanceled.
            overallProgress += (100.0f * (internalProgress - 1) / commandNumber);
            // raise event about progress change
            isCanceled = e.Cancel = !RaiseProgress(overallProgress, e.CanCancel);
        }

        /// <summary>
        /// Overlay command progress changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ImageProcessingProgressEventArgs"/> instance containing the event data.</param>
        void ResizeChildImage(object sender, ImageProcessingProgressEventArgs e)
        {
            // if operation was canceled
            if (isCanceled)
            {
                // cancel operation
                e.Cancel = true;
                // Same early cancel as the other handlers. This handler serves the resize, whose
                // cancel is picked up by the isCanceled check after Execute.
                return;
            }
            // calculate overall progress
            float overallProgress = (float)(e.Progress) / commandNumber;
            // Same slot mapping as the load handler. During a resize internalProgress is 1, so
            // with commandNumber 4 the resize covers 0–25.
            overallProgress += (100.0f * (internalProgress - 1) / commandNumber);
            // raise event about progress change
            isCanceled = e.Cancel = !RaiseProgress(overallProgress, e.CanCancel);
        }

        /// <summary>
        /// Overlay command progress changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ImageProcessingProgressEventArgs"/> instance containing the event data.</param>
        void ProgressChanged(object sender, ImageProcessingProgressEventArgs e)
        {
            // if operation was canceled
            if (isCanceled)
            {
                // cancel operation
                e.Cancel = true;
                // Shared by the mask command, the masked overlay command and the format
                // converters.
                return;
            }
            // calculate overall progress
            float overallProgress = (float)(e.Progress) / commandNumber;
            // On the mask path commandNumber is 2, so internalProgress 1 maps the mask to 0–50 and
            // internalProgress 2 maps the masked overlay to 50–100.
            overallProgress += (100.0f * (internalProgress - 1) / commandNumber);
            // raise event about progress change
            isCanceled = e.Cancel = !RaiseProgress(overallProgress, e.CanCancel);
        }

        /// <summary>
        /// Blend image command progress changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ProgressEventArgs"/> instance containing the event data.</param>
        void BlendImageProgress(object sender, ProgressEventArgs e)
        {
            // if operation was canceled
            if (isCanceled)
            {
                // cancel operation
                e.Cancel = true;
                // Blend sees a cancel only through e.Cancel; ProcessImageInPlace then reads
                // isCanceled.
                return;
            }
            // calculate overall progress
            float overallProgress = (float)(e.Progress) / commandNumber;
            // When internalProgress equals commandNumber n, as for the blend in the cases above, a
            // 100% report maps to 100/n + 100*(n-1)/n = 100 overall.
            overallProgress += (100.0f * (internalProgress - 1) / commandNumber);
            // raise event about progress change
            isCanceled = e.Cancel = !RaiseProgress(overallProgress, e.CanCancel);
        }

        /// <summary>
        /// Overlays the gray8 image.
        /// </summary>
        /// <param name="mainImage">Main image.</param>
        /// <param name="imageToOverlay">Image to overlay.</param>
        /// <param name="destPoint">Destination point.</param>
        private void OverlayGray8Image(VintasoftImage mainImage, VintasoftImage imageToOverlay, Point destPoint)
        {
            // The drawn area is the overlay's size at destPoint, cut at the right and bottom edges
            // of the main image.
            int mainImageWidth = Math.Min(mainImage.Width - destPoint.X, imageToOverlay.Width);
            int mainImageHeight = Math.Min(mainImage.Height - destPoint.Y, imageToOverlay.Height);

            // The caller has checked that one of the two entries is fully transparent and the
            // other fully opaque.
            Palette palette = imageToOverlay.Palette;
            // When this is true, pixels whose bit is 1 are skipped and pixels whose bit is 0 are
            // painted; when false, the reverse.
            bool black = (palette.FindTransparentIndex() == 1);

            byte value = 0;
            // A byte made only of skipped pixels: 0xFF when set bits are skipped, 0x00 when
            // cleared bits are. A row byte equal to this value has nothing to paint.
            if (black)
                value = 255;

            // Index 0 when black is true and index 1 otherwise, which is the entry of the painted
            // pixels; its color is what gets drawn.
            int backgroundColor = palette.GetColor(1 - (black ? 1 : 0));
            // The source stores one byte per pixel, so the opaque color is written as the nearest
            // index in the source's palette.
            byte transparColor = mainImage.Palette.FindNearestColorIndex(backgroundColor);

            PixelManipulator mainPixelManipulator = mainImage.GetPixelManipulator();
            Rectangle mainRectangle = new Rectangle(destPoint, new Size(mainImageWidth, mainImageHeight));
            // Only the clipped area of the main image is locked, so row 0 and byte 0 here are the
            // area's top-left pixel, at destPoint.
            mainPixelManipulator.LockPixels(mainRectangle, BitmapLockMode.ReadWrite);
            int rowWidthInBytes = mainPixelManipulator.RowWidthInBytes;
            byte[] mainData = new byte[rowWidthInBytes];

            PixelManipulator imgToOverlayPixelManipulator = imageToOverlay.GetPixelManipulator();
            // The overlay is locked from its own origin with the same clipped size, so overlay row
            // r lines up with main row r.
            imgToOverlayPixelManipulator.LockPixels(new Rectangle(0, 0, mainImageWidth, mainImageHeight), BitmapLockMode.Read);
            int rowWidthInBytesImgToOverlay = imgToOverlayPixelManipulator.RowWidthInBytes;
            byte[] imageToOverlayData = new byte[rowWidthInBytesImgToOverlay];

            // Holds a byte index into the overlay row, not a pixel index. After the scan it
            // advances one byte at a time as the painting moves along the row.
            int firstNonRedRowPixelIndex = 0;
            byte currentByte = 0;
            // Progress is raised only when a handler is attached, which avoids one call per row
            // otherwise.
            bool reportProgress = IsProgressChangedHandled();
            // For example, with a clipped height of 200 the step is 0.5, so row 100 reports 50.
            float progressStep = 100f / mainImageHeight;

            try
            {
                for (int rowIndex = 0; rowIndex < mainImageHeight; rowIndex++)
                {
                    // Checked at the start of each row. A cancel sets the shared flag so
                    // ProcessImageInPlace returns false, and the finally block still unlocks both
                    // images.
                    if (reportProgress && !RaiseProgress(rowIndex * progressStep, true))
                    {
                        isCanceled = true;
                        return;
                    }

                    imgToOverlayPixelManipulator.ReadRowDataUnsafe(rowIndex, imageToOverlayData, 0, rowWidthInBytesImgToOverlay);

                    // The scan looks for the first overlay byte that holds at least one painted
                    // pixel; -1 means the row has none.
                    firstNonRedRowPixelIndex = -1;
                    // With a width that is a multiple of 8, every byte of the overlay row holds
                    // eight real pixels.
                    if (mainImageWidth % 8 == 0)
                    {
                        for (int i = 0; i < rowWidthInBytesImgToOverlay; i++)
                        {
                            if (imageToOverlayData[i] != value)
                            {
                                firstNonRedRowPixelIndex = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the last byte is left out here, because its low bits lie past
                        // the right edge.
                        for (int i = 0; i < rowWidthInBytesImgToOverlay - 1; i++)
                        {
                            if (imageToOverlayData[i] != value)
                            {
                                firstNonRedRowPixelIndex = i;
                                break;
                            }
                        }

                        if (firstNonRedRowPixelIndex == -1)
                        {
                            // The last byte holds width % 8 real pixels in its high bits. For
                            // width 13: 13 % 8 = 5, so sdv = 3.
                            int sdv = 8 - mainImageWidth % 8;
                            // Shifting right by sdv drops the bits past the edge. In the width-13
                            // example, byte >> 3 keeps the 5 real pixels and is compared with
                            // value >> 3, which is 0 or 31.
                            if (imageToOverlayData[rowWidthInBytesImgToOverlay - 1] >> sdv != value >> sdv)
                                firstNonRedRowPixelIndex = rowWidthInBytesImgToOverlay - 1;
                        }
                    }

                    // Rows with nothing to paint are neither read nor written.
                    if (firstNonRedRowPixelIndex != -1)
                    {
                        // The main row is read in full so that the pixels left unpainted are
                        // written back unchanged.
                        mainPixelManipulator.ReadRowDataUnsafe(rowIndex, mainData, 0, rowWidthInBytes);
                        
                        currentByte = imageToOverlayData[firstNonRedRowPixelIndex];

                        // One byte per main pixel, so overlay byte k starts at main byte k*8; for
                        // example, byte index 2 starts at pixel 16.
                        int nextPixelIndex = firstNonRedRowPixelIndex * 8;
                        byte bitTag = 0x80;
                        // Walks the main row one pixel at a time while bitTag steps from 0x80 down
                        // to 0x01 through the current overlay byte.
                        for (int i = nextPixelIndex; i < rowWidthInBytes; i++)
                        {
                            // After eight pixels the shift has made bitTag 0, so the next overlay
                            // byte is loaded and the walk restarts at its high bit.
                            if (bitTag == 0)
                            {
                                bitTag = 0x80;
                                firstNonRedRowPixelIndex++;
                                currentByte = imageToOverlayData[firstNonRedRowPixelIndex];
                            }

                            // Paints when the pixel's bit differs from the skipped state: set bits
                            // when black is false, cleared bits when it is true.
                            if (((currentByte & bitTag) > 0) != black)
                                mainData[i] = transparColor;
                            bitTag >>= 1;
                        }
                        // Written back at the same row of the locked area.
                        mainPixelManipulator.WriteRowDataUnsafe(rowIndex, mainData, 0, rowWidthInBytes);
                    }
                }
                // Final report at 100, with cancel not allowed.
                if (reportProgress)
                    RaiseProgress(100, false);
            }
            finally
            {
                // Runs on the cancel return too, so both images are unlocked and their
                // manipulators closed on every exit.
                mainPixelManipulator.UnlockPixels();
                mainImage.ClosePixelManipulator(true);
                imgToOverlayPixelManipulator.UnlockPixels();
                imageToOverlay.ClosePixelManipulator(true);
            }
        }

        /// <summary>
        /// Overlays the gray16 image.
        /// </summary>
        /// <param name="mainImage">Main image.</param>
        /// <param name="imageToOverlay">Image to overlay.</param>
        /// <param name="destPoint">Destination point.</param>
        private void OverlayGray16Image(VintasoftImage mainImage, VintasoftImage imageToOverlay, Point destPoint)
        {
            int mainImageWidth = Math.Min(mainImage.Width - destPoint.X, imageToOverlay.Width);
            int mainImageHeight = Math.Min(mainImage.Height - destPoint.Y, imageToOverlay.Height);

            Palette palette = imageToOverlay.Palette;
            // Same transparent-entry rule as OverlayGray8Image: when this is true, pixels whose
            // bit is 0 are the ones painted.
            bool black = (palette.FindTransparentIndex() == 1);

            byte value = 0;
            if (black)
                value = 255;

            int backgroundColor = palette.GetColor(1 - (black ? 1 : 0));
            // The opaque entry's color becomes one 16-bit gray value, written to every painted
            // pixel.
            int transparColor = ColorBase.ConvertToGrayscale16(backgroundColor);

            PixelManipulator mainPixelManipulator = mainImage.GetPixelManipulator();
            Rectangle mainRectangle = new Rectangle(destPoint, new Size(mainImageWidth, mainImageHeight));
            // Only the clipped area of the main image is locked, so byte 0 of each row is the
            // pixel at destPoint.X.
            mainPixelManipulator.LockPixels(mainRectangle, BitmapLockMode.ReadWrite);
            int rowWidthInBytes = mainPixelManipulator.RowWidthInBytes;
            byte[] mainData = new byte[rowWidthInBytes];

            PixelManipulator imgToOverlayPixelManipulator = imageToOverlay.GetPixelManipulator();
            imgToOverlayPixelManipulator.LockPixels(new Rectangle(0, 0, mainImageWidth, mainImageHeight), BitmapLockMode.Read);
            int rowWidthInBytesImgToOverlay = imgToOverlayPixelManipulator.RowWidthInBytes;
            byte[] imageToOverlayData = new byte[rowWidthInBytesImgToOverlay];

            int firstNonRedRowPixelIndex = 0;
            byte currentByte = 0;
            bool reportProgress = IsProgressChangedHandled();
            float progressStep = 100f / mainImageHeight;

            try
            {
                for (int rowIndex = 0; rowIndex < mainImageHeight; rowIndex++)
                {
                    // A cancel here sets the shared flag and returns; the finally block unlocks
                    // both images.
                    if (reportProgress && !RaiseProgress(rowIndex * progressStep, true))
                    {
                        isCanceled = true;
                        return;
                    }

                    imgToOverlayPixelManipulator.ReadRowDataUnsafe(rowIndex, imageToOverlayData, 0, rowWidthInBytesImgToOverlay);

                    firstNonRedRowPixelIndex = -1;
                    // The scan for the first overlay byte with a painted pixel is the same as in
                    // OverlayGray8Image, including the partial last byte.
                    if (mainImageWidth % 8 == 0)
                    {
                        for (int i = 0; i < rowWidthInBytesImgToOverlay; i++)
                        {
                            if (imageToOverlayData[i] != value)
                            {
                                firstNonRedRowPixelIndex = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < rowWidthInBytesImgToOverlay - 1; i++)
                        {
                            if (imageToOverlayData[i] != value)
                            {
                                firstNonRedRowPixelIndex = i;
                                break;
                            }
                        }

                        if (firstNonRedRowPixelIndex == -1)
                        {
                            // For a width of 10: 10 % 8 = 2 and sdv = 6, so only the top 2 bits of
                            // the last byte are compared.
                            int sdv = 8 - mainImageWidth % 8;
                            if (imageToOverlayData[rowWidthInBytesImgToOverlay - 1] >> sdv != value >> sdv)
                                firstNonRedRowPixelIndex = rowWidthInBytesImgToOverlay - 1;
                        }
                    }

                    if (firstNonRedRowPixelIndex != -1)
                    {
                        mainPixelManipulator.ReadRowDataUnsafe(rowIndex, mainData, 0, rowWidthInBytes);
                        
                        currentByte = imageToOverlayData[firstNonRedRowPixelIndex];

                        // Two bytes per main pixel, so overlay byte k starts at main byte k*8*2;
                        // for example, byte index 1 covers pixels 8 to 15, starting at byte 16.
                        int nextPixelIndex = firstNonRedRowPixelIndex * 8 * 2;
                        byte bitTag = 0x80;
                        // The index moves one 2-byte pixel per step while bitTag moves one bit.
                        for (int i = nextPixelIndex; i < rowWidthInBytes; i += 2)
                        {
                            if (bitTag == 0)
                            {
                                bitTag = 0x80;
                                firstNonRedRowPixelIndex++;
                                currentByte = imageToOverlayData[firstNonRedRowPixelIndex];
                            }

                            if (((currentByte & bitTag) > 0) != black)
                            {
                                // Low byte first, then the high byte on the next line.
                                mainData[i] = (byte)transparColor;
                                mainData[i + 1] = (byte)(transparColor >> 8);
                            }
                            bitTag >>= 1;
                        }
                        mainPixelManipulator.WriteRowDataUnsafe(rowIndex, mainData, 0, rowWidthInBytes);
                    }
                }
                if (reportProgress)
                    RaiseProgress(100, false);
            }
            finally
            {
                // Runs on every exit, the cancel return included.
                mainPixelManipulator.UnlockPixels();
                mainImage.ClosePixelManipulator(true);
                imgToOverlayPixelManipulator.UnlockPixels();
                imageToOverlay.ClosePixelManipulator(true);
            }
        }

        /// <summary>
        /// Overlays the bgr24 image.
        /// </summary>
        /// <param name="mainImage">Main image.</param>
        /// <param name="imageToOverlay">Image to overlay.</param>
        /// <param name="destPoint">Destination point.</param>
        private void OverlayBgr24Image(VintasoftImage mainImage, VintasoftImage imageToOverlay, Point destPoint)
        {
            int mainImageWidth = Math.Min(mainImage.Width - destPoint.X, imageToOverlay.Width);
            int mainImageHeight = Math.Min(mainImage.Height - destPoint.Y, imageToOverlay.Height);

            Palette palette = imageToOverlay.Palette;
            // Same rule as the gray helpers: when this is true, pixels whose bit is 0 are painted.
            bool black = (palette.FindTransparentIndex() == 1);

            byte value = 0;
            if (black)
                value = 255;

            int backgroundColor = palette.GetColor(1 - (black ? 1 : 0));
            // The packed palette color is ARGB, so red is bits 16–23, green is bits 8–15 and blue
            // is bits 0–7.
            byte red = (byte)((backgroundColor >> 16) & 0xFF);
            byte green = (byte)((backgroundColor >> 8) & 0xFF);
            byte blue = (byte)(backgroundColor & 0xFF);

            PixelManipulator mainPixelManipulator = mainImage.GetPixelManipulator();
            Rectangle mainRectangle = new Rectangle(destPoint, new Size(mainImageWidth, mainImageHeight));
            // Only the clipped area of the main image is locked, so each row starts at
            // destPoint.X.
            mainPixelManipulator.LockPixels(mainRectangle, BitmapLockMode.ReadWrite);
            int rowWidthInBytes = mainPixelManipulator.RowWidthInBytes;
            byte[] mainData = new byte[rowWidthInBytes];

            PixelManipulator imgToOverlayPixelManipulator = imageToOverlay.GetPixelManipulator();
            imgToOverlayPixelManipulator.LockPixels(new Rectangle(0, 0, mainImageWidth, mainImageHeight), BitmapLockMode.Read);
            int rowWidthInBytesImgToOverlay = imgToOverlayPixelManipulator.RowWidthInBytes;
            byte[] imageToOverlayData = new byte[rowWidthInBytesImgToOverlay];

            int firstNonRedRowPixelIndex = 0;
            byte currentByte = 0;
            bool reportProgress = IsProgressChangedHandled();
            float progressStep = 100f / mainImageHeight;

            try
            {
                for (int rowIndex = 0; rowIndex < mainImageHeight; rowIndex++)
                {
                    // A cancel here sets the shared flag and returns; the finally block unlocks
                    // both images.
                    if (reportProgress && !RaiseProgress(rowIndex * progressStep, true))
                    {
                        isCanceled = true;
                        return;
                    }

                    imgToOverlayPixelManipulator.ReadRowDataUnsafe(rowIndex, imageToOverlayData, 0, rowWidthInBytesImgToOverlay);

                    firstNonRedRowPixelIndex = -1;
                    // The scan is the same as in OverlayGray8Image; a partial last byte is
                    // compared only in its real high bits.
                    if (mainImageWidth % 8 == 0)
                    {
                        for (int i = 0; i < rowWidthInBytesImgToOverlay; i++)
                        {
                            if (imageToOverlayData[i] != value)
                            {
                                firstNonRedRowPixelIndex = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < rowWidthInBytesImgToOverlay - 1; i++)
                        {
                            if (imageToOverlayData[i] != value)
                            {
                                firstNonRedRowPixelIndex = i;
                                break;
                            }
                        }

                        if (firstNonRedRowPixelIndex == -1)
                        {
                            int sdv = 8 - mainImageWidth % 8;
                            if (imageToOverlayData[rowWidthInBytesImgToOverlay - 1] >> sdv != value >> sdv)
                                firstNonRedRowPixelIndex = rowWidthInBytesImgToOverlay - 1;
                        }
                    }

                    if (firstNonRedRowPixelIndex != -1)
                    {              
                        mainPixelManipulator.ReadRowDataUnsafe(rowIndex, mainData, 0, rowWidthInBytes);

                        currentByte = imageToOverlayData[firstNonRedRowPixelIndex];

                        // Three bytes per main pixel, so overlay byte k starts at main byte k*8*3;
                        // for example, byte index 2 covers pixel 16, at byte 48.
                        int nextPixelIndex = firstNonRedRowPixelIndex * 8 * 3;
                        byte bitTag = 0x80;
                        // Moves one 3-byte pixel per step while bitTag moves one bit through the
                        // overlay byte.
                        for (int i = nextPixelIndex; i < rowWidthInBytes; i += 3)
                        {
                            if (bitTag == 0)
                            {
                                bitTag = 0x80;
                                firstNonRedRowPixelIndex++;
                                currentByte = imageToOverlayData[firstNonRedRowPixelIndex];
                            }

                            if (((currentByte & bitTag) > 0) != black)
                            {
                                // Stored in blue, green, red order.
                                mainData[i] = blue;
                                mainData[i + 1] = green;
                                mainData[i + 2] = red;
                            }
                            bitTag >>= 1;
                        }
                        mainPixelManipulator.WriteRowDataUnsafe(rowIndex, mainData, 0, rowWidthInBytes);
                    }
                }
                if (reportProgress)
                    RaiseProgress(100, false);
            }
            finally
            {
                // Runs on every exit, the cancel return included.
                mainPixelManipulator.UnlockPixels();
                mainImage.ClosePixelManipulator(true);
                imgToOverlayPixelManipulator.UnlockPixels();
                imageToOverlay.ClosePixelManipulator(true);
            }
        }

        /// <summary>
        /// Overlays the bgr48 image.
        /// </summary>
        /// <param name="mainImage">Main image.</param>
        /// <param name="imageToOverlay">Image to overlay.</param>
        /// <param name="destPoint">Destination point.</param>
        private void OverlayBgr48Image(VintasoftImage mainImage, VintasoftImage imageToOverlay, Point destPoint)
        {
            int mainImageWidth = Math.Min(mainImage.Width - destPoint.X, imageToOverlay.Width);
            int mainImageHeight = Math.Min(mainImage.Height - destPoint.Y, imageToOverlay.Height);

            Palette palette = imageToOverlay.Palette;
            // Same rule as the other helpers: when this is true, pixels whose bit is 0 are
            // painted.
            bool black = (palette.FindTransparentIndex() == 1);

            byte value = 0;
            if (black)
                value = 255;

            int backgroundColor = palette.GetColor(1 - (black ? 1 : 0));
            // Each 8-bit channel of the opaque color is scaled to 16 bits by
            // LinearConvert8BitTo16Bit before it is written.
            int red = ColorBase.LinearConvert8BitTo16Bit((byte)((backgroundColor >> 16) & 0xFF));
            int green = ColorBase.LinearConvert8BitTo16Bit((byte)((backgroundColor >> 8) & 0xFF));
            int blue = ColorBase.LinearConvert8BitTo16Bit((byte)(backgroundColor & 0xFF));

            PixelManipulator mainPixelManipulator = mainImage.GetPixelManipulator();
            Rectangle mainRectangle = new Rectangle(destPoint, new Size(mainImageWidth, mainImageHeight));
            // Only the clipped area of the main image is locked, so each row starts at
            // destPoint.X.
            mainPixelManipulator.LockPixels(mainRectangle, BitmapLockMode.ReadWrite);
            int rowWidthInBytes = mainPixelManipulator.RowWidthInBytes;
            byte[] mainData = new byte[rowWidthInBytes];

            PixelManipulator imgToOverlayPixelManipulator = imageToOverlay.GetPixelManipulator();
            imgToOverlayPixelManipulator.LockPixels(new Rectangle(0, 0, mainImageWidth, mainImageHeight), BitmapLockMode.Read);
            int rowWidthInBytesImgToOverlay = imgToOverlayPixelManipulator.RowWidthInBytes;
            byte[] imageToOverlayData = new byte[rowWidthInBytesImgToOverlay];

            int firstNonRedRowPixelIndex = 0;
            byte currentByte = 0;
            bool reportProgress = IsProgressChangedHandled();
            float progressStep = 100f / mainImageHeight;

            try
            {
                for (int rowIndex = 0; rowIndex < mainImageHeight; rowIndex++)
                {
                    // A cancel here sets the shared flag and returns; the finally block unlocks
                    // both images.
                    if (reportProgress && !RaiseProgress(rowIndex * progressStep, true))
                    {
                        isCanceled = true;
                        return;
                    }

                    imgToOverlayPixelManipulator.ReadRowDataUnsafe(rowIndex, imageToOverlayData, 0, rowWidthInBytesImgToOverlay);

                    firstNonRedRowPixelIndex = -1;
                    // The scan is the same as in OverlayGray8Image; a partial last byte is
                    // compared only in its real high bits.
                    if (mainImageWidth % 8 == 0)
                    {
                        for (int i = 0; i < rowWidthInBytesImgToOverlay; i++)
                        {
                            if (imageToOverlayData[i] != value)
                            {
                                firstNonRedRowPixelIndex = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < rowWidthInBytesImgToOverlay - 1; i++)
                        {
                            if (imageToOverlayData[i] != value)
                            {
                                firstNonRedRowPixelIndex = i;
                                break;
                            }
                        }

                        if (firstNonRedRowPixelIndex == -1)
                        {
                            int sdv = 8 - mainImageWidth % 8;
                            if (imageToOverlayData[rowWidthInBytesImgToOverlay - 1] >> sdv != value >> sdv)
                                firstNonRedRowPixelIndex = rowWidthInBytesImgToOverlay - 1;
                        }
                    }

                    if (firstNonRedRowPixelIndex != -1)
                    {                        
                        mainPixelManipulator.ReadRowDataUnsafe(rowIndex, mainData, 0, rowWidthInBytes);

                        currentByte = imageToOverlayData[firstNonRedRowPixelIndex];


                        // Six bytes per main pixel, so overlay byte k starts at main byte k*8*6;
                        // for example, byte index 1 covers pixel 8, at byte 48.
                        int nextPixelIndex = firstNonRedRowPixelIndex * 8 * 6;
                        byte bitTag = 0x80;
                        // Moves one 6-byte pixel per step while bitTag moves one bit through the
                        // overlay byte.
                        for (int i = nextPixelIndex; i < rowWidthInBytes; i += 6)
                        {
                            if (bitTag == 0)
                            {
                                bitTag = 0x80;
                                firstNonRedRowPixelIndex++;
                                currentByte = imageToOverlayData[firstNonRedRowPixelIndex];
                            }

                            if (((currentByte & bitTag) > 0) != black)
                            {
                                // Blue, then green, then red, each 16-bit value stored low byte
                                // first.
                                mainData[i] = (byte)blue;
                                mainData[i + 1] = (byte)(blue >> 8);
                                mainData[i + 2] = (byte)green;
                                mainData[i + 3] = (byte)(green >> 8);
                                mainData[i + 4] = (byte)red;
                                mainData[i + 5] = (byte)(red >> 8);
                            }
                            bitTag >>= 1;
                        }
                        mainPixelManipulator.WriteRowDataUnsafe(rowIndex, mainData, 0, rowWidthInBytes);
                    }
                }
                if (reportProgress)
                    RaiseProgress(100, false);
            }
            finally
            {
                // Runs on every exit, the cancel return included.
                mainPixelManipulator.UnlockPixels();
                mainImage.ClosePixelManipulator(true);
                imgToOverlayPixelManipulator.UnlockPixels();
                imageToOverlay.ClosePixelManipulator(true);
            }
        }
        #endregion

    }
}
