/*
 * Overlays a region of an input image, in place, with an overlay image wherever a mask image
 * allows. ProcessImageInPlace first resizes the overlay and the mask to the region-of-interest
 * size with a nested ResizeCommand when needed. It then converts the overlay to the input's pixel
 * format and palette with a nested conversion command when they differ. Next it locks all three
 * images and picks one row-by-row routine by mask kind and input pixel format. A 1-bit mask takes
 * or keeps each pixel, while an 8-bit mask either thresholds (1, 4 and 8-bit indexed inputs) or
 * alpha-blends (grayscale and color inputs). The progress fields are shared between the nested
 * commands' event handlers and the pixel routines, so every stage reports its share of one 0–100
 * scale, and a cancel in any stage makes the command return false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Overlays the source image with portion of overlay image. 
    /// 
    /// Completing this image processing command pipeline:
    /// 
    /// 	1. Overlay and mask image will be resized (if need) to the size of region of interest.
    /// 	2. Overlay image will be converted (if need) to the pixel format and palette of input image.
    /// 	3. Input image will be overlayed with overlay image according to the mask.
    ///	  
    /// </summary>
    public class OverlayMaskedCommand : ProcessingCommandWithRegion
    {
        /// <summary>
        /// Top bit of a byte. 1-bit rows are scanned from this bit down to bit 0, so the first
        /// pixel of each byte is its most significant bit.
        /// </summary>
        private const byte MASK = 128;        

        /// <summary>
        /// Last percentage passed to RaiseProgress. Each reporter compares its new value against
        /// this one before raising again.
        /// </summary>
        int progressNormalizeConst;
        /// <summary>
        /// Percentage at which the current stage starts. OverlayMaskedCommand_Finished advances it
        /// by one stage's share, 100 / oldProgress.
        /// </summary>
        int progresStartConst;
        /// <summary>
        /// Number of stages the 0–100 progress range is split into: 1 for the pixel pass, plus 2
        /// when overlay and mask are resized, plus 1 when the overlay is converted.
        /// ProcessImageInPlace resets it to 1 on every run.
        /// </summary>
        int oldProgress;
        /// <summary>
        /// Set when RaiseProgress reports a cancel, either in a pixel routine or in the
        /// nested-command handler. ProcessImageInPlace returns its negation.
        /// </summary>
        bool canceled = false;
        /// <summary>
        /// Filled once by the static constructor and returned by SupportedPixelFormats. Being a
        /// read-only wrapper, it can't be changed through the property.
        /// </summary>
        static ReadOnlyCollection<PixelFormat> supportedPixelFormats;

        /// <summary>
        /// Source of the replacement pixels. It is null only on a command built with the
        /// parameterless constructor, because the property setter rejects null.
        /// </summary>
        VintasoftImage overlayImage;
        /// <summary>
        /// Decides which input pixels are replaced (1-bit mask) or how strongly they are blended
        /// (8-bit mask). The setter limits it to BlackWhite, Gray8 or Bgr24.
        /// </summary>
        VintasoftImage maskImage;

        /// <summary>
        /// Static initializer of the <see cref="OverlayMaskedCommand"/> class.
        /// </summary>
        static OverlayMaskedCommand()
        {
            // The eleven formats listed here are exactly the formats dispatched by both switch
            // statements in ProcessImageInPlace. BlackWhite and Indexed1 share one case in each.
            List<PixelFormat> pixelFormatList = new List<PixelFormat>();
            pixelFormatList.Add(PixelFormat.BlackWhite);
            pixelFormatList.Add(PixelFormat.Indexed1);
            pixelFormatList.Add(PixelFormat.Indexed4);
            pixelFormatList.Add(PixelFormat.Indexed8);
            pixelFormatList.Add(PixelFormat.Bgr24);
            pixelFormatList.Add(PixelFormat.Bgr32);
            pixelFormatList.Add(PixelFormat.Bgr48);
            pixelFormatList.Add(PixelFormat.Bgra32);
            pixelFormatList.Add(PixelFormat.Bgra64);
            pixelFormatList.Add(PixelFormat.Gray8);
            pixelFormatList.Add(PixelFormat.Gray16);
            // Exposed only as a read-only collection, so every instance shares this one list.
            supportedPixelFormats = pixelFormatList.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayMaskedCommand"/> class.
        /// </summary>
        public OverlayMaskedCommand()
        {
            // No images are set, so ProcessImageInPlace returns false until both OverlayImage and
            // MaskImage are assigned. Clone builds on this constructor and then copies images
            // across.
            this.overlayImage = null;
            this.overlayImage = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayMaskedCommand"/> class.
        /// </summary>
        /// <param name="overlayImage">The overlay image.</param>
        /// <param name="maskImage">The mask image.</param>
        public OverlayMaskedCommand(VintasoftImage overlayImage, VintasoftImage maskImage)
        {
            // Assignment goes through the properties, so a null image throws
            // ArgumentNullException, and a mask in another pixel format throws FormatException
            // here rather than at processing time.
            this.OverlayImage = overlayImage;
            this.MaskImage = maskImage;
        }

        /// <summary>
        /// Gets the name of image processing command.
        /// </summary>        
        public override string Name
        {
            get
            {
                // Localized display name taken from the culture string table.
                return CultureHelper.StringTable.OverlayMaskedCommandName();
            }
        }

        /// <summary>
        /// Gets the supported images pixel formats.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                // Same shared read-only list for every instance.
                return supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets the overlay image.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// A <paramref name="value"/> is a null reference (Nothing in Visual Basic).
        /// </exception>
        [Description("Overlay image.")]
        [DefaultValue((Object)(null))]
        public VintasoftImage OverlayImage
        {
            get
            {
                return this.overlayImage;
            }
            set
            {
                // Rejecting null means that once an overlay is assigned it can't be cleared
                // through the property.
                if (value == null)
                    throw new ArgumentNullException();
                
                this.overlayImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the mask image.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// A <paramref name="value"/> is a null reference (Nothing in Visual Basic).
        /// </exception>
        /// <exception cref="FormatException">
        /// Format of input image is not <see cref="PixelFormat.BlackWhite"/>, 
        /// <see cref="PixelFormat.Gray8"/> or <see cref="PixelFormat.Bgr24"/>.
        /// </exception>
        [Description("Black-white or 8-bit image mask.")]
        [DefaultValue((Object)(null))]
        public VintasoftImage MaskImage
        {
            get
            {
                return this.maskImage;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                
                // Only these three formats are accepted because ProcessImageInPlace handles two
                // mask kinds. BlackWhite is read as packed bits. Gray8 and Bgr24 are read as bytes
                // stepped by BitsPerPixel / 8, which is 1 or 3.
                if (value.PixelFormat != PixelFormat.BlackWhite && 
                    value.PixelFormat != PixelFormat.Gray8 &&
                    value.PixelFormat != PixelFormat.Bgr24)
                    throw new FormatException(CultureHelper.StringTable.OverlayMaskedCommandMaskPixelFormat());
               
                this.maskImage = value;
            }
        }

        /// <summary>
        /// Gets the output image pixel format for the specified pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of input image.</param>
        /// <returns>The pixel format of output image.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // A supported input keeps its format, because the overlay is converted to the input's
            // format rather than the other way round. Anything else maps to Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a copy of command.
        /// </summary>
        public override object Clone()
        {
            // Built with the parameterless constructor so that CopyTo can assign the image fields
            // directly, without running the property checks again.
            OverlayMaskedCommand res = new OverlayMaskedCommand();
            CopyTo(res);
            return res;
        }

        /// <summary>
        /// Copies all public and protected properties
        /// from this command to specified command.
        /// </summary>
        /// <param name="command">Command for what necessary
        /// to copy properties.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            // Base properties are copied first. The cast below throws InvalidCastException if
            // command is not an OverlayMaskedCommand.
            base.CopyTo(command);
         
            OverlayMaskedCommand cmd = (OverlayMaskedCommand)command;
            // Only references are assigned, so the copy shares the same overlay and mask image
            // objects. A null source field leaves the target's image as it was.
            if (this.overlayImage != null)
                cmd.overlayImage = this.overlayImage;

            if (this.maskImage != null)
                cmd.maskImage = this.maskImage;
        }

        /// <summary>
        /// Processes a image.
        /// </summary>
        /// <param name="image">Image for processing.</param>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // The progress fields are instance state shared with the event handlers, so they are
            // reset on every run of the same command.
            progresStartConst = 0;
            progressNormalizeConst = 0;
            canceled = false;            
            oldProgress = 1;

            // Without both images there is nothing to overlay: the input is left untouched, no
            // progress is raised, and false is returned.
            if (overlayImage == null || maskImage == null)
                return false;

            // An offset past the right or bottom edge leaves no pixels to overlay. An offset
            // exactly equal to the width or height passes this check and gives a zero-width or
            // zero-height region below, so the row loops do nothing.
            if (RegionOfInterest.X > image.Width || RegionOfInterest.Y > image.Height)
                return false;

            // These stay null when no resize or conversion happens. Later code tests them for null
            // to choose between the caller's image and the temporary copy, and to decide what to
            // dispose.
            VintasoftImage overlayImageRes = null;
            VintasoftImage maskImageRes = null;
            // Both sizes start at the images' own sizes. The mask's side is scaled separately
            // below so that the mask keeps its proportion to the overlay.
            Size imagesSize = new Size(overlayImage.Width, overlayImage.Height);
            Size maskImagesSize = new Size(maskImage.Width, maskImage.Height);

            // A zero side in the region of interest means the overlay's own size is kept in that
            // direction. Resizing is needed only when a non-zero side differs from the overlay.
            // Example: a 0 x 300 region on a 200 x 200 overlay resizes it to 200 x 300.
            if (RegionOfInterest.Width != 0 && RegionOfInterest.Width != overlayImage.Width ||
                RegionOfInterest.Height != 0 && RegionOfInterest.Height != overlayImage.Height)
            {
                // Resizing counts as two stages because ResizeCommand runs twice below, once for
                // the overlay and once for the mask, and each run's Finished event advances the
                // stage start.
                oldProgress += 2;
            }
            // A format or palette mismatch adds one stage for the conversion command. With both
            // resize and conversion oldProgress becomes 4, so each stage covers 100 / 4 = 25
            // percent.
            if (overlayImage.PixelFormat != image.PixelFormat || !(image.Palette.Equals(overlayImage.Palette)))
            {
                oldProgress += 1;
            }

            // Same test as above, now used to actually do the resizing after the stage count is
            // known.
            if (RegionOfInterest.Width != 0 && RegionOfInterest.Width != overlayImage.Width ||
                RegionOfInterest.Height != 0 && RegionOfInterest.Height != overlayImage.Height)
            {
                ResizeCommand resizeCommand = new ResizeCommand();
                // Marked nested and wired to both handlers, so its progress is mapped into this
                // command's current stage and its completion moves the stage start forward.
                resizeCommand.IsNested = true;
                resizeCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(OverlayMaskedCommand_Progress);
                resizeCommand.Finished += new EventHandler<ImageProcessedEventArgs>(OverlayMaskedCommand_Finished);

                // The mask's new side is scaled by the mask-to-overlay ratio so the two stay
                // aligned. Example: region height 200, overlay height 100 and mask height 50 give
                // overlay 200 and mask round(200 * 0.5) = 100.
                if (RegionOfInterest.Height != 0)
                {
                    imagesSize.Height = RegionOfInterest.Height;
                    maskImagesSize.Height = (int)Math.Round(RegionOfInterest.Height *
                        ((double)maskImage.Height / overlayImage.Height));
                }
                // Same scaling for width. A zero region width leaves both widths at their starting
                // values, so the resize keeps them unchanged in that direction.
                if (RegionOfInterest.Width != 0)
                {
                    imagesSize.Width = RegionOfInterest.Width;
                    maskImagesSize.Width = (int)Math.Round(RegionOfInterest.Width *
                        ((double)maskImage.Width / overlayImage.Width));
                }

                // The one ResizeCommand is reused: it is set to the overlay's target size and run,
                // then set to the mask's target size and run again.
                resizeCommand.Height = imagesSize.Height;
                resizeCommand.Width = imagesSize.Width;
                // The results are held as temporary images, which this method disposes after the
                // pixel pass.
                overlayImageRes = resizeCommand.Execute(overlayImage);
                resizeCommand.Height = maskImagesSize.Height;
                resizeCommand.Width = maskImagesSize.Width;
                maskImageRes = resizeCommand.Execute(maskImage);
            }

            // Converts when the overlay differs in pixel format or palette, so the pixel routines
            // can copy raw bytes, nibbles or bits from overlay to input without translating them.
            if (overlayImage.PixelFormat != image.PixelFormat || !(image.Palette.Equals(overlayImage.Palette)))
            {
                // For palette-based inputs the overlay must be mapped onto the input's own
                // palette, so that a copied index refers to the same color.
                if (image.PixelFormat == PixelFormat.BlackWhite ||
                    image.PixelFormat == PixelFormat.Indexed1 ||
                    image.PixelFormat == PixelFormat.Indexed4 ||
                    image.PixelFormat == PixelFormat.Indexed8)
                {
                    ChangePixelFormatToPaletteCommand changePixelFormatToPaletteCommand = new ChangePixelFormatToPaletteCommand();
                    changePixelFormatToPaletteCommand.IsNested = true;
                    // BlackWhite input is requested as Indexed1 with the input's palette, keeping
                    // the overlay at 1 bit per pixel.
                    changePixelFormatToPaletteCommand.PixelFormat = (image.PixelFormat == PixelFormat.BlackWhite) ? 
                        PixelFormat.Indexed1 : image.PixelFormat;
                    // The input's palette is passed so that indices in the converted overlay match
                    // the input's indices.
                    changePixelFormatToPaletteCommand.Palette = image.Palette;
                    changePixelFormatToPaletteCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(OverlayMaskedCommand_Progress);
                    changePixelFormatToPaletteCommand.Finished += new EventHandler<ImageProcessedEventArgs>(OverlayMaskedCommand_Finished);

                    // When a resized copy exists it is converted in place. Otherwise the result of
                    // Execute becomes the temporary overlay, which is disposed at the end.
                    if (overlayImageRes != null)
                        changePixelFormatToPaletteCommand.ExecuteInPlace(overlayImageRes);
                    else                    
                        overlayImageRes = changePixelFormatToPaletteCommand.Execute(overlayImage);
                }
                else
                {
                    // Non-palette inputs only need the overlay in the same pixel format.
                    ChangePixelFormatCommand changePixelFormatCommand = new ChangePixelFormatCommand();
                    changePixelFormatCommand.IsNested = true;
                    changePixelFormatCommand.PixelFormat = image.PixelFormat;
                    changePixelFormatCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(OverlayMaskedCommand_Progress);
                    changePixelFormatCommand.Finished += new EventHandler<ImageProcessedEventArgs>(OverlayMaskedCommand_Finished);

                    // Same in-place versus new-image choice as the palette branch.
                    if (overlayImageRes != null)
                        changePixelFormatCommand.ExecuteInPlace(overlayImageRes);
                    else
                        overlayImageRes = changePixelFormatCommand.Execute(overlayImage);
                }
            }

            // The region starts at the region-of-interest offset and is limited by the input's
            // remaining area and by both target sizes. Example: input width 100, offset 80,
            // overlay 50 and mask 60 give a width of min(20, min(50, 60)) = 20.
            Rectangle region = new Rectangle(RegionOfInterest.X, RegionOfInterest.Y, image.Width, image.Height);
            region.Width = Math.Min(image.Width - region.X, Math.Min(imagesSize.Width, maskImagesSize.Width));
            region.Height = Math.Min(image.Height - region.Y, Math.Min(imagesSize.Height, maskImagesSize.Height));

            // The input is locked read-write over the region only; the pixel routines rewrite its
            // rows there.
            PixelManipulator imageManipulator = image.GetPixelManipulator();
            imageManipulator.LockPixels(
                region,
                BitmapLockMode.ReadWrite);

            // Pixels are read from the resized or converted copy when one was made, otherwise from
            // the caller's overlay.
            PixelManipulator overlayImageManipulator = (overlayImageRes !=null) ? 
                overlayImageRes.GetPixelManipulator() : 
                overlayImage.GetPixelManipulator();
            // Overlay and mask are locked from their top-left corner at the region's size, so
            // overlay and mask pixel (0,0) line up with the region's first pixel. Every routine
            // can then use one row index for all three.
            overlayImageManipulator.LockPixels(new Rectangle(0, 0, region.Width, region.Height), BitmapLockMode.Read);

            // Same choice between the temporary mask and the caller's mask.
            PixelManipulator maskImageManipulator = (maskImageRes != null) ?
                maskImageRes.GetPixelManipulator() :
                maskImage.GetPixelManipulator();
            maskImageManipulator.LockPixels(new Rectangle(0, 0, region.Width, region.Height), BitmapLockMode.Read);

            // Bytes per mask pixel. It is used only in the 8-bit branch, as the step between mask
            // samples.
            int maskBpp;
            //black-white mask
            if (maskImage.PixelFormat == PixelFormat.BlackWhite)
            {
                // The bit value that means "keep the input pixel": 0 when the mask palette is
                // black-white, otherwise 1. Every black-white-mask routine overlays a pixel whose
                // mask bit differs from this value.
                int blackColorIndex = (maskImage.Palette.IsBlackWhite) ? 0 : 1;

                // Picks a routine by the input's layout. An input format outside these cases
                // leaves the image unchanged but still returns true unless canceled.
                switch (image.PixelFormat)
                {
                    case PixelFormat.Indexed1:
                    case PixelFormat.BlackWhite:
                        // Indexed1 and BlackWhite both store packed 1-bit pixels, so one routine
                        // serves both.
                        BlackWhite(imageManipulator, overlayImageManipulator, maskImageManipulator, region, blackColorIndex);
                        break;
                    case PixelFormat.Indexed4:
                        // Indexed4 is handled by the nibble routine named Grayscale.
                        Grayscale(imageManipulator, overlayImageManipulator, maskImageManipulator, region, blackColorIndex);
                        break;
                    case PixelFormat.Indexed8:
                        // Indexed8 and Gray8 use byte-per-pixel copies that differ only in name.
                        Indexed(imageManipulator, overlayImageManipulator, maskImageManipulator, region, blackColorIndex);
                        break;
                    case PixelFormat.Gray8:
                        Gray(imageManipulator, overlayImageManipulator, maskImageManipulator, region, blackColorIndex);
                        break;
                    case PixelFormat.Gray16:
                        // The 16-bit gray routine copies two bytes per pixel.
                        Gray16(imageManipulator, overlayImageManipulator, maskImageManipulator, region, blackColorIndex);
                        break;
                    case PixelFormat.Bgr24:
                        // Bgr24 copies 3 bytes per pixel. Bgr32 below also copies 3 of its 4
                        // bytes, leaving the fourth byte of the input as it was, while Bgra32
                        // copies all 4.
                        RGB(imageManipulator, overlayImageManipulator, maskImageManipulator, region, 3, false, blackColorIndex);
                        break;

                    case PixelFormat.Bgr32:
                        RGB(imageManipulator, overlayImageManipulator, maskImageManipulator, region, 4, false, blackColorIndex);
                        break;
                    case PixelFormat.Bgra32:
                        RGB(imageManipulator, overlayImageManipulator, maskImageManipulator, region, 4, true, blackColorIndex);
                        break;
                    case PixelFormat.Bgr48:
                        // The overload without the bool handles 16-bit channels: 3 channels for
                        // Bgr48 and 4 for Bgra64.
                        RGB(imageManipulator, overlayImageManipulator, maskImageManipulator, region, 3, blackColorIndex);
                        break;
                    case PixelFormat.Bgra64:
                        RGB(imageManipulator, overlayImageManipulator, maskImageManipulator, region, 4, blackColorIndex);
                        break;                   
                }            
            }
            else //8-bit mask         
            {                
                // Gray8 gives 1 and Bgr24 gives 3. Only the first byte of each mask pixel is read
                // by the routines.
                maskBpp = maskImage.BitsPerPixel / 8;

                // 1, 4 and 8-bit indexed inputs can only take or keep a pixel, so their routines
                // threshold the mask byte. Grayscale and color inputs are blended by the mask
                // value.
                switch (image.PixelFormat)
                {
                    case PixelFormat.Indexed1:
                    case PixelFormat.BlackWhite:
                        // Thresholds with mask byte > 128.
                        BlackWhiteByteMask(imageManipulator, overlayImageManipulator, maskImageManipulator, region, maskBpp);
                        break;
                    case PixelFormat.Indexed4:
                        GrayscaleByteMask(imageManipulator, overlayImageManipulator, maskImageManipulator, region, maskBpp);
                        break;
                    case PixelFormat.Indexed8:
                        // Thresholds with mask byte >= 128, so a mask value of exactly 128
                        // overlays here but not for 1 or 4-bit inputs.
                        IndexedByteMask(imageManipulator, overlayImageManipulator, maskImageManipulator, region, maskBpp);
                        break;
                    case PixelFormat.Gray8:
                        // Gray8 is blended rather than thresholded.
                        GrayByteMask(imageManipulator, overlayImageManipulator, maskImageManipulator, region, maskBpp);
                        break;
                    case PixelFormat.Gray16:
                        Gray16ByteMask(imageManipulator, overlayImageManipulator, maskImageManipulator, region, maskBpp);
                        break;
                    case PixelFormat.Bgr24:
                        // The bool says whether the fourth byte of a 4-byte pixel is also blended.
                        RGBByteMask(imageManipulator, overlayImageManipulator, maskImageManipulator, region, 3, false, maskBpp);
                        break;

                    case PixelFormat.Bgr32:
                        RGBByteMask(imageManipulator, overlayImageManipulator, maskImageManipulator, region, 4, false, maskBpp);
                        break;
                    case PixelFormat.Bgra32:
                        RGBByteMask(imageManipulator, overlayImageManipulator, maskImageManipulator, region, 4, true, maskBpp);
                        break;
                    case PixelFormat.Bgr48:
                        // 16-bit channel overload, blending all channels by the same 8-bit mask
                        // weight.
                        RGBByteMask(imageManipulator, overlayImageManipulator, maskImageManipulator, region, 3, maskBpp);
                        break;
                    case PixelFormat.Bgra64:
                        RGBByteMask(imageManipulator, overlayImageManipulator, maskImageManipulator, region, 4, maskBpp);
                        break;
                }
            }
            // The pixel pass is the final stage, so its share is added to the stage start here,
            // the same way the nested commands' Finished events add theirs.
            OverlayMaskedCommand_Finished(this, null);

            // The input, the only image written, is closed with true. The overlay and mask are
            // closed with false.
            imageManipulator.UnlockPixels();
            image.ClosePixelManipulator(true);
            overlayImageManipulator.UnlockPixels();
            // Temporary images made by resizing or conversion belong to this method and are
            // disposed. The caller's images are only closed.
            if (overlayImageRes != null)
            {
                overlayImageRes.ClosePixelManipulator(false);
                overlayImageRes.Dispose();
            }
            else
                overlayImage.ClosePixelManipulator(false);
            maskImageManipulator.UnlockPixels();
            // Same rule for the mask: dispose the temporary copy, only close the caller's image.
            if(maskImageRes != null)
            {
                maskImageRes.ClosePixelManipulator(false);
                maskImageRes.Dispose();
            }
            else
                maskImage.ClosePixelManipulator(false);
            // A cancel in any stage gives false, but rows written before the cancel remain in the
            // input.
            return !canceled;
        }

        /// <summary>
        /// Overlays 1bpp image with black-white mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="zeroMask">Which state of pixel of mask image
        /// is overlay pixel.</param>
        private void BlackWhite(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int zeroMask)
        {
            // Copies overlay bits into a 1-bit input wherever the mask bit differs from zeroMask.
            // Input, overlay and mask all use 1 bit per pixel, so one byte index k and one bit
            // maskByte walk all three rows together.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            // Packed row length for 1bpp data. Example: width 10 gives ceiling(1.25) = 2
            // bytes.
            int maskStride = (int)Math.Ceiling(rgnWidth / 8.0);
            // Same packed length as maskStride; with every row at 1 bit per pixel the two values
            // are equal.
            int imageStride = (int)Math.Ceiling(rgnWidth / 8.0);
            byte[] image = new byte[maskStride];
            byte[] overlayImage = new byte[maskStride];
            byte[] mask = new byte[imageStride];

            byte maskByte = MASK;
            int k;
            // Integer division gives this stage's share of 0–100: oldProgress 3 gives 33.
            // progressNormalize2 is the share per row, for example 33 / 66 rows = 0.5.
            float progressNormalize = 100 / this.oldProgress;                        
            float progressNormalize2 = progressNormalize / rgnHeight;

            for (int y = 0; y < rgnHeight; y++)
            {
                // Progress is reported as stage start plus the row's share. A false from
                // RaiseProgress marks the command canceled and returns before this row is read,
                // leaving earlier rows written.
                if (progressNormalize +  (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                // All three rows are read at the same index y, which works because every locked
                // rectangle has the region's size.
                imageManip.ReadRowData(y, image, 0, maskStride);
                overlayImageManip.ReadRowData(y, overlayImage, 0, maskStride);
                maskImageManip.ReadRowData(y, mask, 0, imageStride);
                // The byte and bit position restart at the top bit of byte 0 for each row.
                k = 0;
                maskByte = MASK;                

                for (int x = 0; x < rgnWidth; x++)
                {
                    // The mask bit is turned into 0 or 1 and compared with zeroMask. When they
                    // differ, the overlay's bit is copied by clearing or setting the same bit of
                    // the input byte.
                    if ((((mask[k] & maskByte) != 0) ? 1 : 0) != zeroMask)
                    {
                        if ((overlayImage[k] & maskByte) == 0)
                        {
                            image[k] &= (byte)(~maskByte);
                        }
                        else
                        {
                            image[k] |= maskByte;
                        }
                    }
                    // After bit 0 the walker wraps to 128 and moves to the next byte. With width
                    // 10, bits 128 through 1 of byte 0 are used, then 128 and 64 of byte 1.
                    maskByte >>= 1;
                    if (maskByte == 0)
                    {
                        maskByte = MASK;
                        k++;
                    }
                }

                // The whole packed row is written back. Bits past the region width in the last
                // byte were never touched and keep the values that were read.
                imageManip.WriteRowData(y, image, 0, maskStride);
            }
        }

        /// <summary>
        /// Overlays 4bpp image with black-white mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>        
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="zeroMask">Which state of pixel of mask image
        /// is overlay pixel.</param>        
        private void Grayscale(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int zeroMask)
        {
            // Overlays a 4-bit input with a 1-bit mask. Input and overlay advance one nibble per
            // pixel while the mask advances one bit, so two independent walkers are kept.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            // Row length for 4bpp data: two pixels per byte. Example: width 5 gives
            // ceiling(2.5) = 3 bytes.
            int maskStride = (int)Math.Ceiling(rgnWidth / 2.0);
            // This holds the packed 1-bit mask row length, ceiling(width / 8), and sizes the mask
            // buffer; maskStride above sizes the 4-bit rows.
            int imageStride = (int)Math.Ceiling(rgnWidth / 8.0);
            byte[] image = new byte[maskStride];
            byte[] overlayImage = new byte[maskStride];
            byte[] mask = new byte[imageStride];
            byte maskByteIm = 0;
            // 240 selects the high nibble, which is the first pixel of each byte. Shifting by 4
            // gives 15, the low nibble, and a further shift gives 0, which moves on to the next
            // byte.
            byte maskByte =240;
            byte temp;
            int write = 0;
            float progressNormalize = 100 / this.oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowData(y, image, 0, maskStride);
                overlayImageManip.ReadRowData(y, overlayImage, 0, maskStride);                

                maskImageManip.ReadRowData(y, mask, 0, imageStride);

                maskByteIm = 0;
                write = 0;
                maskByte = 240;
                // maskByteIm indexes the mask byte and maskByteIm2 the bit inside it, starting at
                // the top bit for each row.
                int maskByteIm2 = 128;
                for (int x = 0; x < rgnWidth; x++)
                {
                    // When the mask bit differs from zeroMask, the selected nibble is cleared in
                    // the input and refilled from the same nibble of the overlay; the other nibble
                    // is untouched. Example: input 0x3A, overlay 0xC5, high nibble selected gives
                    // 0xCA.
                    if ((((mask[maskByteIm] & maskByteIm2) != 0) ? 1 : 0) != zeroMask)
                    {
                        image[write] &= (byte)(~maskByte);
                        temp = (byte)(overlayImage[write] & maskByte);
                        image[write] |= temp;
                    }
                    // The mask bit wraps from 1 back to 128 and moves to the next mask byte,
                    // independent of the nibble walker.
                    if (maskByteIm2 == 1)
                    {
                        maskByteIm2 = 128;
                        maskByteIm++;
                    }
                    else
                    {
                        maskByteIm2 >>= 1;
                    }
                    maskByte >>= 4;
                    if (maskByte == 0)
                    {
                        maskByte = 240;
                        write++;
                    }
                }

                // Written back as a whole packed row; a trailing low nibble past an odd width
                // keeps its read value.
                imageManip.WriteRowData(y, image, 0, maskStride);
            }
        }

        /// <summary>
        /// Overlays 8bpp indexed image with black-white mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>        
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="zeroMask">Which state of pixel of mask image
        /// is overlay pixel.</param>  
        private void Indexed(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int zeroMask)
        {
            // Overlays an 8-bit indexed input: one byte per pixel for input and overlay, one bit
            // per pixel for the mask.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int imageStride = rgnWidth;
            int maskStride = (int)Math.Ceiling(rgnWidth / 8.0);
            byte[] image = new byte[imageStride];
            // Here the buffer named overlayImage is sized for the packed mask row and the buffer
            // named mask for the overlay row, matching the reads below.
            byte[] overlayImage = new byte[maskStride];
            byte[] mask = new byte[imageStride];
            int write = 0;
            int read = 0;
            float progressNormalize = 100 / oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowData(y, image, 0, imageStride);
                // The overlay row goes into mask and the mask row into overlayImage.
                overlayImageManip.ReadRowData(y, mask, 0, imageStride);
                maskImageManip.ReadRowData(y, overlayImage, 0, maskStride);

                read = 0;
                write = 0;
                int maskByteIm = 128;
                for (int x = 0; x < rgnWidth; x++)
                {
                    // The mask bit is read from overlayImage. When it differs from zeroMask, the
                    // index is copied from the overlay row held in mask. write equals x, since
                    // pixels are one byte each.
                    if ((((overlayImage[read] & maskByteIm) != 0) ? 1 : 0) != zeroMask)
                    {
                        image[write] = mask[write];
                    }
                    // The mask bit walker wraps after bit 1 to the next byte; for example, pixel 8
                    // reads bit 128 of mask byte 1.
                    if (maskByteIm == 1)
                    {
                        maskByteIm = 128;
                        read++;
                    }
                    else
                    {
                        maskByteIm >>= 1;
                    }
                    write++;
                }

                imageManip.WriteRowData(y, image, 0, imageStride);
            }
        }

        /// <summary>
        /// Overlays 8bpp grayscale image with black-white mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>        
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="zeroMask">Which state of pixel of mask image
        /// is overlay pixel.</param>  
        private void Gray(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int zeroMask)
        {
            // Same byte-per-pixel copy as Indexed, for Gray8 input, with the buffers named the
            // same way.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int imageStride = rgnWidth;
            int maskStride = (int)Math.Ceiling(rgnWidth / 8.0);
            byte[] image = new byte[imageStride];
            byte[] overlayImage = new byte[maskStride];
            byte[] mask = new byte[imageStride];
            int write = 0;
            int read = 0;
            float progressNormalize = 100 / oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowData(y, image, 0, imageStride);
                // As in Indexed, the overlay row is read into mask and the mask bits into
                // overlayImage.
                overlayImageManip.ReadRowData(y, mask, 0, imageStride);
                maskImageManip.ReadRowData(y, overlayImage, 0, maskStride);

                read = 0;
                write = 0;
                int maskByteIm = 128;
                for (int x = 0; x < rgnWidth; x++)
                {
                    // A differing mask bit copies the overlay's gray byte; a matching one keeps
                    // the input's.
                    if ((((overlayImage[read] & maskByteIm) != 0) ? 1 : 0) != zeroMask)
                    {
                        image[write] = mask[write];
                    }
                    if (maskByteIm == 1)
                    {
                        maskByteIm = 128;
                        read++;
                    }
                    else
                    {
                        maskByteIm >>= 1;
                    }
                    write++;
                }

                imageManip.WriteRowData(y, image, 0, imageStride);
            }
        }

        /// <summary>
        /// Overlays 16bpp grayscale image with black-white mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>        
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="zeroMask">Which state of pixel of mask image
        /// is overlay pixel.</param>  
        private void Gray16(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int zeroMask)
        {
            // Overlays a 16-bit gray input: two bytes per pixel for input and overlay, one bit for
            // the mask. Here each buffer holds what its name says.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int imageStride = rgnWidth * 2;
            int maskStride = (int)Math.Ceiling(rgnWidth / 8.0);
            byte[] image = new byte[imageStride];
            byte[] overlayImage = new byte[imageStride];
            byte[] mask = new byte[maskStride];
            int write = 0;
            int read = 0;
            float progressNormalize = 100 / oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                // Uses the Unsafe row accessors, with the same lengths and row index as the safe
                // ones in the other routines.
                imageManip.ReadRowDataUnsafe(y, image, 0, imageStride);
                overlayImageManip.ReadRowDataUnsafe(y, overlayImage, 0, imageStride);
                maskImageManip.ReadRowDataUnsafe(y, mask, 0, maskStride);

                read = 0;
                write = 0;
                int maskByteIm = 128;
                for (int x = 0; x < rgnWidth; x++)
                {
                    if ((((mask[read] & maskByteIm) != 0) ? 1 : 0) != zeroMask)
                    {
                        // Both bytes of the sample are copied together, so byte order does not
                        // matter for this copy.
                        image[write] = overlayImage[write];
                        image[write + 1] = overlayImage[write + 1];
                    }
                    if (maskByteIm == 1)
                    {
                        maskByteIm = 128;
                        read++;
                    }
                    else
                    {
                        maskByteIm >>= 1;
                    }
                    // Two bytes per pixel, while the mask advances one bit.
                    write += 2;
                }

                imageManip.WriteRowDataUnsafe(y, image, 0, imageStride);
            }
        }

        /// <summary>
        /// Overlays 8-bit per channel color image with black-white mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>        
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="channels">Input image's bytes per pixel.</param>
        /// <param name="alpha">Copying the fourth channel, if <b>true</b>.</param>
        /// <param name="zeroMask">Which state of pixel of mask image
        /// is overlay pixel.</param>  
        private void RGB(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int channels, bool alpha, int zeroMask)
        {
            // Overlays an 8-bit-per-channel color input with a 1-bit mask; channels is the byte
            // count per pixel. As in Indexed, mask holds the overlay row and overlayImage the mask
            // bits.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int imageStride = rgnWidth * channels;
            int maskStride = (int)Math.Ceiling(rgnWidth / 8.0);
            byte[] image = new byte[imageStride];
            int write = 0;
            byte[] overlayImage = new byte[maskStride];
            int read = 0;
            byte[] mask = new byte[imageStride];

            float progressNormalize = 100 / this.oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;
            //processing the image
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowDataUnsafe(y, image, 0, imageStride);
                // Overlay row into mask, packed mask row into overlayImage.
                overlayImageManip.ReadRowDataUnsafe(y, mask, 0, imageStride);
                maskImageManip.ReadRowDataUnsafe(y, overlayImage, 0, maskStride);

                write = 0;
                read = 0;

                int maskByteIm = 128;
                for (int x = 0; x < rgnWidth; x++)
                {
                    if ((((overlayImage[read] & maskByteIm) != 0) ? 1 : 0) != zeroMask)
                    {
                        // The first three bytes are always copied. The fourth is copied only when
                        // alpha is true, so Bgr32 keeps the input's fourth byte and Bgra32 takes
                        // the overlay's.
                        image[write] = mask[write];
                        image[write + 1] = mask[write + 1];
                        image[write + 2] = mask[write + 2];
                        if (alpha)
                            image[write + 3] = mask[write + 3];                        
                    }
                    if (maskByteIm == 1)
                    {
                        maskByteIm = 128;
                        read++;
                    }
                    else
                    {
                        maskByteIm >>= 1;
                    }
                    // Advances a whole pixel: 3 bytes for Bgr24, 4 for Bgr32 and Bgra32.
                    write += channels;
                                        
                }

                imageManip.WriteRowDataUnsafe(y, image, 0, imageStride);
            }
        }

        /// <summary>
        /// Overlays 16-bit per channel color image with black-white mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>        
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="channels">Input image's channel count.</param>
        /// <param name="zeroMask">Which state of pixel of mask image
        /// is overlay pixel.</param>  
        private void RGB(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int channels, int zeroMask)
        {
            // Overlays 16-bit-per-channel color. stride is bytes per pixel: 6 for Bgr48, 8 for
            // Bgra64.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int stride = channels * 2;
            int imageStride = rgnWidth * stride;
            int maskStride = (int)Math.Ceiling(rgnWidth / 8.0);
            byte[] image = new byte[imageStride];
            int write = 0;
            byte[] overlayImage = new byte[maskStride];
            int read = 0;
            byte[] mask = new byte[imageStride];
            float progressNormalize = 100 / this.oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;

            //processing the image
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowDataUnsafe(y, image, 0, imageStride);
                // Overlay row into mask, packed mask row into overlayImage, as in the 8-bit color
                // overload.
                overlayImageManip.ReadRowDataUnsafe(y, mask, 0, imageStride);
                maskImageManip.ReadRowDataUnsafe(y, overlayImage, 0, maskStride);

                write = 0;
                read = 0;

                int maskByteIm = 128;
                for (int x = 0; x < rgnWidth; x++)
                {
                    if ((((overlayImage[read] & maskByteIm) != 0) ? 1 : 0) != zeroMask)
                    {
                        // Six bytes are three 16-bit channels; two more are copied when channels
                        // is 4.
                        image[write] = mask[write];
                        image[write + 1] = mask[write + 1];
                        image[write + 2] = mask[write + 2];
                        image[write + 3] = mask[write + 3];
                        image[write + 4] = mask[write + 4];
                        image[write + 5] = mask[write + 5];
                        if (channels == 4)
                        {
                            image[write + 6] = mask[write + 6];
                            image[write + 7] = mask[write + 7];
                        }
                    }
                    if (maskByteIm == 1)
                    {
                        maskByteIm = 128;
                        read++;
                    }
                    else
                    {
                        maskByteIm >>= 1;
                    }
                    // Advances 6 or 8 bytes per pixel while the mask advances one bit.
                    write += stride;
                }

                imageManip.WriteRowDataUnsafe(y, image, 0, imageStride);
            }
        }

        /// <summary>
        /// Overlays 1bpp image with 8-bit mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="maskBpp">Mask image's bytes per pixel.</param>
        private void BlackWhiteByteMask(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int maskBpp)
        {
            // Overlays a 1-bit input with an 8-bit mask. Input and overlay bits are walked by k
            // and maskByte, and mask bytes by read, stepping maskBpp.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int imageStride = (int)Math.Ceiling(rgnWidth / 8.0);
            int maskStride = rgnWidth * maskBpp;
            byte[] image = new byte[imageStride];
            byte[] overlayImage = new byte[imageStride];
            byte[] mask = new byte[maskStride];
            int read = 0;
            byte maskByte = MASK;
            int k;
            float progressNormalize = 100 / this.oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;

            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowData(y, image, 0, imageStride);
                overlayImageManip.ReadRowData(y, overlayImage, 0, imageStride);
                maskImageManip.ReadRowData(y, mask, 0, maskStride);
                k = 0;
                maskByte = MASK;
                read = 0;

                for (int x = 0; x < rgnWidth; x++)
                {
                    // Strictly greater than 128: a mask byte of 128 keeps the input bit, 129 takes
                    // the overlay bit. Only the first byte of each mask pixel counts.
                    if (mask[read] > 128)
                    {
                        if ((overlayImage[k] & maskByte) == 0)
                        {
                            image[k] &= (byte)(~maskByte);
                        }
                        else
                        {
                            image[k] |= maskByte;
                        }
                    }
                    maskByte >>= 1;
                    if (maskByte == 0)
                    {
                        maskByte = MASK;
                        k++;
                    }
                    // For a Bgr24 mask this steps 3, skipping the other two bytes of each mask
                    // pixel.
                    read += maskBpp;
                }

                imageManip.WriteRowData(y, image, 0, imageStride);
            }
        }

        /// <summary>
        /// Overlays 4bpp image with 8-bit mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="maskBpp">Mask image's bytes per pixel.</param>
        private void GrayscaleByteMask(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int maskBpp)
        {
            // Overlays a 4-bit input with an 8-bit mask, using the same nibble walk as Grayscale
            // and the same > 128 threshold as BlackWhiteByteMask.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int imageStride = (int)Math.Ceiling(rgnWidth / 2.0);
            int maskStride = rgnWidth * maskBpp;
            byte[] image = new byte[imageStride];
            byte[] overlayImage = new byte[imageStride];
            byte[] mask = new byte[maskStride];
            int read = 0;
            byte maskByte = 240;
            byte temp;
            int write = 0;
            float progressNormalize = 100 / this.oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowData(y, image, 0, imageStride);
                overlayImageManip.ReadRowData(y, overlayImage, 0, imageStride);
                maskImageManip.ReadRowData(y, mask, 0, maskStride);

                read = 0;
                write = 0;
                maskByte = 240;
                for (int x = 0; x < rgnWidth; x++)
                {
                    if (mask[read] > 128)
                    {
                        // The selected nibble is cleared, then refilled from the overlay's
                        // matching nibble.
                        image[write] &= (byte)(~maskByte);
                        temp = (byte)(overlayImage[write] & maskByte);
                        image[write] |= temp;
                    }
                    // 240 then 15, then 0 advances to the next input byte; read advances one mask
                    // pixel per input pixel.
                    maskByte >>= 4;
                    if (maskByte == 0)
                    {
                        maskByte = 240;
                        write++;
                    }
                    read += maskBpp;
                }

                imageManip.WriteRowData(y, image, 0, imageStride);
            }
        }

        /// <summary>
        /// Overlays 8bpp indexed image with 8-bit mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="maskBpp">Mask image's bytes per pixel.</param>
        private void IndexedByteMask(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int maskBpp)
        {
            // Overlays an 8-bit indexed input with an 8-bit mask. Pixels are one byte each, so x
            // indexes input and overlay directly.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int imageStride = rgnWidth;
            int maskStride = rgnWidth * maskBpp;
            byte[] image = new byte[imageStride];
            byte[] mask = new byte[maskStride];
            int read = 0;
            byte[] overlayImage = new byte[imageStride];
            float progressNormalize = 100 / oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowData(y, image, 0, imageStride);
                overlayImageManip.ReadRowData(y, overlayImage, 0, imageStride);
                maskImageManip.ReadRowData(y, mask, 0, maskStride);

                read = 0;
                for (int x = 0; x < rgnWidth; x++)
                {
                    // Threshold is >= 128 here, so mask value 128 overlays this format but not the
                    // 1 or 4-bit ones.
                    if (mask[read] >= 128)
                    {
                        image[x] = overlayImage[x];
                    }
                    read += maskBpp;
                }

                imageManip.WriteRowData(y, image, 0, imageStride);
            }
        }

        /// <summary>
        /// Blends 8bpp grayscale image with overlay image using 8-bit mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="maskBpp">Mask image's bytes per pixel.</param>
        private void GrayByteMask(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int maskBpp)
        {
            // Blends a Gray8 input toward the overlay by the mask value instead of thresholding.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int imageStride = rgnWidth;
            int maskStride = rgnWidth * maskBpp;
            byte[] image = new byte[imageStride];
            byte[] mask = new byte[maskStride];
            int read = 0;
            byte[] overlayImage = new byte[imageStride];
            float progressNormalize = 100 / oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowData(y, image, 0, imageStride);
                overlayImageManip.ReadRowData(y, overlayImage, 0, imageStride);
                maskImageManip.ReadRowData(y, mask, 0, maskStride);

                read = 0;
                for (int x = 0; x < rgnWidth; x++)
                {
                    // Weighted average in integer arithmetic, truncated: mask 0 keeps the input
                    // and mask 255 gives the overlay. Example: input 100, overlay 200, mask 64
                    // gives (19100 + 12800) / 255 = 125.
                    image[x] = (byte)((image[x] * (255 - mask[read]) + overlayImage[x] * mask[read]) / 255);
                    read += maskBpp;
                }

                imageManip.WriteRowData(y, image, 0, imageStride);
            }
        }

        /// <summary>
        /// Blends 16bpp grayscale image with overlay image using 8-bit mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>        
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="maskBpp">Mask image's bytes per pixel.</param>
        private void Gray16ByteMask(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int maskBpp)
        {
            // Blends a 16-bit gray input using an 8-bit mask. Here mask holds the overlay row and
            // overlayImage, sized by ovrlStride, holds the mask row.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int imageStride = rgnWidth * 2;
            int ovrlStride = rgnWidth * maskBpp;
            byte[] image = new byte[imageStride];
            int write = 0;
            uint pixel = 0;
            byte[] overlayImage = new byte[ovrlStride];
            int read = 0;
            uint alpha = 0;
            byte[] mask = new byte[imageStride];
            uint resPixel = 0;

            float progressNormalize = 100 / this.oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowDataUnsafe(y, image, 0, imageStride);
                // Overlay row into mask, mask row into overlayImage.
                overlayImageManip.ReadRowDataUnsafe(y, mask, 0, imageStride);
                maskImageManip.ReadRowDataUnsafe(y, overlayImage, 0, ovrlStride);

                write = 0;
                read = 0;

                for (int x = 0; x < rgnWidth; x++)
                {
                    // Get the pixel of source image.
                    pixel = (uint)(image[write] | image[write + 1] << 8);

                    // Get the pixel of overlay image.
                    resPixel = (uint)(mask[write] | mask[write + 1] << 8);

                    // Multiplying by 257 maps 0–255 onto the full 16-bit range exactly: 255 * 257
                    // = 65535 and 128 * 257 = 32896.
                    alpha = (uint)(overlayImage[read]*257) ;

                    // The two weights sum to 65535, so the numerator is at most 65535 * 65535 =
                    // 4294836225, which fits in uint. The division truncates.
                    resPixel = (pixel * (65535 - alpha) + resPixel * alpha) / 65535;

                    // Stored low byte first, matching how the sample was assembled above.
                    image[write] = (byte)(resPixel);
                    image[write + 1] = (byte)(resPixel >> 8);
                    
                    //go to the next pixel
                    write += 2;                    
                    read  += maskBpp;
                }

                imageManip.WriteRowDataUnsafe(y, image, 0, imageStride);
            }
        }

        /// <summary>
        /// Blends 8-bit per channel color image with overlay image using 8-bit mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>        
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="channels">Input image's bytes per pixel.</param>
        /// <param name="hasAlpha">Processing the fourth channel, if <b>true</b>.</param>
        /// <param name="maskBpp">Mask image's bytes per pixel.</param>
        private void RGBByteMask(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int channels, bool hasAlpha, int maskBpp)
        {
            // Blends an 8-bit-per-channel color input by the first byte of each mask pixel. Again
            // mask holds the overlay row and overlayImage the mask row.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int imageStride = rgnWidth * channels;
            int maskStride = rgnWidth * maskBpp;
            byte[] image = new byte[imageStride];
            int write = 0;
            byte[] overlayImage = new byte[maskStride];
            int read = 0;
            uint alpha = 0;
            byte[] mask = new byte[imageStride];
            uint resPixel = 0;
            uint topPixel = 0;
            uint botPixel = 0;

            float progressNormalize = 100 / oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;
            //processing the image
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowDataUnsafe(y, image, 0, imageStride);
                overlayImageManip.ReadRowDataUnsafe(y, mask, 0, imageStride);
                maskImageManip.ReadRowDataUnsafe(y, overlayImage, 0, maskStride);

                write = 0;
                read = 0;

                for (int x = 0; x < rgnWidth; x++)
                {
                    alpha = overlayImage[read];                    

                    // 255 copies the overlay pixel and 0 leaves the input unchanged; both skip the
                    // arithmetic. Any other value blends each channel.
                    if (alpha == 255)
                    {
                        image[write] = mask[write];
                        image[write + 1] = mask[write + 1];
                        image[write + 2] = mask[write + 2];
                        // With hasAlpha false, as for Bgr32, the fourth byte is left as read in
                        // both the copy and the blend paths.
                        if (hasAlpha)
                            image[write + 3] = mask[write + 3];
                    }
                    else if (alpha!=0)
                    {
                        // Get the pixel of source image.
                        topPixel = image[write];
                        botPixel = mask[write];                        
                        // The numerator is at most 255 * 255, so uint cannot overflow. Example:
                        // alpha 51, input 200, overlay 50 gives (40800 + 2550) / 255 = 170.
                        resPixel = (byte)((topPixel * (255 - alpha) + botPixel * alpha) / 255);
                        image[write] = (byte)resPixel;

                        topPixel = image[write + 1];
                        botPixel = mask[write + 1];                        
                        resPixel = (byte)((topPixel * (255 - alpha) + botPixel * alpha) / 255);
                        image[write + 1] = (byte)resPixel;

                        topPixel = image[write + 2];
                        botPixel = mask[write + 2];                        
                        resPixel = (byte)((topPixel * (255 - alpha) + botPixel * alpha) / 255);
                        image[write + 2] = (byte)resPixel;

                        if (hasAlpha)
                        {
                            topPixel = image[write + 3];
                            botPixel = mask[write + 3];
                            resPixel = (byte)((topPixel * (255 - alpha) + botPixel * alpha) / 255);
                            image[write + 3] = (byte)resPixel;
                        }
                    }
                    
                    write += channels;
                    read += maskBpp;                    
                }

                imageManip.WriteRowDataUnsafe(y, image, 0, imageStride);
            }
        }

        /// <summary>
        /// Blends 16-bit per channel color image with overlay image using 8-bit mask.
        /// </summary>
        /// <param name="imageManip">Input image's manipulator.</param>
        /// <param name="overlayImageManip">Overlay image's manipulator.</param>        
        /// <param name="maskImageManip">Mask image's manipulator.</param>
        /// <param name="regionRect">Region of input image.</param>
        /// <param name="channels">Input image's channel count.</param>
        /// <param name="maskBpp">Mask image's bytes per pixel.</param>
        private void RGBByteMask(PixelManipulator imageManip, PixelManipulator overlayImageManip, PixelManipulator maskImageManip, Rectangle regionRect, int channels, int maskBpp)
        {
            // Blends 16-bit-per-channel color by an 8-bit mask. The weight is computed once per
            // pixel and applied to every channel, as in Gray16ByteMask.
            int rgnWidth = regionRect.Width;
            int rgnHeight = regionRect.Height;
            int stride = channels * 2;
            int imageStride = rgnWidth * stride;
            int maskStride = rgnWidth * maskBpp;
            byte[] image = new byte[imageStride];
            int write = 0;
            uint pixel = 0;
            byte[] overlayImage = new byte[maskStride];
            int read = 0;
            uint alpha = 0;
            byte[] mask = new byte[imageStride];
            uint resPixel = 0;
            uint topPixel = 0;
            uint botPixel = 0;

            float progressNormalize = 100 / oldProgress;
            float progressNormalize2 = progressNormalize / rgnHeight;
            //processing the image
            for (int y = 0; y < rgnHeight; y++)
            {
                if (progressNormalize + (int)(y * progressNormalize2) != this.progressNormalizeConst)
                {
                    this.progressNormalizeConst = this.progresStartConst + (int)(y * progressNormalize2);
                    if (!RaiseProgress(this.progressNormalizeConst, true))
                    {
                        this.canceled = true;
                        return;
                    }
                }

                imageManip.ReadRowDataUnsafe(y, image, 0, imageStride);
                overlayImageManip.ReadRowDataUnsafe(y, mask, 0, imageStride);
                maskImageManip.ReadRowDataUnsafe(y, overlayImage, 0, maskStride);

                write = 0;
                read = 0;

                for (int x = 0; x < rgnWidth; x++)
                {
                    // Get the pixel of source image.
                    topPixel = (uint)(image[write] | image[write + 1] << 8);
                    botPixel = (uint)(mask[write] | mask[write + 1] << 8);
                    // Same 0–255 to 0–65535 scaling as Gray16ByteMask, shared by all channels of
                    // this pixel.
                    alpha = (uint)(overlayImage[read] * 257);

                    resPixel = (topPixel * (65535 - alpha) + botPixel * alpha) / 65535;
                    image[write] = (byte)(resPixel);
                    image[write + 1] = (byte)(resPixel >> 8);

                    // Get the pixel of source image.                    
                    topPixel = (uint)(image[write + 2] | image[write + 3] << 8);
                    botPixel = (uint)(mask[write + 2] | mask[write + 3] << 8);

                    resPixel = (topPixel * (65535 - alpha) + botPixel * alpha) / 65535;
                    image[write + 2] = (byte)(resPixel);
                    image[write + 3] = (byte)(resPixel >> 8);

                    // Get the pixel of source image.                    
                    topPixel = (uint)(image[write + 4] | image[write + 5] << 8);
                    botPixel = (uint)(mask[write + 4] | mask[write + 5] << 8);

                    resPixel = (topPixel * (65535 - alpha) + botPixel * alpha) / 65535;
                    image[write + 4] = (byte)(resPixel);
                    image[write + 5] = (byte)(resPixel >> 8);

                    // The fourth channel is blended only for Bgra64; Bgr48 pixels are 6 bytes and
                    // have none.
                    if (channels == 4)
                    {
                        // Get the pixel of source image.
                        pixel = (uint)(image[write + 6] | image[write + 7] << 8);

                        // Get the pixel of overlay image.                        
                        botPixel = (uint)(mask[write + 6] | mask[write + 7] << 8);

                        pixel = (pixel * (65535 - alpha) + botPixel * alpha) / 65535;
                        image[write + 6] = (byte)(pixel);
                        image[write + 7] = (byte)(pixel >> 8);
                    }

                    write += stride;
                    read += maskBpp;
                }

                imageManip.WriteRowDataUnsafe(y, image, 0, imageStride);
            }
        }
        
        /// <summary>
        /// Maps a nested command's 0–100 progress into the current stage as start plus e.Progress /
        /// oldProgress. Example: stage start 25, oldProgress 4 and nested progress 60 give 25 + 15
        /// = 40.
        /// </summary>
        void OverlayMaskedCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            if (this.progresStartConst + e.Progress / oldProgress != this.progressNormalizeConst)
            {
                this.progressNormalizeConst = this.progresStartConst + e.Progress / oldProgress;
                // A cancel from RaiseProgress, or one already recorded, is handed back to the
                // nested command through e.Cancel. Setting canceled makes ProcessImageInPlace
                // return false.
                if (!RaiseProgress(this.progressNormalizeConst, (e.CanCancel)) ||
                    canceled)
                {
                    e.Cancel = true;
                    this.canceled = true;
                }
            }
        }

        void OverlayMaskedCommand_Finished(object sender, ImageProcessedEventArgs e)
        {
            // Advances the stage start once for each Finished event and once after the pixel pass.
            // With oldProgress 4 the start moves 25, 50, 75, 100; with 3 the integer share is 33,
            // so it ends at 99.
            progresStartConst += 100 / oldProgress;
        }
    }
}
