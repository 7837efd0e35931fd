/*
 * Writes image collections as GIF, either building a new file or editing the one the stream
 * already holds. SaveImages picks the path: with SaveAndSwitchSource it asks PageOperations for
 * the changes between the collection and the stream and replays them in UpdateTargetFile,
 * otherwise it truncates or appends through CreateFile and AddImageToFile. Both paths end in
 * ReleaseFile, which packs and disposes a file created here or saves and releases one opened from
 * the registry, and both copy the settings' animation cycle count and infinite flag onto the file.
 * SaveImages returns false when the save is cancelled or when nothing had to be written.
 */
namespace Vintasoft.Imaging.Codecs.Encoders
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs.ImageFiles.Gif;
    using Vintasoft.Imaging.Metadata;
    using Vintasoft.Imaging.Utils;

    public sealed class GifEncoder : MultipageEncoderBase
    {
        /// <summary>
        /// Read at each save for the animation values, the page creation method, the page alignment
        /// and the logical screen size.
        /// </summary>
        private GifEncoderSettings settings;

        public GifEncoder()
        {
            this.settings = new GifEncoderSettings();
        }

        public GifEncoder(bool createNewFile) : this()
        {
            // With CreateNewFile true, SaveImages truncates the stream instead of appending to a
            // GIF already in it.
            base.CreateNewFile = createNewFile;
        }

        /// <summary>
        /// Create new metadata of page.
        /// </summary>
        protected override PageMetadata CreatePageVirtualMetadata()
        {
            GifPageVirtualMetadata metadata = new GifPageVirtualMetadata();
            return metadata;
        }
        public override bool SaveImages(ImageCollection images, Stream stream, IProgressController progressController)
        {
            int pageIndex;
            int imageIndex;
            if (images == null)
            {
                throw new ArgumentNullException(ColorConversion.StringTable.GetImagesArgumentName());
            }
            if (stream == null)
            {
                throw new ArgumentNullException(ColorConversion.StringTable.GetStreamArgumentName());
            }
            // Set to true when the progress controller or an ImageSaving handler cancels; every
            // path where it is true ends in returning false.
            bool isCompleted = false;
            if (base.SaveAndSwitchSource)
            {
                // Snapshot the collection and the metadata base.GetPageMetadata yields for each
                // image against this stream; both are handed to PageOperations.GetPartsOfChanges.
                VintasoftImage[] imageArray = images.ToArray();
                PageMetadata[] metadata = new PageMetadata[imageArray.Length];
                for (int i = 0; i < metadata.Length; i++)
                {
                    metadata[i] = GetPageMetadata(stream, imageArray[i]);
                }
                PageOperation[] operationInfo = PageOperations.GetPartsOfChanges(imageArray, metadata, stream);
                // A null result skips the in-place update: CreateNewFile is forced on below and
                // the whole collection is written afresh.
                if (operationInfo != null)
                {
                    // An empty list means no page operations; the file is still saved if any of
                    // its pages reports IsChanged or its animation cycle count or infinite flag
                    // differ from the settings, otherwise the method returns false without
                    // writing.
                    if (operationInfo.Length == 0)
                    {
                        GifFile file = ColorConversion.StreamRegistry.OpenGifFile(stream);
                        try
                        {
                            bool pageChanged = false;
                            pageIndex = 0;
                            while (!pageChanged && (pageIndex < file.Pages.Count))
                            {
                                pageChanged = file.Pages[pageIndex].IsChanged;
                                pageIndex++;
                            }
                            if (!pageChanged && ((file.NumberOfAnimationCycles == this.settings.NumberOfAnimationCycles) && (file.InfiniteAnimation == this.settings.InfiniteAnimation)))
                            {
                                return false;
                            }
                            file.NumberOfAnimationCycles = this.settings.NumberOfAnimationCycles;
                            file.InfiniteAnimation = this.settings.InfiniteAnimation;
                            file.SaveChanges(progressController);
                        }
                        finally
                        {
                            // Released in finally so the registry gets the file back even when
                            // SaveChanges throws.
                            ColorConversion.StreamRegistry.ReleaseGifFile(file);
                        }
                        return true;
                    }
                    // UpdateTargetFile returns false on cancellation, and then the images are not
                    // switched to the stream.
                    if (!this.UpdateTargetFile(images, imageArray, metadata, stream, operationInfo, progressController))
                    {
                        isCompleted = true;
                    }
                    if (isCompleted)
                    {
                        return false;
                    }
                    // Only a completed update reaches ChangeSources for these images and this
                    // stream.
                    EncoderBase.ChangeSources(images, stream);
                    return true;
                }
                base.CreateNewFile = true;
            }
            // An empty collection writes nothing, and because this check comes before truncation
            // the stream's content is left as it was.
            if (images.Count == 0)
            {
                return false;
            }
            if (base.CreateNewFile)
            {
                // Truncation is refused with GifEncoderException when SourceIsOpenedResourse
                // reports the stream in use for these images.
                if (PageOperations.SourceIsOpenedResourse(images, stream))
                {
                    throw new GifEncoderException(ColorConversion.StringTable.GetStreamInUseMessage());
                }
                stream.SetLength(0L);
            }
            bool isNewFile = false;
            try
            {
                if (progressController != null)
                {
                    // One stage per image plus one for the final pack or save in ReleaseFile; 4
                    // images give 5 stages.
                    progressController.Start(images.Count + 1);
                }
                // isNewFile comes back true when CreateFile built a fresh GifFile, which makes
                // ReleaseFile pack and dispose it rather than save it and hand it back to the
                // registry.
                GifFile file = this.CreateFile(images, stream, ref isNewFile);
                for (imageIndex = 0; imageIndex < images.Count; imageIndex++)
                {
                    if ((progressController != null) && !progressController.NextStage(images, true))
                    {
                        isCompleted = true;
                        break;
                    }
                    // Passing true for disposeImage lets an ImageSaving handler cancel here; the
                    // update path passes false.
                    if (!this.AddImageToFile(stream, file, images, images[imageIndex], true, progressController))
                    {
                        isCompleted = true;
                        break;
                    }
                }
                // The last stage covers writing the file; refusing it still releases the file but
                // skips Pack or SaveChanges.
                if ((progressController != null) && !progressController.NextStage(this, true))
                {
                    isCompleted = true;
                }
                // isCompleted is passed as ReleaseFile's calcTime, so after cancellation the file
                // is released without Pack or SaveChanges being called.
                this.ReleaseFile(file, isNewFile, ProgressControllerStepsConverter.CreateProgressController(progressController, this), isCompleted);
                if ((progressController != null) && !isCompleted)
                {
                    progressController.Finish(images);
                }
            }
            catch (ThreadAbortException)
            {
                // ThreadAbortException is rethrown unchanged; every other exception becomes a
                // GifEncoderException carrying only the original message.
                throw;
            }
            catch (Exception exception)
            {
                throw new GifEncoderException(exception.Message);
            }
            if (isCompleted)
            {
                return false;
            }
            // On this path SaveAndSwitchSource is still set only when GetPartsOfChanges returned
            // null and the collection was rewritten in full.
            if (base.SaveAndSwitchSource)
            {
                EncoderBase.ChangeSources(images, stream);
            }
            return true;
        }

        /// <summary>
        /// Appends one image as the new last page and copies its metadata onto that page, raising
        /// ImageSaving, ImageSaved and ImageSavingFinished around it. Returns false on
        /// cancellation, which skips ImageSaved, while ImageSavingFinished is still raised from the
        /// finally block.
        /// </summary>
        private bool AddImageToFile(Stream stream, GifFile file, ImageCollection images, VintasoftImage image, bool disposeImage, IProgressController progressController)
        {
            ImageSavingEventArgs e = new ImageSavingEventArgs(image);
            base.OnImageSaving(e);
            bool flag = false;
            try
            {
                // e.Cancel is honoured only when disposeImage is true; with false a handler's
                // cancel is ignored and the page is still added.
                if (disposeImage && e.Cancel)
                {
                    flag = true;
                    return false;
                }
                if (progressController != null)
                {
                    // One step per image, so the controller can cancel before the page is created.
                    progressController.StartSteps(1);
                    if (!progressController.NextStep(image, true))
                    {
                        flag = true;
                        return false;
                    }
                }
                file.CreatePageFromImageMethod = this.settings.CreatePageMethod;
                file.NewPageAlign = this.settings.PageAlign;
                file.Pages.Add(image);
                // The page just added is read back as the last entry of the page list.
                GifPage page = file.Pages[file.Pages.Count - 1];
                PageMetadata metadata = base.GetPageMetadata(stream, image);
                // The metadata from base.GetPageMetadata for this stream is copied as a tree into
                // a wrapper over the new GIF page.
                MetadataTreeHelper.CopyTree(metadata, new GifPageMetadata(page));
                if (progressController != null)
                {
                    progressController.FinishSteps(image);
                }
            }
            finally
            {
                if (!flag)
                {
                    base.OnImageSaved(new ImageEventArgs(image));
                }
                base.OnImageSavingFinished(new ImageEventArgs(image));
            }
            return true;
        }

        /// <summary>
        /// Chooses the GifFile to write into and reports through isNewFile whether it was created
        /// here. With CreateNewFile the stream is truncated and a new file created, an empty stream
        /// the registry does not know also gets a new file, and otherwise the GIF already in the
        /// stream is opened through the registry so pages are appended to it. New files take their
        /// logical screen size from GetLogicalScreenSize.
        /// </summary>
        private GifFile CreateFile(ImageCollection images, Stream stream, ref bool isNewFile)
        {
            int logicalScreenHeight;
            int logicalScreenWidth;
            GifFile file;
            this.GetLogicalScreenSize(images, out logicalScreenWidth, out logicalScreenHeight);
            if (base.CreateNewFile)
            {
                stream.SetLength(0L);
                file = new GifFile(stream, logicalScreenWidth, logicalScreenHeight);
                isNewFile = true;
            }
            else if ((stream.Length == 0L) && !ColorConversion.StreamRegistry.ContainsStream(stream))
            {
                file = new GifFile(stream, logicalScreenWidth, logicalScreenHeight);
                isNewFile = true;
            }
            else
            {
                file = ColorConversion.StreamRegistry.OpenGifFile(stream);
            }
            file.NumberOfAnimationCycles = this.settings.NumberOfAnimationCycles;
            file.InfiniteAnimation = this.settings.InfiniteAnimation;
            return file;
        }

        /// <summary>
        /// Gets the logical screen size.
        /// </summary>
        private void GetLogicalScreenSize(ImageCollection images, out int logicalScreenWidth, out int logicalScreenHeight)
        {
            // Sizes are measured only when a setting is zero and there are images: each dimension
            // becomes the maximum over all images, then any nonzero setting overrides its own
            // dimension. Example: images of 100x50 and 80x120 with settings 0 and 200 give
            // 100x200. With no images, or with both settings nonzero, the settings are used as
            // they are, zeros included.
            if (((this.settings.LogicalScreenWidth == 0) || (this.settings.LogicalScreenHeight == 0)) && (images.Count > 0))
            {
                logicalScreenWidth = images[0].Width;
                logicalScreenHeight = images[0].Height;
                for (int i = 1; i < images.Count; i++)
                {
                    if (logicalScreenWidth < images[i].Width)
                    {
                        logicalScreenWidth = images[i].Width;
                    }
                    if (logicalScreenHeight < images[i].Height)
                    {
                        logicalScreenHeight = images[i].Height;
                    }
                }
                if (this.settings.LogicalScreenWidth != 0)
                {
                    logicalScreenWidth = this.settings.LogicalScreenWidth;
                }
                if (this.settings.LogicalScreenHeight != 0)
                {
                    logicalScreenHeight = this.settings.LogicalScreenHeight;
                }
            }
            else
            {
                logicalScreenWidth = this.settings.LogicalScreenWidth;
                logicalScreenHeight = this.settings.LogicalScreenHeight;
            }
        }

        /// <summary>
        /// Ends work on a file: one created by CreateFile is packed and disposed, one opened from
        /// the registry is saved and released. calcTime true, which callers pass when the save was
        /// cancelled, skips Pack and SaveChanges but still disposes or releases the file.
        /// </summary>
        private void ReleaseFile(GifFile file, bool disposeFile, IProgressController progressController, bool calcTime)
        {
            try
            {
                // The lock is held for the whole release, so this waits for any other holder of
                // this file's lock.
                Monitor.Enter(file);
                if (disposeFile)
                {
                    if (!calcTime)
                    {
                        file.Pack(progressController);
                    }
                    file.Dispose();
                }
                else
                {
                    if (!calcTime)
                    {
                        file.SaveChanges(progressController);
                    }
                    ColorConversion.StreamRegistry.ReleaseGifFile(file);
                }
            }
            finally
            {
                Monitor.Exit(file);
            }
        }

        /// <summary>
        /// Applies the page operations to the GIF already in the stream: Remove deletes pages, Add
        /// appends images, Move reorders pages and Update replaces changed pages in place. Before
        /// that, if the operations replace every existing page and all images share one size, the
        /// logical screen is resized to it. The finally block always writes the animation settings
        /// and releases the file, also after an exception or cancellation; the method returns false
        /// when cancelled.
        /// </summary>
        private bool UpdateTargetFile(ImageCollection virtualCollection, VintasoftImage[] images, PageMetadata[] virtualMetadata, Stream stream, PageOperation[] operationInfo, IProgressController progressController)
        {
            // Makes CreateFile open the existing GIF unless the stream is empty and unregistered;
            // the flag stays false after this call.
            base.CreateNewFile = false;
            bool isNewFile = false;
            GifFile file = this.CreateFile(virtualCollection, stream, ref isNewFile);
            if (images.Length > 0)
            {
                // One flag per existing page: Remove marks pages by their index and Update marks
                // the source page of each updated image; with 3 pages, removing page 0 and
                // updating images from pages 1 and 2 marks all three.
                bool[] replacedPages = new bool[file.Pages.Count];
                foreach (PageOperation operation in operationInfo)
                {
                    if (operation.GetKind() == PageOperationKind.Remove)
                    {
                        foreach (int pageIndex in operation.GetPageIndices())
                        {
                            replacedPages[pageIndex] = true;
                        }
                    }
                    else if (operation.GetKind() == PageOperationKind.Update)
                    {
                        foreach (int imageIndex in operation.GetPageIndices())
                        {
                            VintasoftImage image = images[imageIndex];
                            replacedPages[image.SourceInfo.PageIndex] = true;
                        }
                    }
                }
                // The loop stops at the first untouched page; a file with no pages leaves the
                // result true.
                bool allPagesReplaced = true;
                foreach (bool replaced in replacedPages)
                {
                    allPagesReplaced &= replaced;
                    if (!allPagesReplaced)
                    {
                        break;
                    }
                }
                if (allPagesReplaced)
                {
                    // Width and height turn to -1 as soon as two images differ in size, which
                    // leaves the screen size alone; three 64x64 images on a 100x100 screen set it
                    // to 64x64.
                    int width = images[0].Width;
                    int height = images[0].Height;
                    for (int i = 1; i < images.Length; i++)
                    {
                        if ((images[i].Width != width) || (images[i].Height != height))
                        {
                            width = -1;
                            height = -1;
                            break;
                        }
                    }
                    if (((width != -1) && (height != -1)) && ((width != file.LogicalScreenWidth) || (height != file.LogicalScreenHeight)))
                    {
                        file.SetLogicalScreenSize((ushort) width, (ushort) height);
                    }
                }
            }

            // One stage per index of each Add and Update operation; an Add of 2 and an Update of 3
            // give 5, and Start receives 6 to cover the closing stage in finally.
            int stageCount = 0;
            foreach (PageOperation operation in operationInfo)
            {
                PageOperationKind operationType = operation.GetKind();
                if ((operationType == PageOperationKind.Add) || (operationType == PageOperationKind.Update))
                {
                    stageCount += operation.GetPageIndices().Length;
                }
            }

            bool isCanceled = false;
            try
            {
                if (progressController != null)
                {
                    progressController.Start(stageCount + 1);
                }
                foreach (PageOperation operation in operationInfo)
                {
                    int[] indices = operation.GetPageIndices();
                    switch (operation.GetKind())
                    {
                        case PageOperationKind.Remove:
                        {
                            // Sorted ascending and removed from the highest index down, so each
                            // removal leaves the positions of the lower pending indices unchanged;
                            // removing {1,3} from 5 pages deletes 3 first, then 1.
                            Array.Sort<int>(indices);
                            for (int i = indices.Length - 1; i >= 0; i--)
                            {
                                bool lockTaken = false;
                                try
                                {
                                    Monitor.Enter(file, ref lockTaken);
                                    file.Pages.RemoveAt(indices[i]);
                                }
                                finally
                                {
                                    if (lockTaken)
                                    {
                                        Monitor.Exit(file);
                                    }
                                }
                            }
                            break;
                        }
                        case PageOperationKind.Add:
                        {
                            for (int i = 0; i < indices.Length; i++)
                            {
                                // Each added image takes a stage first; a cancel breaks this loop
                                // and then the outer loop.
                                if ((progressController != null) && !progressController.NextStage(virtualCollection, true))
                                {
                                    isCanceled = true;
                                    break;
                                }
                                // disposeImage is false here, so only the progress controller, not
                                // an ImageSaving handler, can cancel an add.
                                if (!this.AddImageToFile(stream, file, virtualCollection, images[indices[i]], false, progressController))
                                {
                                    isCanceled = true;
                                    break;
                                }
                            }
                            break;
                        }
                        case PageOperationKind.Move:
                        {
                            bool lockTaken = false;
                            try
                            {
                                Monitor.Enter(file, ref lockTaken);
                                // Array.Sort with the indices as keys carries each page along with
                                // its key: indices {2,0,1} over pages A, B, C give the order B, C,
                                // A, so the page at position i ends at position indices[i]; the
                                // page list is then rebuilt in that order.
                                GifPage[] pages = file.Pages.ToArray();
                                Array.Sort<int, GifPage>(indices, pages);
                                file.Pages.Clear();
                                for (int i = 0; i < pages.Length; i++)
                                {
                                    file.Pages.Add(pages[i]);
                                }
                            }
                            finally
                            {
                                if (lockTaken)
                                {
                                    Monitor.Exit(file);
                                }
                            }
                            break;
                        }
                        case PageOperationKind.Update:
                        {
                            for (int i = 0; i < indices.Length; i++)
                            {
                                // Every updated image takes a stage even when unchanged; only
                                // images whose pixels or metadata changed are written.
                                VintasoftImage image = images[indices[i]];
                                if ((progressController != null) && !progressController.NextStage(virtualCollection, true))
                                {
                                    isCanceled = true;
                                    break;
                                }
                                if (image.IsChanged || image.Metadata.IsChanged)
                                {
                                    // The old page at the image's source index is removed and a
                                    // clone of the image inserted at the same index, then the
                                    // snapshot metadata is copied onto the new page; the using
                                    // block disposes the clone afterwards.
                                    int pageIndex = image.SourceInfo.PageIndex;
                                    using (VintasoftImage imageCopy = (VintasoftImage) images[indices[i]].Clone())
                                    {
                                        file.Pages.RemoveAt(pageIndex);
                                        file.CreatePageFromImageMethod = this.settings.CreatePageMethod;
                                        file.NewPageAlign = this.settings.PageAlign;
                                        file.Pages.Insert(pageIndex, imageCopy);
                                        MetadataTreeHelper.CopyTree(virtualMetadata[indices[i]], new GifPageMetadata(file.Pages[pageIndex]));
                                    }
                                }
                            }
                            break;
                        }
                        default:
                            // Unknown kinds throw here, and the catch below rewraps the exception
                            // into another GifEncoderException with the same message.
                            throw new GifEncoderException(ColorConversion.StringTable.GetUnknownOperationMessage() + operation.GetKind());
                    }
                    if (isCanceled)
                    {
                        break;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new GifEncoderException(exception.Message);
            }
            finally
            {
                // The closing stage runs even after an exception; refusing it marks the save as
                // cancelled, so ReleaseFile skips Pack and SaveChanges.
                if ((progressController != null) && !progressController.NextStage(this, true))
                {
                    isCanceled = true;
                }
                file.NumberOfAnimationCycles = this.settings.NumberOfAnimationCycles;
                file.InfiniteAnimation = this.settings.InfiniteAnimation;
                // isNewFile is true only when the stream was empty and unregistered; such a file
                // is packed and disposed instead of released to the registry.
                this.ReleaseFile(file, isNewFile, ProgressControllerStepsConverter.CreateProgressController(progressController, this), isCanceled);
            }
            if (isCanceled)
            {
                return false;
            }
            if (progressController != null)
            {
                // Finish is reported only after ReleaseFile ran without cancellation.
                progressController.Finish(virtualCollection);
            }
            return true;
        }

        public GifEncoderSettings Settings
        {
            get
            {
                return this.settings;
            }
            set
            {
                this.settings = value;
            }
        }

        public override string Name
        {
            get
            {
                return ColorConversion.GifCodec.GifCodecName;
            }
        }

        public override AnnotationsFormat SupportedAnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.None;
            }
        }

        /// <summary>
        /// No annotation format is supported, and setting this property to any value, None
        /// included, throws EncoderException.
        /// </summary>
        public override AnnotationsFormat AnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.None;
            }
            set
            {
                throw new EncoderException(ColorConversion.StringTable.GetAnnotationsNotSupportedMessage());
            }
        }
    }
}
