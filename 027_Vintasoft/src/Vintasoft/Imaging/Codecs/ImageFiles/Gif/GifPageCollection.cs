using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Gif
{
    /// <summary>
    /// Represents the collection of GIF page.
    /// </summary>
    public class GifPageCollection : ImagePageCollection<GifPage>
    {

        #region Fields

        /// <summary>
        /// List of GIF pages.
        /// </summary>
        private List<GifPage> pages;

        /// <summary>
        /// Image descriptor block.
        /// </summary>
        private ColorConversion.ImageDescriptorBlock source;

        /// <summary>
        /// GIF file.
        /// </summary>
        GifFile gifFile;

        /// <summary>
        /// Palette utilities.
        /// </summary>
        private ColorConversion.ImagePaletteUtils imageQuantizer = new ColorConversion.ImagePaletteUtils();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GifPageCollection"/> class.
        /// </summary>
        /// <param name="gifFile">GIF file.</param>
        /// <param name="source">Image descriptor block.</param>
        /// <param name="pages">List of GIF pages.</param>
        internal GifPageCollection(GifFile gifFile, ColorConversion.ImageDescriptorBlock source, List<GifPage> pages)
        {
            this.gifFile = gifFile;
            this.pages = pages;
            this.source = source;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the number of GIF pages.
        /// </summary>
        public override int Count
        {
            get { return pages.Count; }
        }

        /// <summary>
        /// Gets or sets the GIF page with the specified index.
        /// </summary>
        /// <param name="index">Index of GIF page.</param>
        public override GifPage this[int index]
        {
            get
            {
                return pages[index];
            }
            set
            {
                // Replacing a page is a remove followed by an insert, so the remove re-optimizes
                // neighbours first and the insert then applies its own membership and duplicate
                // checks to the new value.
                RemoveAt(index);
                Insert(index, value);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Inserts a GIF page into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index where <paramref name="page"/> should be inserted.</param>
        /// <param name="page">GIF page to insert.</param>
        public override void Insert(int index, GifPage page)
        {
            // A page can only belong to the file it was created for, because its pixel data and
            // palette refer to that file's logical screen.
            if (page.GifFile != this.gifFile)
                throw new ArgumentException(Imaging.Res.GetString("GifPageCollection_GifPageNotBelongThatFile"));

            // The same page object may appear in the list only once; a duplicate would make
            // IndexOf and Remove ambiguous.
            if (IndexOf(page) >= 0)
                throw new ArgumentException(Imaging.Res.GetString("GifPageCollection_GifPageAlreadyInFile"));

            // Following pages are expanded to full frames before the insert, because their stored
            // difference regions were computed against the page that used to precede them.
            OptimizePagesForInsert(index, false);
            // A restore-to-background disposal makes the inserted page independent of whatever
            // frame ends up after it.
            page.DisposalMethod = DisposalMethod.RestoreToBackgroundColor;
            pages.Insert(index, page);
        }

        /// <summary>
        /// Inserts a page contents of <see cref="VintasoftImage"/> into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index where <paramref name="image"/> should be inserted.</param>
        /// <param name="image">The image.</param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the inserting progress.</param>
        public override void Insert(int index, VintasoftImage image, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            if (image == null)
                throw new ArgumentNullException(Res.GetString("Global_ArgumentCannotBenull"));

            // The single image is wrapped in a temporary collection so that one code path handles
            // both overloads; disposing the wrapper is expected to leave the caller's image
            // untouched.
            using (ImageCollection images = new ImageCollection())
            {
                images.Add(image);
                Insert(index, images, progressController);
            }
        }

        /// <summary>
        /// Inserts page contents of <see cref="ImageCollection"/> into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index where <paramref name="images"/> should be inserted.</param>
        /// <param name="images">The images.</param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls
        /// the inserting progress.</param>
        public override void Insert(int index, ImageCollection images, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            // Index may equal Count, which appends to the end; any larger value or a negative one
            // is rejected.
            if (index < 0 || index > this.Count)
                throw new ArgumentOutOfRangeException(Res.GetString("Codec_ArgumentOutOfRange"));
            if (images == null)
                throw new ArgumentNullException(Res.GetString("Codec_ArgumentCannotBeNull"));

            // if images collection is empty
            if (images.Count == 0)
                // do nothing
                return;

            // create temp collection of images
            ImageCollection tempImages = new ImageCollection();

            // declare a list with target pages
            GifPage[] newPages = new GifPage[images.Count];

            // depending from create page method
            switch (gifFile.CreatePageFromImageMethod)
            {
                // if GIF page should be created, palette for which will be choice
                // from GIF logical screen palette and from image palette
                case CreatePageMethod.UseGlobalOrLocalPalette:

                    // convert non-indexed images of image collection
                    images = imageQuantizer.ConvertNonIndexedImages(images, tempImages);

                    // if GIF logical screen palette is null or GIF file is empty
                    if (gifFile.LogicalScreenPalette == null || this.Count == 0)
                    {
                        // if images have a uniform color palette
                        if (imageQuantizer.HasUniformPalette(images))
                        {
                            // get color palette from first image
                            Palette palette = images[0].Palette;
                            // With an empty file or no global palette, a uniform palette becomes
                            // the logical screen palette, so the new pages need no local palette.
                            gifFile.LogicalScreenPalette = palette;
                            // Every image shares the first image's palette here, so each page is
                            // created without a local palette.
                            for (int i = 0; i < images.Count; i++)
                                newPages[i] = new GifPage(gifFile, source, images[i], false);
                        }
                        else // images have different color palettes
                        {
                            // add local color palette to each page
                            for (int i = 0; i < images.Count; i++)
                                newPages[i] = new GifPage(gifFile, source, images[i], true);
                        }
                    }
                    else // GIF logical screen palette isn't null
                    {
                        // for all source images
                        for (int i = 0; i < images.Count; i++)
                        {
                            // compare logical screen and image palette
                            bool localPalette = !(imageQuantizer.FirstMismatchIndex(gifFile.LogicalScreenPalette, images[i].Palette) == 0);
                            // create a gif page
                            newPages[i] = new GifPage(gifFile, source, images[i], localPalette);
                        }
                    }
                    // In this case the logical screen palette is kept as it is, and differing
                    // images carry their own palettes.
                    break;

                // if GIF page should be created, palette for which will be taken only from logical screen palette
                case CreatePageMethod.UseOnlyGlobalPalette:

                    // if GIF logical screen palette is null or GIF file is empty
                    if (gifFile.LogicalScreenPalette == null || this.Count == 0)
                    {
                        // merge palettes of images
                        images = imageQuantizer.MergePalettes(images, tempImages);
                        // take the first palette from images
                        gifFile.LogicalScreenPalette = images[0].Palette;
                    }
                    else // GIF logical screen palette is not null
                    {
                        // update palette of images (use color palette from screen)
                        images = imageQuantizer.ConvertToPalette(images, tempImages, gifFile.LogicalScreenPalette);
                    }
                    
                    // for all images
                    for (int i = 0; i < images.Count; i++)
                        // create a new gif page
                        newPages[i] = new GifPage(gifFile, source, images[i], false);
                    // In this mode pages never carry a local palette.
                    break;

                // default
                default:
                    // Only the two page creation methods above are handled; any other value fails
                    // before the collection is changed.
                    throw new NotSupportedException();
            }

            // dispose images from tempImages
            tempImages.ClearAndDisposeItems();

            // if new pages count + current count greater than one
            if (newPages.Length + this.Count > 1)
            {
                // set page properties
                for (int i = 0; i < newPages.Length; i++)
                    newPages[i].DisposalMethod = DisposalMethod.RestoreToBackgroundColor;
            }

            // optimize pages for insert
            OptimizePagesForInsert(index, false);

            // insert new pages
            pages.InsertRange(index, newPages);
        }

        /// <summary>
        /// Removes the specified GIF page from the collection.
        /// </summary>
        /// <param name="page">The GIF page.</param>
        /// <returns>
        /// true if the GIF page is successfully found and removed; 
        /// otherwise, false. This method returns false if GIF page 
        /// is not found in the collection.
        /// </returns>
        public override bool Remove(GifPage page)
        {
            // Returns false without changing anything when the page is not in the collection.
            int num = IndexOf(page);
            if (num >= 0)
                RemoveAt(num);
            return num >= 0;
        }

        /// <summary>
        /// Removes the specified count GIF pages from the collection at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The number of GIF pages to remove.</param>
        public override void RemoveAt(int index, int count)
        {
            // Each removal shifts later pages down, so removing at the same index count times
            // deletes a contiguous run.
            for (int i = 0; i < count; i++)
                RemoveAt(index);
        }

        /// <summary>
        /// Removes the GIF page at the specified index.
        /// </summary>
        /// <param name="index">The index of the GIF page to remove.</param>
        public override void RemoveAt(int index)
        {
            // deoptimize page that will be removed
            pages[index].Deoptimize();

            // When the last page is removed, no page follows it, so there is nothing to
            // re-optimize.
            if (index < Count - 1)
                OptimizePagesForInsert(index, true);

            pages.RemoveAt(index);
        }

        /// <summary>
        /// Removes all GIF pages from the <see cref="GifPageCollection"/>.
        /// </summary>
        public override void Clear()
        {
            // deoptimize each page
            for (int i = 0; i < Count; i++)
                pages[i].Deoptimize();

            ClearPages();
        }

        /// <summary>
        /// Determines whether the GIF page is in the <see cref="GifPageCollection"/>.
        /// </summary>
        /// <param name="item">The GIF page to locate in the <see cref="GifPageCollection"/>.</param>
        public override bool Contains(GifPage item)
        {
            return pages.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the <see cref="GifPageCollection"/> to an array, starting at the specified index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional <see cref="Array"/> that is the destination of the elements copied from 
        /// <see cref="GifPageCollection"/>. The <see cref="Array"/> must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        public override void CopyTo(GifPage[] array, int arrayIndex)
        {
            pages.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator that iterates through this collection.
        /// </summary>
        /// <returns>
        /// An enumerator that iterates through the <see cref="GifPageCollection"/>.
        /// </returns>
        public override IEnumerator<GifPage> GetEnumerator()
        {
            return pages.GetEnumerator();
        }

        /// <summary>
        /// Searches for the specified GIF page and returns the zero-based index 
        /// of the first occurrence within the <see cref="GifPageCollection"/>.
        /// </summary>
        /// <param name="item">The GIF page to locate in the <see cref="GifPageCollection"/></param>
        public override int IndexOf(GifPage item)
        {
            return pages.IndexOf(item);
        }

        /// <summary>
        /// Remove local palettes.
        /// </summary>
        /// <remarks>
        /// If pages in file have local palettes,
        /// the pages will be updated with combined logical screen color palette.
        /// If pages in file do not have local palettes, nothing happens.
        /// </remarks>
        public void RemoveLocalPalettes()
        {
            // check that gif pages have local color palettes
            bool hasLocalPalettes = false;
            for (int i = 0; i < pages.Count; i++)
            {
                if (pages[i].HasLocalPalette)
                {
                    hasLocalPalettes = true;
                    break;
                }
            }

            // if file has local color palettes
            if (hasLocalPalettes)
            {
                // create new list of images from pages
                ImageCollection originalImages = new ImageCollection();
                // Each page is rendered to a full image so that all frames can be remapped onto
                // one merged palette.
                for (int i = 0; i < pages.Count; i++)
                    originalImages.Add(pages[i].GetImage());

                // merge palettes of images
                ImageCollection tempImages = new ImageCollection();
                ImageCollection updatedImages = imageQuantizer.MergePalettes(originalImages, tempImages);

                // update pages are in file
                gifFile.LogicalScreenPalette = updatedImages[0].Palette;
                // Pages are rewritten in order and without a local palette; MergePalettes is
                // expected to return one image per page, in the same order.
                for (int i = 0; i < updatedImages.Count; i++)
                    pages[i].PlaceOnCanvas(updatedImages[i], false);

                // destroy tempImages
                tempImages.ClearAndDisposeItems();

                // destroy originalImages
                originalImages.ClearAndDisposeItems();

                // Cached page images are cleared, since they were built with the old palettes.
                gifFile.ClearPageImages();
            }
        }

        #region in: Optimization

        /// <summary>
        /// Optimizes this collection.
        /// </summary>
        /// <remarks>
        /// All equivalent pixels are replaced with transparent color.
        /// </remarks>
        public void Optimize()
        {
            Optimize((Vintasoft.Imaging.Utils.IProgressController)null);
        }

        /// <summary>
        /// Optimizes this collection.
        /// </summary>
        /// <param name="progressDelegate">The delegate, which controls optimization process.</param>
        /// <remarks>
        /// All equivalent pixels are replaced with transparent color.
        /// </remarks>
        public void Optimize(EventHandler<ProgressEventArgs> progressDelegate)
        {
            Optimize(progressDelegate != null ? new Vintasoft.Imaging.Utils.SimpleProgressController(progressDelegate) : null);
        }

        /// <summary>
        /// Optimizes this collection.
        /// </summary>
        /// <param name="progressController"><see cref="IProgressController"/> that controls optimization progress.</param>
        /// <remarks>
        /// All equivalent pixels are replaced with transparent color.
        /// </remarks>
        public void Optimize(Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            // With no pages there is nothing to do, and a single page has no previous frame to
            // compare against, so only its palette is refreshed.
            if (pages.Count == 0)
                return;

            if (pages.Count == 1)
            {
                pages[0].UpdateLocalPalette();
                return;
            }

            if (progressController != null)
            {
                // One stage is reported, with one step for each page.
                progressController.Start(1);

                if (!progressController.NextStage(this, true))
                    return;

                progressController.StartSteps(pages.Count);
            }

            bool isCropRectangleValid = true;

            VintasoftImage nextNextImage = null;
            // Pages are walked from last to first, so each frame is compared with the full image
            // of the frame before it before that earlier frame is changed.
            VintasoftImage nextImage = pages[pages.Count - 1].GetImage();
            for (int i = pages.Count - 1; i > 0; i--)
            {
                if (nextNextImage != null)
                {
                    // Only the two most recent full images are kept alive; older ones are disposed
                    // as the window moves.
                    nextNextImage.Dispose();
                }
                nextNextImage = nextImage;
                nextImage = pages[i - 1].GetImage();

                if (progressController != null && !progressController.NextStep(this, true))
                    break;

                // The difference optimization is skipped when either of the two pages is 32 bits
                // per pixel.
                if (pages[i - 1].BitsPerPixel != 32 && pages[i].BitsPerPixel != 32)
                {
                    int colorCount = pages[i].GetColorCount();
                    int frameLeft, frameTop;
                    double pixelsArea;
                    VintasoftImage optimizedNextImage;
                    if (imageQuantizer.TryCreateDifferenceImage(nextImage, nextNextImage, colorCount, isCropRectangleValid, out optimizedNextImage, out frameLeft, out frameTop, out pixelsArea))
                    {
                        // if area of optimized pixels less than 90 %
                        if (pixelsArea < 90.0)
                        {
                            Palette newPalette = pages[i].HasLocalPalette ? optimizedNextImage.Palette : null;
                            ColorConversion.ImageDescriptor descriptor = new ColorConversion.ImageDescriptor(optimizedNextImage, frameLeft, frameTop, gifFile.LogicalScreenWidth, gifFile.LogicalScreenHeight, newPalette);

                            // if new length of page is less than previous page length
                            if (descriptor.Length < pages[i].ImageDescriptor.Length)
                            {
                                // change previous image disposal type and update the current image
                                pages[i - 1].DisposalMethod = DisposalMethod.NoDisposalSpecified;
                                pages[i].SetFrame(optimizedNextImage, (ushort)frameLeft, (ushort)frameTop, pages[i].HasLocalPalette);

                                // update transparent color
                                int newTransparentColorIndex = ColorConversion.ImagePaletteUtils.FindColorIndexInArray(pages[i].GetColorTable(), ColorConversion.ImagePaletteUtils.TransparentArgb);
                                // If the transparent color is missing from the new color table,
                                // the page loses its transparency flag instead of keeping a stale
                                // index.
                                if (newTransparentColorIndex >= 0)
                                    pages[i].TransparentColorIndex = (byte)newTransparentColorIndex;
                                else
                                    pages[i].HasTransparentColor = false;

                                // mark crop rectangle as valid
                                isCropRectangleValid = true;
                            }
                        }
                        optimizedNextImage.Dispose();
                    }
                    else
                    {
                        // A failed difference marks the crop rectangle as invalid, and this is
                        // passed to the next comparison.
                        isCropRectangleValid = false;
                    }

                    // update local palette of page
                    pages[i].UpdateLocalPalette();
                }
            }

            // Both images are non-null whenever two or more pages exist, and that is the only case
            // that reaches this line.
            nextImage.Dispose();
            nextNextImage.Dispose();
        }
        #endregion


        #region in: Deoptimization

        /// <summary>
        /// Deoptimizes this collection (make all pages in full-canvas size).
        /// </summary>
        public void Deoptimize()
        {
            Deoptimize((EventHandler<ProgressEventArgs>)null);
        }

        /// <summary>
        /// Deoptimizes this collection (make all pages in full-canvas size).
        /// </summary>
        /// <param name="progressDelegate">The delegate, which controls deoptimization process.</param>
        public void Deoptimize(EventHandler<ProgressEventArgs> progressDelegate)
        {
            Deoptimize(progressDelegate != null ? new Vintasoft.Imaging.Utils.SimpleProgressController(progressDelegate) : null);
        }

        /// <summary>
        /// Deoptimizes this collection (make all pages in full-canvas size).
        /// </summary>
        /// <param name="progressController">
        /// <see cref="IProgressController"/> that controls deoptimization progress.
        /// </param>
        public void Deoptimize(Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            // The first page is always full-canvas, so expanding starts at index 1, and
            // collections of zero or one page return at once.
            if (pages.Count <= 1)
                return;

            if (progressController != null)
                progressController.Start(pages.Count);

            for (int i = 1; i < pages.Count; i++)
            {
                if (progressController != null && !progressController.NextStage(pages[i], true))
                    break;

                pages[i].Deoptimize();
            }

            if (progressController != null)
                progressController.Finish(this);
        }
        #endregion

        /// <summary>
        /// Clears the internal list of pages.
        /// </summary>
        internal void ClearPages()
        {
            pages.Clear();
        }

        /// <summary>
        /// Optimizes the page before insert to position <b>index</b>.
        /// </summary>
        /// <param name="index">Index where page going to be inserted.</param>
        /// <param name="pageIsRemoving"><b>True</b> - page was removed; <b>false</b> - page was added.</param>
        private void OptimizePagesForInsert(int index, bool pageIsRemoving)
        {
            bool disposalTypeIsRequire = false;
            for (int i = index; i < this.Count; i++)
            {
                // Restore-to-previous, or restore-to-background on a frame that does not fill the
                // screen, means later frames depend on more than their immediate predecessor.
                if (pages[i].DisposalMethod == DisposalMethod.RestoreToPrevious || (pages[i].DisposalMethod == DisposalMethod.RestoreToBackgroundColor && !pages[i].IsFullScreenFrame()))
                {
                    disposalTypeIsRequire = true;
                    break;
                }
            }

            // if new page will be inserted to position index
            int startIndex = pageIsRemoving ? index + 1 : index;
            for (int i = startIndex; i < this.Count; i++)
            {
                pages[i].Deoptimize();

                // Unless a dependent disposal was found, only the first following page is
                // expanded; otherwise expansion continues until a page that does not dispose.
                if (!disposalTypeIsRequire || pages[i].DisposalMethod == DisposalMethod.DoNotDispose)
                    break;
            }

            // change disposal type of previous page
            if (index > 0)
                pages[index - 1].DisposalMethod = DisposalMethod.RestoreToBackgroundColor;

            for (int i = startIndex; i < this.Count; i++)
            {
                // Cached images are dropped only for the leading run of 32 bits-per-pixel pages;
                // the loop stops at the first page with another depth.
                if (pages[i].BitsPerPixel != 32)
                    break;

                pages[i].SetImage(null);
            }
        }
        #endregion
    }
}
