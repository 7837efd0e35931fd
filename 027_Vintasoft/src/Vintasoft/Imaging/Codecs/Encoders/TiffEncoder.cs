using System;
using System.IO;

using ColorConversion;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Represents an encoder for Tiff-file.
    /// </summary>
    /// <remarks>
    /// Encoder supports encoding specific Tiff tag values from image metadata if Image metadata supports search by Tiff Tags.
    /// <b>TiffEncoder</b> has the following features:
    /// <list type="number">
    /// <item>
    /// <description>
    /// It supports encoding data to the stream.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// It supports using metadata.
    /// </description>
    /// </item>
    /// </list>
    /// </remarks>
    /// <example>
    /// Example below shows how to save image to the tif-file.
    /// <code>
    /// // create TiffEncoder
    /// TiffEncoder encoder = new TiffEncoder();
    /// 
    /// // member that will keep encoder settings
    /// TiffEncoderSettings encoderSettings = new TiffEncoderSettings();
    /// // set compression type
    /// encoderSettings.Compression = TiffCompression.CcittGroup4;
    /// 
    /// // set settings to encoder
    /// encoder.Settings = encoderSettings;
    /// 
    /// // save image to the tif-file
    /// encoder.Write(VintasoftImage, @"C:\...\VintasoftImage.tif");
    /// </code>
    /// </example>
    public sealed class TiffEncoder : MultipageEncoderBase
    {

        #region Fields

        /// <summary>
        /// A settings object exists from construction, so Compression and the other properties can
        /// be read without the caller assigning one. Assigning null through Settings removes that
        /// guarantee.
        /// </summary>
        TiffEncoderSettings _settings = new TiffEncoderSettings();

        /// <summary>
        /// Indicates that the last in-place update was canceled.
        /// </summary>
        bool _isUpdateCanceled;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffEncoder"/> class.
        /// </summary>
        public TiffEncoder()
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="TiffEncoder"/> class.
        /// </summary>
        /// <param name="createNewFile">Indicates that encode must be created in new tif-file.</param>
        public TiffEncoder(bool createNewFile)
            : base(createNewFile)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a friendly name of encoder.
        /// </summary>
        public override string Name
        {
            get
            {
                return TiffCodec.TiffCodecName;
            }
        }

        /// <summary>
        /// Gets or sets encoder settings.
        /// </summary>
        public TiffEncoderSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                // The instance is stored by reference, so later changes to the caller's object
                // affect the next save.
                _settings = value;
            }
        }


        /// <summary>
        /// Gets the types of annotations, supported by the Tiff encoder.
        /// </summary>
        /// <returns>
        /// Returns supported types of annotations.
        /// </returns>
        public override AnnotationsFormat SupportedAnnotationsFormat
        {
            get
            {
                // These are the annotation formats that can be embedded in TIFF pages.
                return AnnotationsFormat.VintasoftXmp | AnnotationsFormat.VintasoftBinary | AnnotationsFormat.Wang;
            }
        }

        /// <summary>
        /// Gets or sets the annotations format, 
        /// that will be used by the encoder when annotations are persisted.
        /// </summary>
        public override AnnotationsFormat AnnotationsFormat
        {
            get
            {
                return _settings.AnnotationsFormat;
            }
            set
            {
                _settings.AnnotationsFormat = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns information about encoded image.
        /// </summary>
        /// <param name="image">Image, for which information is returned.</param>
        public override ImageInfo GetEncodedImageInfo(VintasoftImage image)
        {
            // Starts from the source image's format. Compression-specific rules below may override
            // it.
            int bitsPerPixel = image.BitsPerPixel;
            Palette palette = image.Palette;
            switch (image.PixelFormat)
            {
                // 16-bit RGB formats are reported as 24-bit, which assumes they are expanded to 8
                // bits per channel when written.
                case PixelFormat.Bgr555:
                case PixelFormat.Bgr565:
                    bitsPerPixel = 24;
                    break;
            }
            switch (Settings.Compression)
            {
                // CCITT Group 4 handles bilevel data only, so the result is always 1 bit with a
                // black/white palette, whatever the input depth.
                case TiffCompression.CcittGroup4:
                    bitsPerPixel = 1;
                    palette = Palette.CreateBlackWhitePalette();
                    break;

                case TiffCompression.Jpeg:
                    // JPEG and JPEG 2000 results depend on their own encoder settings, so the info
                    // comes from a temporary encoder of that type and the pixel format adjustment
                    // above is not used.
                    using (JpegEncoder jpegEncoder = new JpegEncoder())
                    {
                        jpegEncoder.Settings = Settings.JpegEncoderSettings;
                        return jpegEncoder.GetEncodedImageInfo(image);
                    }

                case TiffCompression.Jpeg2000:
                    IJpeg2000Encoder jpeg2000Encoder = null;
                    try
                    {
                        // JPEG 2000 support is looked up by name at run time and may be absent.
                        // That case throws, rather than reporting info that could not be produced.
                        jpeg2000Encoder = (IJpeg2000Encoder)AvailableEncoders.CreateEncoderByName(StringTable.Jpeg2000EncoderName());
                        if (jpeg2000Encoder == null)
                            throw new TiffEncoderException(StringTable.Jpeg2000EncoderNotFound());
                        jpeg2000Encoder.Settings = Settings.Jpeg2000EncoderSettings;
                        return jpeg2000Encoder.GetEncodedImageInfo(image);
                    }
                    finally
                    {
                        if (jpeg2000Encoder != null)
                            ((System.IDisposable)jpeg2000Encoder).Dispose();
                    }

                default:
                    break;
            }
            return new ImageInfo(image.Width, image.Height, bitsPerPixel, palette, image.Resolution);
        }

        /// <summary>
        /// Writes images into the specified stream.
        /// </summary>
        /// <param name="images">Collection of images that need to be saved.</param>
        /// <param name="stream">Stream, where images are saved.</param>
        /// <param name="progressController">Controller that reports about progress of encoding and that allows to cancel encoding.</param>
        /// <returns>
        /// <b>True</b> if images are saved successfully; otherwise, <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <i>images</i> is null.
        /// -or-
        /// <i>stream</i> is null.
        /// </exception>
        /// <exception cref="TiffEncoderException">
        /// Tiff-document has a wrong format.
        /// </exception>
        /// <example>
        /// Example below shows how to save few images to the multipage tiff.
        /// <code>
        /// // create TiffEncoder
        /// TiffEncoder encoder = new TiffEncoder();
        /// encoder.Settings = new TiffEncoderSettings();
        /// encoder.Settings.Compression = TiffCompression.Jpeg2000;
        /// encoder.Settings.Jpeg2000EncoderSettings = new Jpeg2000EncoderSettings();
        /// 
        /// using (FileStream fileStream = new FileStream(@"C:\...\SavingResults\Images.tif", FileMode.Create))
        /// {
        ///     ImageCollection images = new ImageCollection();
        ///     images.Add(VintasoftImage1);
        ///     images.Add(VintasoftImage2);
        /// 
        ///     encoder.SaveImages(images, fileStream, null);
        /// }
        ///
        /// // create save images collection
        /// ImageCollection saveCollection = new ImageCollection();
        /// // add image to the collection
        /// saveCollection.Add(VintasoftImage1);
        /// 
        /// string outputFile = @"C:\...\ConversionResult.tif";
        /// // open file for writing
        /// using (FileStream outputStream = new FileStream(outputFile, FileMode.Append))
        ///     // save changed image to the source tif-file
        ///     encoder.SaveImages(saveCollection, outputStream, null);
        /// </code>
        /// </example>
        public override bool SaveImages(ImageCollection images, Stream stream, IProgressController progressController)
        {
            if (images == null)
                throw new ArgumentNullException(StringTable.ImagesParameter());
            if (stream == null)
                throw new ArgumentNullException(StringTable.StreamParameter());

            // An empty collection writes nothing and reports failure. The stream is left
            // untouched.
            if (images.Count == 0)
                return false;

            // Runs before the in-place path, so the page operations are computed on the filtered
            // collection.
            RemoveBadImages(images);

            if (SaveAndSwitchSource)
            {
                VintasoftImage[] imageArray = images.ToArray();

                // Metadata is gathered for every image before any page is touched, so reads are
                // not affected by edits to the same file.
                PageMetadata[] metadata = _getImagePageMetadataArray(imageArray, stream);

                // Null means the stream cannot be edited in place, so the method falls back to
                // writing a whole new file. An empty array means nothing changed.
                PageOperation[] actions = PageOperations.GetPartsOfChanges(imageArray, metadata, stream);
                
                if (actions == null)
                {
                    CreateNewFile = true;
                }
                else
                {
                    // With no operations there is nothing to write, and sources are not switched.
                    if (actions.Length == 0)
                        return false;

                    _isUpdateCanceled = false;
                    _updateTiffFile(images, imageArray, metadata, stream, actions, progressController);
                    if (_isUpdateCanceled)
                        return false;

                    // After an in-place update the images are re-pointed to this stream, so they
                    // now read from the edited file.
                    EncoderBase.ChangeSources(images, stream);
                    return true;
                }
            }

            if (CreateNewFile)
            {
                for (int i = 0; i < images.Count; i++)
                {
                    // Truncating a stream that an image still reads its pixels from would destroy
                    // that image's data before it is encoded, so this is refused.
                    if (stream == images[i].SourceInfo.Stream)
                        throw new TiffEncoderException(StringTable.StreamIsImageSource());
                }
                // Truncated only when creating a new file. Otherwise pages are appended to the
                // TIFF already in the stream.
                stream.SetLength(0);
            }

            // TiffFile is opened from offset 0 whatever position the caller left the stream at.
            stream.Position = 0;
            TiffFile tiffFile = null;
            try
            {
                tiffFile = new TiffFile(stream, Settings.FileFormat, Settings.FileVersion);
            }
            catch (TiffFileException e)
            {
                throw new TiffEncoderException(e.Message);
            }

            if (progressController != null)
                progressController.Start(images.Count);

            bool isCanceled = false;
            for (int i = 0; i < images.Count; i++)
            {
                // Reset at the start of each pass so the finally block below fires ImageSaved for
                // every page that completed.
                isCanceled = false;

                if (progressController != null)
                {
                    if (!progressController.NextStage(images, true))
                    {
                        isCanceled = true;
                        break;
                    }
                }

                VintasoftImage image = images[i];

                ImageSavingEventArgs e2 = new ImageSavingEventArgs(image);
                OnImageSaving(e2);

                try
                {
                    if (e2.Cancel)
                    {
                        isCanceled = true;
                        break;
                    }

                    PageMetadata metadata = GetPageMetadata(stream, image);

                    // Each image is appended after the current last page, so the output keeps the
                    // collection order.
                    if (!_saveImageToExistingTiffFile(tiffFile, false, tiffFile.Pages.Count, image, metadata,
                        progressController != null ? ProgressControllerStepsConverter.CreateProgressController(progressController, image) : null))
                    {
                        isCanceled = true;
                        break;
                    }
                }
                catch (TiffFileException ex)
                {
                    throw new TiffEncoderException(ex.Message);
                }
                finally
                {
                    // ImageSavingFinished fires for every attempted image. ImageSaved fires only
                    // when that image was not cancelled.
                    if (!isCanceled)
                        OnImageSaved(new ImageEventArgs(image));
                    OnImageSavingFinished(new ImageEventArgs(image));
                }
            }

            // Sources are switched only after a complete save. After a cancel, the images keep
            // their previous sources.
            if (SaveAndSwitchSource && !isCanceled)
                EncoderBase.ChangeSources(images, stream);

            if (!isCanceled && progressController != null)
                progressController.Finish(images);

            // Not reached when a TiffEncoderException is thrown above, so the file is left
            // undisposed on that path.
            tiffFile.Dispose();

            return true;
        }

        #endregion



        #region Protected methods

        /// <summary>
        /// Creates a virtual page metadata that depends on an encoder.
        /// </summary>
        /// <returns>
        /// The encoder specific page metadata that can be saved to an image, which will be saved by the encoder.
        /// </returns>
        protected override PageMetadata CreatePageVirtualMetadata()
        {
            return new TiffPageVirtualMetadata();
        }

        /// <summary>
        /// Returns the page metadata which must be used for encoding to the specified stream.
        /// </summary>
        /// <param name="encodeStream">The stream where image need to be encoded.</param>
        /// <param name="image">Image which need to be encoded.</param>
        protected override PageMetadata GetPageMetadata(Stream encodeStream, VintasoftImage image)
        {
            PageMetadata metadataTreeForImage;

            if (encodeStream == image.SourceInfo.Stream && !image.IsChanged)
                metadataTreeForImage = image.Metadata.MetadataTree;
            else
                metadataTreeForImage = CreatePageVirtualMetadata();

            image.Metadata.SaveTo(metadataTreeForImage, this);
            return metadataTreeForImage;
        }

        #endregion



        #region Private static methods

        void _updateTiffFile(ImageCollection images, VintasoftImage[] imageArray, PageMetadata[] metadataArray, Stream tiffFileStream, PageOperation[] actions, IProgressController progressController)
        {
            TiffFile tiffFile = _getTiffFileFromCollection(imageArray, tiffFileStream);

            // Editing in place must not truncate the stream, so the flag is cleared here before
            // any pages are written.
            CreateNewFile = false;

            if (progressController != null)
            {
                // Progress steps count only the pages that will actually be encoded: every
                // inserted page plus each re-indexed page whose image changed. Removes and
                // reorders add no steps.
                int steps = 0;
                for (int index1 = 0; index1 < actions.Length; index1++)
                {
                    if (actions[index1].GetKind() == PageOperationKind.Add)
                        steps += actions[index1].GetPageIndices().Length;
                    else if (actions[index1].GetKind() == PageOperationKind.Update)
                    {
                        for (int j = 0; j < actions[index1].GetPageIndices().Length; j++)
                            if (images[actions[index1].GetPageIndices()[j]].IsChanged)
                                steps++;
                    }
                }

                progressController.Start(steps);
            }

            try
            {
                // Operations run in the order given. Each one changes page positions that later
                // operations rely on.
                for (int i = 0; i < actions.Length; i++)
                {
                    int[] indexArray = actions[i].GetPageIndices();

                    switch (actions[i].GetKind())
                    {
                        case PageOperationKind.Update:
                            for (int j = 0; j < indexArray.Length; j++)
                            {
                                VintasoftImage image = imageArray[indexArray[j]];
                                PageMetadata metadata = metadataArray[indexArray[j]];
                                // A changed image is re-encoded over its own page: the new page is
                                // inserted at the old index and the old page, pushed to index+1,
                                // is removed.
                                if (image.IsChanged)
                                {
                                    int pageIndex = image.SourceInfo.PageIndex;

                                    if (progressController != null)
                                        progressController.NextStage(images, false);

                                    OnImageSaving(new ImageSavingEventArgs(image));
                                    try
                                    {
                                        lock (tiffFile)
                                        {
                                            if (!_saveImageToExistingTiffFile(tiffFile, true, pageIndex, image, metadata,
                                                ProgressControllerStepsConverter.CreateProgressController(progressController, images)))
                                            {
                                                _isUpdateCanceled = true;
                                                return;
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        OnImageSaved(new ImageEventArgs(image));
                                        OnImageSavingFinished(new ImageEventArgs(image));
                                    }
                                }
                                else if (!image.IsChanged && metadata.IsChanged)
                                {
                                    lock (tiffFile)
                                    {
                                        tiffFile.SaveChanges();
                                    }
                                }
                            }
                            break;
                        case PageOperationKind.Remove:
                            {
                                // Indexes are removed from highest to lowest, so each removal does
                                // not shift the positions of pages still to be removed.
                                Array.Sort(indexArray);
                                lock (tiffFile)
                                {
                                    for (int j = indexArray.Length - 1; j >= 0; j--)
                                        tiffFile.Pages.RemoveAt(indexArray[j]);
                                    // A single save after all removals rewrites the file once
                                    // instead of once per page.
                                    tiffFile.SaveChanges();
                                }
                                break;
                            }
                        case PageOperationKind.Add:
                            for (int j = 0; j < indexArray.Length; j++)
                            {
                                VintasoftImage image = imageArray[indexArray[j]];
                                // Metadata is recomputed here instead of using metadataArray,
                                // because the image is inserted as a new page.
                                PageMetadata metadata = GetPageMetadata(tiffFileStream, image);

                                if (progressController != null)
                                    progressController.NextStage(images, false);

                                OnImageSaving(new ImageSavingEventArgs(image));
                                try
                                {
                                    lock (tiffFile)
                                    {
                                        // Inserted pages are always appended at the end. Their
                                        // final position is presumably set by a later
                                        // sequence-change operation.
                                        _saveImageToExistingTiffFile(tiffFile, false, tiffFile.Pages.Count, image, metadata,
                                            ProgressControllerStepsConverter.CreateProgressController(progressController, images));
                                    }
                                }
                                finally
                                {
                                    OnImageSaved(new ImageEventArgs(image));
                                    OnImageSavingFinished(new ImageEventArgs(image));
                                }
                            }
                            break;

                        case PageOperationKind.Move:
                            lock (tiffFile)
                            {
                                // indexArray gives the new page order that is applied to the file.
                                tiffFile.Pages.Sort(indexArray);
                                tiffFile.SaveChanges();
                            }
                            break;

                        default:
                            throw new TiffEncoderException(StringTable.UnknownTransactionAction() + actions[i].GetKind());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the unknown-action case, is rewrapped as
                // TiffEncoderException and only the message is kept. Pages already saved by
                // earlier operations stay in the file.
                throw new TiffEncoderException(ex.Message);
            }
            finally
            {
                // Finish runs even after an error, so the controller is always closed.
                if (progressController != null)
                    progressController.Finish(images);
            }
        }

        /// <summary>
        /// Returns first source of VintasoftImage, where source stream equal to the specified stream.
        /// </summary>
        static ImageSourceInfo _getImageSource(VintasoftImage[] images, Stream stream)
        {
            int size = images.Length;
            for (int i = 0; i < size; i++)
            {
                // The stream is compared by reference. Only an image opened from this exact stream
                // instance matches.
                if (images[i].SourceInfo.Stream == stream)
                    return images[i].SourceInfo;
            }
            return null;
        }

        /// <summary>
        /// Returns metadata of page of each image in images array.
        /// </summary>
        PageMetadata[] _getImagePageMetadataArray(VintasoftImage[] images, Stream encodeStream)
        {
            PageMetadata[] result = new PageMetadata[images.Length];
            for (int i = 0; i < images.Length; i++)
            {
                // Built in image order, so result[i] pairs with images[i]. Operation indexes rely
                // on this.
                result[i] = GetPageMetadata(encodeStream, images[i]);
            }

            return result;
        }

        /// <summary>
        /// Saves image into tiff-file at specific stream.
        /// </summary>
        /// <param name="file">Target tiff-file.</param>
        /// <param name="isDeleteSource">
        /// If <b>true</b> than delete page in tiff-file with specific page index;
        /// otherwise, <b>false</b>.
        /// </param>
        /// <param name="pageIndex">Index of page in tiff-file, where image must be saved.</param>
        /// <param name="image">Image that must be saved.</param>
        /// <param name="metadata">Metadata of image.</param>
        /// <param name="progressController">Progress controller.</param>
        bool _saveImageToExistingTiffFile(TiffFile file, bool isDeleteSource, int pageIndex,
            VintasoftImage image, MetadataNode metadata, IProgressController progressController)
        {
            if (progressController != null)
                progressController.Start(2);

            if (progressController != null)
            {
                // Encoding takes 1.9 of the 2 steps and finishing metadata takes the other 0.1. A
                // false return from either NextStage cancels the save before the file is saved.
                if (!progressController.NextStage(image, 1.9, true))
                    return false;
            }

            // The settings must be set on the page collection before Insert, because Insert
            // encodes the image with them.
            file.Pages.EncoderSettings = _settings;

            try
            {

                // Copies the source page when that is possible, which avoids decoding and
                // re-encoding an unmodified TIFF page.
                TiffPage tiffPage = CreateImageFromIFD(image, Settings);
                if (tiffPage != null)
                    file.Pages.Insert(pageIndex, tiffPage);
                else if (progressController != null)
                    file.Pages.Insert(pageIndex, image, ProgressControllerStepsConverter.CreateProgressController(progressController, image));
                else
                    file.Pages.Insert(pageIndex, image);
            }
            catch (ImagePageEncodingCanceledByUserException)
            {
                // On cancel during encoding the file is not saved, and the source page has not yet
                // been removed.
                return false;
            }

            // Metadata is copied after the insert because it targets the page now sitting at
            // pageIndex.
            MetadataTreeHelper.CopyTree(metadata, new TiffPageMetadata(file.Pages[pageIndex]));

            if (progressController != null)
            {
                if (!progressController.NextStage(image, 0.1, false))
                {
                    file.Pages.RemoveAt(pageIndex);
                    return false;
                }
            }

            if (isDeleteSource)
                file.Pages.RemoveAt(pageIndex + 1);

            if (progressController != null)
                file.SaveChanges(ProgressControllerStepsConverter.CreateProgressController(progressController, image));
            else
                file.SaveChanges();

            if (progressController != null)
                progressController.Finish(image);

            return true;
        }

        /// <summary>
        /// Returns a Tiff file, which is associated with first image in image array with specific source stream.
        /// </summary>
        /// <param name="images">Images which must be checked.</param>
        /// <param name="tiffFileStream">Tiff file stream.</param>
        /// <exception cref="TiffEncoderException">
        /// <i>images</i> do not contains images, associated with specific stream.
        /// -or-
        /// Decoder of image is not TiffDecoder.
        /// -or-
        /// Tiff-file is not available.
        /// </exception>
        TiffFile _getTiffFileFromCollection(VintasoftImage[] images, Stream tiffFileStream)
        {
            ImageSourceInfo info = _getImageSource(images, tiffFileStream);
            if (info == null)
                throw new TiffEncoderException(StringTable.NoImageWithStream());
            TiffDecoder decoder = info.GetSourceHandle().GetDecoder() as TiffDecoder;
            if (decoder == null)
                throw new TiffEncoderException(StringTable.DecoderIsNotTiff());

            TiffFile file = decoder.GetTiffFile();
            if (file == null)
                throw new TiffEncoderException(StringTable.TiffFileNotAvailable());

            return file;
        }

        /// <summary>
        /// Returns tiff page created using metadata from ifd.
        /// </summary>
        TiffPage CreateImageFromIFD(VintasoftImage image, TiffEncoderSettings settings)
        {
            // Any pixel or metadata change rules out a direct page copy, because the stored data
            // would no longer match.
            if (image.IsChanged)
                return null;
            if (image.Metadata.IsChanged)
                return null;
            TiffPage newPage = null;

            TiffDecoder decoder = image.SourceInfo.Decoder as TiffDecoder;
            if (decoder != null)
            {
                TiffFile file = decoder.GetTiffFile();
                // A source index past the end, for example after pages were removed, means the
                // page cannot be copied and the image is encoded instead.
                if (file != null && image.SourceInfo.PageIndex < file.Pages.Count)
                {
                    newPage = file.Pages[image.SourceInfo.PageIndex];

                    // A compression of 0 in settings accepts the source's compression as it is.
                    // Any other value must match the source exactly, or the image is re-encoded.
                    if (settings.Compression != 0 &&
                        settings.Compression != newPage.Compression)
                        newPage = null;
                    else
                    {
                        bool isStrip;
                        int rowsPerSript;
                        bool isTile;
                        int tileWidth;
                        _getTilesAndStripsInfoFromTiffPage(newPage, out isStrip, out rowsPerSript, out isTile, out tileWidth);

                        if (isStrip)
                        {
                            // If the source page has strips, the settings must also ask for
                            // strips. A nonzero RowsPerStrip must match the source's rows per
                            // strip. Zero accepts any value.
                            if (settings.UseStrips != isStrip)
                                newPage = null;
                            else if (settings.RowsPerStrip != 0)
                            {
                                if (settings.RowsPerStrip != rowsPerSript)
                                    newPage = null;
                            }
                        }
                        if (isTile)
                        {
                            // Only the tile width is compared. A nonzero requested width that
                            // differs from the source forces a re-encode, and tile height is not
                            // checked.
                            if (settings.UseTiles != isTile)
                                newPage = null;
                            else if (settings.TileSize.Width != 0)
                            {
                                if (settings.TileSize.Width != tileWidth)
                                    newPage = null;
                            }
                        }
                    }
                }
            }

            return newPage;
        }

        /// <summary>
        /// Returns information about tile and strip from tiff-page.
        /// </summary>
        /// <param name="isStrip">
        /// If <i>tiffPage</i> keep information about strips,
        /// then isStrip is set <b>true</b>.
        /// </param>
        /// <param name="rowsPerSript">
        /// If <i>tiffPage</i> keep information about strips,
        /// then <i>rowsPerStrip</i> is set amount of rows per strip.
        /// </param>
        /// <param name="isTile">
        /// If <i>tiffPage</i> keep information about tiles,
        /// then isTile is set <b>true</b>.
        /// </param>
        /// <param name="tileWidth">
        /// If <i>tiffPage</i> keep information about tiles,
        /// then tileWidth is set width of tile.
        /// </param>
        void _getTilesAndStripsInfoFromTiffPage(TiffPage tiffPage, out bool isStrip,
            out int rowsPerSript, out bool isTile, out int tileWidth)
        {
            isStrip = false;
            rowsPerSript = 0;
            isTile = false;
            tileWidth = 0;

            // A strip or tile layout is recognised by the presence of its tag. A tag without a
            // value still counts, and leaves the size at 0.
            TiffTag rowsPerStripTag = tiffPage.IFD.Tags.Find(TiffTagId.RowsPerStrip);
            if (rowsPerStripTag != null)
            {
                isStrip = true;
                if (rowsPerStripTag.GetBlockValue() != null)
                    rowsPerSript = rowsPerStripTag.GetBlockValue().ToInt32();
            }

            TiffTag tileWidthTag = tiffPage.IFD.Tags.Find(TiffTagId.TileWidth);
            if (tileWidthTag != null)
            {
                isTile = true;
                if (tileWidthTag.GetBlockValue() != null)
                    tileWidth = tileWidthTag.GetBlockValue().ToInt32();
            }
        }

        #endregion
    }
}
