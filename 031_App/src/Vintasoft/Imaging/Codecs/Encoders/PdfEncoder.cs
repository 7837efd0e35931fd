using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Vintasoft.Imaging.Pdf.Security;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.Codecs.Decoders;
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageRendering;
using App.Text;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Implements the PDF encoder.
    /// </summary>
    /// <remarks>
    /// The settings of the encoder are specified by the <see cref="Settings"/> property.
    /// PdfEncoder class can be configured to maximize the quality of produced
    /// documents or to minimize the file size.
    /// <para>
    /// The following setting should be specified if maximum quality is required:
    /// <list type="bullet">
    /// <item>
    /// the Compression setting must be set to <see cref="PdfImageCompression.None"/>.
    /// </item>
    /// </list>
    /// If the small size of the resulting document is more important,
    /// recommended setting is:
    /// <list type="bullet">
    /// <item>
    /// the Compression setting must be set to <see cref="PdfImageCompression.Auto"/>.
    /// </item>
    /// </list>
    /// </para>
    /// </remarks>
    /// <seealso cref="PdfDecoder"/>
    public class PdfEncoder : MultipageEncoderBase, IPdfEncoder
    {


        #region Fields

        /// <summary>
        /// PDF encoder settings.
        /// </summary>
        PdfEncoderSettings settings = new PdfEncoderSettings();

        /// <summary>
        /// New encryption system of the document.
        /// </summary>
        EncryptionSystem encryptionSystem = null;

        /// <summary>
        /// Document format that will be applied to the saved document.
        /// </summary>
        PdfFormat documentFormat = null;

        /// <summary>
        /// Determines whether the encryption system of the encoding document will be changed.
        /// </summary>
        bool changeEncryptionSystem = false;

        /// <summary>
        /// The page counter.
        /// </summary>
        int pageCounter = 0;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfEncoder"/> class.
        /// </summary>
        public PdfEncoder()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfEncoder"/> class.
        /// </summary>
        /// <param name="createNewFile">A value indicating whether to create a new PDF file
        /// or modify an existing one.</param>
        public PdfEncoder(bool createNewFile)
            : this()
        {
            this.CreateNewFile = createNewFile;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfEncoder"/> class.
        /// </summary>
        /// <param name="createNewFile">A value indicating whether to create a new PDF file
        /// or modify an existing one.</param>
        /// <param name="compression">A value specifying how to compress the images.</param>
        public PdfEncoder(bool createNewFile, PdfImageCompression compression)
            : this()
        {
            this.CreateNewFile = createNewFile;
            this.Settings.Compression = compression;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfEncoder"/> class.
        /// </summary>
        /// <param name="createNewFile">A value indicating whether to create a new PDF file
        /// or modify an existing one.</param>
        /// <param name="jpegQuality">Quality of JPEG compression.</param>
        public PdfEncoder(bool createNewFile, int jpegQuality)
            : this()
        {
            this.CreateNewFile = createNewFile;
            this.Settings.Compression = PdfImageCompression.Jpeg;
            this.Settings.JpegSettings.Quality = jpegQuality;
        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets encoder name.
        /// </summary>
        /// <value>
        /// Encoder name.
        /// </value>
        public override string Name
        {
            get
            {
                return StringTable.EncodedText3380Of6();
            }
        }

        /// <summary>
        /// Gets or sets PDF encoder settings.
        /// </summary>
        /// <value>
        /// A <see cref="PdfEncoderSettings"/> object that represents the settings
        /// of the PDF encoder.
        /// </value>
        public PdfEncoderSettings Settings
        {
            get { return this.settings; }
            set { this.settings = value; }
        }

        /// <summary>
        /// Gets or sets document format that will be applied to the saved document.
        /// </summary>
        /// <value>
        /// A <see cref="PdfFormat"/> object that represents the format
        /// of the PDF document.
        /// </value>
        /// <remarks>
        /// If this property is <b>null</b>, the preserved document will have original format.
        /// </remarks>
        public PdfFormat DocumentFormat
        {
            get { return this.documentFormat; }
            set { this.documentFormat = value; }
        }

        /// <summary>
        /// Gets a value indicating the annotations formats that encoder supports.
        /// </summary>
        /// <value>
        /// <see cref="AnnotationsFormat.VintasoftBinary"/> |
        /// <see cref="AnnotationsFormat.VintasoftXmp"/> for PDF encoder.
        /// </value>
        public override AnnotationsFormat SupportedAnnotationsFormat
        {
            get
            {
                return AnnotationsFormat.VintasoftBinary | AnnotationsFormat.VintasoftXmp;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the annotations format that encoder will save.
        /// </summary>
        /// <value>
        /// A choice of desired annotations format.
        /// </value>
        public override AnnotationsFormat AnnotationsFormat
        {
            get
            {
                return settings.AnnotationsFormat;
            }
            set
            {
                settings.AnnotationsFormat = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Vintasoft.Imaging.Pdf can generate a PDF annotation appearance on the fly.
        /// </summary>
        /// <value>
        /// <b>true</b> if Vintasoft.Imaging.Pdf can generate PDF annotation appearance;
        /// otherwise, <b>false</b>.
        /// </value>
        public static bool CanGeneratePdfAnnotationAppearance
        {
            get
            {
                return AnnotationAppearanceHelper.IsSupported();
            }
        }

        /// <summary>
        /// Gets a value indicating whether encoder should change encryption system of encoded document.
        /// </summary>
        /// <value>
        /// <b>true</b> if encoder should change encryption system of encoded document;
        /// otherwise, <b>false</b>.
        /// </value>
        public bool ChangeEncryptionSystem
        {
            get { return this.changeEncryptionSystem; }
        }

        /// <summary>
        /// Returns the page counter.
        /// </summary>
        internal int GetPageCounter()
        {
            return this.pageCounter;
        }

        /// <summary>
        /// Sets the page counter.
        /// </summary>
        internal void SetPageCounter(int value)
        {
            this.pageCounter = value;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Defines new encryption system of document. 
        /// </summary>
        /// <param name="encryptionSystem">Encryption system.</param>
        /// <remarks>
        /// This method must be called before the document is saved.
        /// </remarks>
        public void SetEncryptionSystem(EncryptionSystem encryptionSystem)
        {
            // The change applies only to the next SaveImages call, and passing null also counts as
            // a change.
            this.changeEncryptionSystem = true;
            this.encryptionSystem = encryptionSystem;
        }

        /// <summary>
        /// Saves the specified collection of images to the specified stream.
        /// </summary>
        /// <param name="images">A collection of images.</param>
        /// <param name="stream">The output stream.</param>
        /// <param name="progressController">The progress controller.</param>
        /// <returns>
        /// <b>true</b> if images are saved; otherwise, <b>false</b>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <i>images</i> is <b>null</b>.
        /// -or-
        /// <i>stream</i> is <b>null</b>.
        /// </exception>
        /// <exception cref="PdfEncoderException">
        /// <i>stream</i> is not empty and does not contain a valid PDF document.
        /// </exception>
        public override bool SaveImages(ImageCollection images, Stream stream, IProgressController progressController)
        {
            try
            {
                if (images == null)
                    throw new ArgumentNullException(StringTable.EncodedText236038Of12());
                if (stream == null)
                    throw new ArgumentNullException(StringTable.DecodeText1492());

                // In switch-source mode, only the differences from the source document are written
                // when they can be found. null means no comparison was possible, so a new file is
                // written instead.
                if (SaveAndSwitchSource)
                {
                    VintasoftImage[] imageArray = images.ToArray();

                    PageMetadata[] pageMetadataArray = new PageMetadata[imageArray.Length];
                    for (int i = 0; i < pageMetadataArray.Length; i++)
                    {
                        pageMetadataArray[i] = GetPageMetadata(stream, imageArray[i]);
                    }

                    PageOperation[] partsOfChanges =
                        PageOperations.GetPartsOfChanges(imageArray, pageMetadataArray, stream);

                    if (partsOfChanges != null)
                    {
                        // With no page changes, the document is still saved when UpdateSavedPages
                        // is set or it has pending edits. Document information and conformance are
                        // still applied.
                        if (partsOfChanges.Length == 0)
                        {
                            // get source document
                            PdfDocument sourceDocument = PdfDocumentController.OpenDocument(stream);
                            SetDocumentInformation(sourceDocument);
                            bool fileIsChanged = false;
                            bool sourceDocumentIsChanged = sourceDocument.IsChanged;
                            bool needSaveDocument = 0 != (Settings.UpdateMode & PdfDocumentUpdateMode.UpdateSavedPages);
                            try
                            {
                                lock (sourceDocument)
                                {
                                    if (needSaveDocument || sourceDocumentIsChanged)
                                    {
                                        Save(null, sourceDocument, needSaveDocument);
                                        sourceDocumentIsChanged = true;
                                        fileIsChanged = true;
                                    }
                                }
                                if (PrepareSource(sourceDocument))
                                {
                                    fileIsChanged = true;
                                    sourceDocumentIsChanged = true;
                                }
                            }
                            finally
                            {
                                PdfDocumentController.CloseDocument(sourceDocument);
                            }

                            if (fileIsChanged)
                                ChangeSources(images, stream);

                            // Reports whether the source was actually modified.
                            return sourceDocumentIsChanged;
                        }
                        else
                        {
                            bool result2 = SaveImages(images, imageArray, pageMetadataArray, stream, partsOfChanges, progressController);
                            if (!result2)
                                return false;

                            ChangeSources(images, stream);
                            return true;
                        }
                    }
                    else
                    {
                        CreateNewFile = true;
                    }
                }

                // An empty collection saves nothing and returns false. In switch-source mode this
                // is checked only after the change comparison.
                if (images.Count == 0)
                    return false;

                bool sourceStreamNotEmpty = false;
                if (CreateNewFile)
                {
                    // Truncating a stream that is also an open source would destroy the images
                    // being saved, so this case throws.
                    if (PageOperations.SourceIsOpenedResourse(images, stream))
                        throw new PdfEncoderException(StringTable.EncodedText146310Of96());
                    stream.SetLength(0);
                }

                bool wasChanges = false;
                try
                {
                    // Copying pages is possible only when a new file is requested and every image
                    // comes from one PDF.
                    if (CreateNewFile && SaveByCopyingOfPages(images))
                    {
                        SaveByCopyingOfPages(images, stream, progressController);
                    }
                    else
                    {
                        if (progressController != null)
                            progressController.Start(images.Count);
                        // open document
                        PdfDocument document = OpenDocument(stream, out wasChanges);

                        bool encodingIsStoped = false;
                        try
                        {
                            float cacheSize = 0;
                            for (int i = 0; i < images.Count; i++)
                            {
                                if (progressController != null && !progressController.NextStage(images, true))
                                {
                                    encodingIsStoped = true;
                                    break;
                                }

                                if (!SaveImage(stream, document, images[i], progressController, ref sourceStreamNotEmpty, ref cacheSize, true))
                                {
                                    encodingIsStoped = true;
                                    break;
                                }
                            }
                        }
                        catch
                        {
                            encodingIsStoped = true;
                            throw;
                        }
                        finally
                        {
                            // The document is always closed. It is saved only if no stage stopped.
                            SaveAndClose(document, wasChanges, sourceStreamNotEmpty, encodingIsStoped);
                        }
                        if (encodingIsStoped)
                            return false;

                        // raise event indicating that encoding of images is finished
                        if (progressController != null)
                            progressController.Finish(images);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including one raised inside a PdfEncoderException path, is
                    // wrapped again.
                    throw new PdfEncoderException(ex);
                }

                if (SaveAndSwitchSource)
                    ChangeSources(images, stream);
            }
            finally
            {
                // The encryption change is reset even when saving fails.
                ClearFields();
            }

            return true;
        }

        /// <summary>
        /// Encodes the image to PDF page.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="image">The image.</param>
        /// <param name="progressController">The progress controller.</param>
        /// <returns>PDF page.</returns>
        public virtual PdfPage EncodeImage(PdfDocument document,
            VintasoftImage image, IProgressController progressController)
        {
            // get the tile grid of image
            Rectangle[,] tileGrid = GetImageTileGrid(image);
            int rows = tileGrid.GetLength(0);
            int columns = tileGrid.GetLength(1);

            // create new PDF page
            PdfPage page;
            PdfGraphics graphics;
            lock (document)
            {
                // The page size is derived from pixel size and resolution, so the page keeps the
                // image's physical size.
                page = new PdfPage(document, ImageSize.FromPixels(image.Width, image.Height, image.Resolution));
                // get graphics of new PDF page
                graphics = page.GetGraphics();
            }

            try
            {
                graphics.SaveGraphicsState();

                // A single tile is drawn into the unit square scaled to the full page.
                if (columns == 1 && rows == 1)
                {
                    graphics.ScaleTransform(page.Size.Width, page.Size.Height);
                    EncodeAndDrawImage(document, graphics, image, progressController);
                }
                else
                {
                    // The original reference is kept so a temporary clone can be disposed at the
                    // end, and so progress stages are reported against the caller's image.
                    VintasoftImage sourceImage = image;

                    if (progressController != null)
                        progressController.Start(columns*rows);

                    ImageRenderer imgRenderer = null;
                    // Lossless region rendering avoids decoding the whole image for each tile.
                    // Otherwise an image without bitmap data is cloned once, so that every crop
                    // works on decoded pixels.
                    if (ImageRenderer.CanPerformImageRegionLosslessRendering(image))
                    {
                        imgRenderer = new ImageRenderer(image);
                        // A render cache of 128 MB (128 * 1024 * 1024 bytes).
                        imgRenderer.Cache.CacheSize = 134217728L;
                    }
                    else if(!image.HasBitmapData)
                    {
                        // cloned image has bitmap data
                        image = (VintasoftImage)sourceImage.Clone();
                    }

                    // The first tile always has the full tile size, so one coordinate unit is set
                    // to one full tile.
                    float singleTileWidth = tileGrid[0, 0].Width;
                    float singleTileHeight = tileGrid[0, 0].Height;
                    // This maps tile units to page units and moves the origin to the top edge, so
                    // rows are placed downward. Example: a 1000 x 700 image with 400 x 300 tiles
                    // gives a page width per unit of pageWidth / 2.5.
                    graphics.MultiplyTransform(
                        page.Size.Width / (image.Width / singleTileWidth), 0,
                        0, page.Size.Height / (image.Height / singleTileHeight),
                        0, page.Size.Height);
                    for (int i = 0; i < rows; i++)
                    {
                        // The translation adds up across rows because it is applied outside the
                        // per-row save and restore.
                        graphics.TranslateTransform(0, -tileGrid[i, 0].Height / singleTileHeight);
                        // The last row may be shorter. For example, 100 / 300 scales that row to a
                        // third of a unit.
                        if (i == rows - 1)
                            graphics.ScaleTransform(1, tileGrid[i, 0].Height / singleTileHeight);
                        // Saves the state so the column translations and last-column scale are
                        // undone before the next row.
                        graphics.SaveGraphicsState();
                        for (int j = 0; j < columns; j++)
                        {
                            // get tile rectangle
                            Rectangle tile = tileGrid[i, j];

                            // The last column may be narrower. For example, 200 / 400 gives half a
                            // unit.
                            if (j == columns - 1)
                                graphics.ScaleTransform(tile.Width / singleTileWidth, 1);

                            VintasoftImage tileImage = null;
                            if (imgRenderer == null)
                            {
                                // get image of tile's rectangle
                                CropCommand cropCommand = new CropCommand(tile);
                                tileImage = cropCommand.Execute(image);
                            }
                            else
                            {
                                // get image of tile's rectangle
                                ImageRenderingTask task =
                                    ImageRenderingTask.CreateImageRegion(tile);
                                task.ConvertDestImageToSourceFormat = true;
                                tileImage = imgRenderer.ExecuteRendering(task);
                            }

                            try
                            {
                                // create a new progress controller for encoding of tile
                                IProgressController subProgressController = null;
                                if (progressController != null)
                                {
                                    // Cancelling returns null. The partly drawn page is still
                                    // created, and the caller treats null as a stop.
                                    if (!progressController.NextStage(sourceImage, true))
                                        return null;
                                    subProgressController = ProgressControllerStepsConverter.CreateProgressController(progressController, sourceImage);
                                }

                                EncodeAndDrawImage(document, graphics, tileImage, subProgressController);

                                if (subProgressController != null && subProgressController.IsCanceled)
                                    return null;
                            }
                            finally
                            {
                                if (tileImage != null)
                                    tileImage.Dispose();
                            }

                            if (j < columns - 1)
                                // translate graphics to the end of the current row
                                graphics.TranslateTransform(tile.Width / singleTileWidth, 0);
                        }
                        graphics.RestoreGraphicsState();
                    }
                    // Disposes only the clone made above, never the caller's image.
                    if (sourceImage != image)
                        image.Dispose();
                    if (progressController != null)
                        progressController.Finish(image);
                }

                // Balances the SaveGraphicsState call made before drawing.
                graphics.RestoreGraphicsState();
            }
            finally
            {
                // dispose graphics
                lock (document)
                    graphics.Dispose();
            }

            // return a new page
            return page;
        }

        /// <summary>
        /// Returns the tile grid of image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>
        /// An array of <see cref="Rectangle"/> that represents the tile grid.
        /// </returns>
        protected Rectangle[,] GetImageTileGrid(VintasoftImage image)
        {
            // use the width and height of image as the size of tile
            int tileWidth = Settings.ImageTileWidth;
            // A tile size of 0 means no tiling along that axis.
            if (tileWidth == 0)
                tileWidth = image.Width;
            int tileHeight = Settings.ImageTileHeight;
            if (tileHeight == 0)
                tileHeight = image.Height;

            // get the number of rows and columns
            if (tileWidth == 0 || tileHeight == 0)
                return new Rectangle[1, 1] { { new Rectangle(0, 0, tileWidth, tileHeight) } };

            // The tile counts are rounded up. For example, width 1000 with tile width 400 gives 3
            // columns.
            int columns = image.Width / tileWidth;
            if (image.Width % tileWidth != 0)
                columns++;
            int rows = image.Height / tileHeight;
            if (image.Height % tileHeight != 0)
                rows++;

            // create a new grid
            Rectangle[,] imageTileGrid = new Rectangle[rows, columns];

            // get size of the last fraction in a row and a column
            int lastColumnWidth = image.Width - (columns - 1) * tileWidth;
            int lastRowHeight = image.Height - (rows - 1) * tileHeight;
            // Every row except the last has full height, and the last column of each of these rows
            // uses the remainder width.
            for (int i = 0; i < rows - 1; i++)
            {
                for (int j = 0; j < columns - 1; j++)
                    imageTileGrid[i, j] = new Rectangle(j * tileWidth, i * tileHeight, tileWidth, tileHeight);

                imageTileGrid[i, columns - 1] = new Rectangle((columns - 1) * tileWidth, i * tileHeight, lastColumnWidth, tileHeight);
            }
            for (int j = 0; j < columns - 1; j++)
                imageTileGrid[rows - 1, j] = new Rectangle(j * tileWidth, (rows - 1) * tileHeight, tileWidth, lastRowHeight);

            imageTileGrid[rows - 1, columns - 1] = new Rectangle((columns - 1) * tileWidth, (rows - 1) * tileHeight, lastColumnWidth, lastRowHeight);

            // return grid
            return imageTileGrid;
        }

        /// <summary>
        /// Encodes the specified image and draws the encoded image on PDF page.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="pageGraphics">The PDF page graphics.</param>
        /// <param name="image">The image.</param>
        /// <param name="progressController">The progress controller.</param>
        protected virtual void EncodeAndDrawImage(PdfDocument document, PdfGraphics pageGraphics,
            VintasoftImage image, IProgressController progressController)
        {
            PdfCompressionSettings compressionSettings;
            PdfCompression compression;
            GetImageCompressionAndCompressionSettings(image, out compression, out compressionSettings);
            // create new image resource
            PdfImageResource pdfImageResource = new PdfImageResource(document, image, compression, compressionSettings, progressController);
            lock(document)
                pageGraphics.DrawImage(pdfImageResource);
        }

        /// <summary>
        /// Determines whether specified PDF page image must be saved as new PDF page
        /// with new compression.
        /// </summary>
        protected virtual bool NeedEncodePage(
            PdfPage page, PdfCompression compression, PdfCompressionSettings compressionSettings)
        {
            // Only pages holding one image are recompressed. With Auto compression an existing
            // page is always kept as it is.
            return
                page.IsImageOnly && // page contains only 1 big image
                (Settings.Compression != PdfImageCompression.Auto) && // image compression is not selected automatically
                (compression != page.GetImages()[0].Compression); // compressions are different
        }

        /// <summary>
        /// Make metadata tree.
        /// </summary>
        /// <returns>Page metadata tree.</returns>
        protected override PageMetadata CreatePageVirtualMetadata()
        {
            return new PdfPageVirtualMetadata();
        }

        /// <summary>
        /// Applies the specified changes to the PDF document, which is stored in the specified stream.
        /// </summary>
        /// <param name="images">The collection of images.</param>
        /// <param name="imageArray">The array of images.</param>
        /// <param name="pageMetadataArray">The array of page metadata.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="partsOfChanges">The changes of document.</param>
        /// <param name="progressController">The progress controller.</param>
        /// <returns>
        /// <b>true</b> if changes are saved; otherwise, <b>false</b>.
        /// </returns>
        private bool SaveImages(ImageCollection images, VintasoftImage[] imageArray, PageMetadata[] pageMetadataArray,
            Stream stream, PageOperation[] partsOfChanges, IProgressController progressController)
        {
            // Changes are applied to the existing document in the stream, never to a new file.
            CreateNewFile = false;
            bool sourceStreamNotEmpty = false;
            bool wasNewDocumentCreated;
            // open document
            PdfDocument document = OpenDocument(stream, out wasNewDocumentCreated);
            bool encodingIsStoped = false;
            try
            {
                // get the number of progress steps
                int stepCount = 0;
                // Only Add and Update count as progress steps, because Remove and Move encode
                // nothing.
                for (int i = 0; i < partsOfChanges.Length; i++)
                {
                    PageOperationKind kind = partsOfChanges[i].GetKind();
                    if (kind == PageOperationKind.Add || kind == PageOperationKind.Update)
                        stepCount += partsOfChanges[i].GetPageIndices().Length;
                }
                if (progressController != null)
                    progressController.Start(stepCount);

                try
                {
                    for (int i = 0; i < partsOfChanges.Length; i++)
                    {
                        int[] pageIndices = partsOfChanges[i].GetPageIndices();
                        switch (partsOfChanges[i].GetKind())
                        {
                            case PageOperationKind.Add:
                                {
                                    // The cache counter is local to each Add part, so flushing is
                                    // tracked separately for each part.
                                    float cacheSize = 0;
                                    for (int j = 0; j < pageIndices.Length; j++)
                                    {
                                        if (progressController != null && !progressController.NextStage(imageArray[pageIndices[j]], true))
                                        {
                                            encodingIsStoped = true;
                                            break;
                                        }
                                        if (!SaveImage(stream, document, imageArray[pageIndices[j]], progressController, ref sourceStreamNotEmpty, ref cacheSize, false))
                                        {
                                            encodingIsStoped = true;
                                            break;
                                        }
                                    }
                                    break;
                                }

                            case PageOperationKind.Remove:
                                // Pages are removed from the highest index down, so earlier
                                // removals do not shift the indices still to be removed.
                                Array.Sort(pageIndices);
                                for (int j = pageIndices.Length - 1; j >= 0; j--)
                                {
                                    lock (document)
                                        document.Pages.RemoveAt(pageIndices[j]);
                                }
                                break;

                            case PageOperationKind.Move:
                                lock (document)
                                {
                                    PdfPage[] pages = document.Pages.ToArray();
                                    // Sorts the current pages by their target indices, so that
                                    // pages[j] is the page that belongs at position j. Only
                                    // positions that differ are assigned.
                                    Array.Sort(pageIndices, pages);
                                    for (int j = 0; j < pages.Length; j++)
                                    {
                                        if (document.Pages[j] != pages[j])
                                            document.Pages[j] = pages[j];
                                    }
                                }
                                break;

                            case PageOperationKind.Update:
                                for (int j = 0; j < pageIndices.Length; j++)
                                {
                                    VintasoftImage image = imageArray[pageIndices[j]];
                                    if (progressController != null && !progressController.NextStage(image, true))
                                    {
                                        encodingIsStoped = true;
                                        break;
                                    }
                                    // Pages whose image and metadata are both unchanged are left
                                    // untouched.
                                    if (image.IsChanged || image.Metadata.IsChanged)
                                        EncodeAndReplaceImage(document, image, pageMetadataArray[pageIndices[j]], image.SourceInfo.PageIndex);
                                }
                                break;

                            default:
                                throw new PdfEncoderException(StringTable.EncodedText249896Of60() + partsOfChanges[i].GetKind());
                        }
                        if (encodingIsStoped)
                            break;
                    }
                }
                catch (Exception ex)
                {
                    encodingIsStoped = true;
                    // Only the message of the inner exception is kept in the new exception.
                    throw new PdfEncoderException(ex.Message);
                }
            }
            finally
            {
                // The document is still closed on failure. With encodingIsStoped set, nothing is
                // saved.
                SaveAndClose(document, wasNewDocumentCreated, sourceStreamNotEmpty, encodingIsStoped);
            }

            // raise event indicating that encoding of images is finished
            if (progressController != null)
                progressController.Finish(images);

            // false means a stage was cancelled, or an image's save was refused or failed.
            return !encodingIsStoped;
        }

        /// <summary>
        /// Encodes the specified image and adds image as new PDF page of the specified document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="image">The image.</param>
        /// <param name="progressController">The progress controller.</param>
        /// <param name="pageMetadata">The page metadata.</param>
        /// <returns>
        /// The added PDF page if encoding is completed successfully;
        /// otherwise <b>null</b>.
        /// </returns>
        private PdfPage EncodeAndAddImage(PdfDocument document, VintasoftImage image,
            IProgressController progressController, PageMetadata pageMetadata)
        {
            // The image is locked so its data and source info stay stable while the page is being
            // built.
            lock (image)
            {
                if (progressController != null)
                    progressController = ProgressControllerStepsConverter.CreateProgressController(progressController, image);

                PdfPage page;
                // An unchanged image decoded from a PDF reuses its source page unless its
                // compression must change.
                lock (document)
                {
                    // if image was decoded from PDF, we use that page
                    if (image.SourceInfo.DecoderName == PdfDecoder.DecoderName && !image.IsChanged)
                    {
                        // if new page can be saved
                        PdfDocument fromDocument = PdfDocumentController.OpenDocument(image.SourceInfo.Stream);
                        try
                        {
                            lock (fromDocument)
                            {
                                // get source PDF page
                                PdfPage fromPage = fromDocument.Pages[image.SourceInfo.PageIndex];
                                // get desired compression
                                PdfCompression compression;
                                PdfCompressionSettings compressionSettings;
                                GetImageCompressionAndCompressionSettings(image, out compression, out compressionSettings);
                                // compare compressions
                                if (NeedEncodePage(fromPage, compression, compressionSettings))
                                {
                                    // encode image and get new PDF page
                                    page = EncodeImage(document, image, progressController);

                                    if (page == null)
                                        return null;

                                    // add new PDF page
                                    document.Pages.Add(page);
                                }
                                else
                                {
                                    // add copy of source PDF page
                                    document.Pages.Add(fromPage);
                                }

                                // The added page is read back from the document because Add may
                                // store a different page object than fromPage.
                                PdfPage newPage = document.Pages[document.Pages.Count - 1];
                                // copying form fields
                                try
                                {
                                    // Widget field values are copied only when the page was
                                    // re-encoded and the source has an interactive form.
                                    // Annotations are matched by index. Errors in this step are
                                    // swallowed, so they never stop the page from being saved.
                                    if (newPage != fromPage && fromPage.Document.InteractiveForm != null && fromPage.Annotations != null)
                                    {
                                        for (int i = 0; i < fromPage.Annotations.Count; i++)
                                        {
                                            if (fromPage.Annotations[i] is PdfWidgetAnnotation)
                                                PdfDocumentInteractiveForm.CopyFieldClone(((PdfWidgetAnnotation)fromPage.Annotations[i]).Field, ((PdfWidgetAnnotation)newPage.Annotations[i]).Field);
                                        }
                                    }
                                }
                                catch { }
                                page = document.Pages[document.Pages.Count - 1];
                            }
                        }
                        finally
                        {
                            PdfDocumentController.CloseDocument(fromDocument);
                        }
                    }
                    else
                    {
                        // encode image and get new PDF page
                        page = EncodeImage(document, image, progressController);

                        if (page == null)
                            return null;

                        // add new PDF page
                        document.Pages.Add(page);
                    }
                    // change page metadata
                    EncodePageMetadata(image, pageMetadata, page);
                }
                return page;
            }
        }

        /// <summary>
        /// Encodes the specified image and replaces PDF page with specified index by new PDF page.
        /// </summary>
        /// <param name="document">The document to modify.</param>
        /// <param name="image">The image.</param>
        /// <param name="pageMetadata">The page metadata.</param>
        /// <param name="pageIndex">The new page index.</param>
        private void EncodeAndReplaceImage(
            PdfDocument document, VintasoftImage image, PageMetadata pageMetadata, int pageIndex)
        {
            lock (image)
            {
                // get desired compression
                PdfCompression compression;
                PdfCompressionSettings compressionSettings;
                GetImageCompressionAndCompressionSettings(image, out compression, out compressionSettings);
                PdfPage page;
                // As when adding a page, the source page is reused unless recompression is needed.
                // The saving events are raised only when the page is actually encoded.
                if (image.SourceInfo.DecoderName == PdfDecoder.DecoderName && !image.IsChanged)
                {
                    // if new page can be saved
                    PdfDocument fromDocument = PdfDocumentController.OpenDocument(image.SourceInfo.Stream);
                    try
                    {
                        lock (fromDocument)
                        {
                            // get source PDF page
                            PdfPage fromPage = fromDocument.Pages[image.SourceInfo.PageIndex];
                            // compare compressions
                            if (NeedEncodePage(fromPage, compression, compressionSettings))
                            {
                                // raise event indicating that saving of image is started
                                OnImageSaving(new ImageSavingEventArgs(image));
                                try
                                {
                                    // encode image and get new PDF page
                                    page = document.Pages[pageIndex] = EncodeImage(document, image, null);
                                }
                                finally
                                {
                                    // raise events indicating that saving of image is stoped
                                    OnImageSaved(new ImageEventArgs(image));
                                    OnImageSavingFinished(new ImageEventArgs(image));
                                }

                            }
                            else
                            {
                                // replace PDF page with specified index by source PDF page
                                lock (document)
                                    page = document.Pages[pageIndex] = fromPage;
                            }
                        }
                    }
                    finally
                    {
                        PdfDocumentController.CloseDocument(fromDocument);
                    }
                }
                else
                {
                    // raise event indicating that saving of image is started
                    OnImageSaving(new ImageSavingEventArgs(image));
                    try
                    {
                        // encode image and get new PDF page
                        page = document.Pages[pageIndex] = EncodeImage(document, image, null);
                    }
                    finally
                    {
                        // raise events indicating that saving of image is stoped
                        OnImageSaved(new ImageEventArgs(image));
                        OnImageSavingFinished(new ImageEventArgs(image));
                    }
                }

                // set document properties to new page
                lock (document)
                    EncodePageMetadata(image, pageMetadata, page);
            }
        }

        /// <summary>
        /// Gets a value specifying the desired image compression and image compression settings.
        /// </summary>
        void GetImageCompressionAndCompressionSettings(
            VintasoftImage image, out PdfCompression compression, out PdfCompressionSettings compressionSettings)
        {
            // Any Settings.Compression value not listed below leaves Auto with default settings.
            compression = PdfCompression.Auto;
            compressionSettings = new PdfCompressionSettings();
            {
                switch (Settings.Compression)
                {
                    // no compression
                    case PdfImageCompression.None:
                        compression = PdfCompression.None;
                        break;

                    // 1-bit images
                    case PdfImageCompression.CcittFax:
                        compression = PdfCompression.CcittFax;
                        compressionSettings.BinarizationCommand = Settings.BinarizationCommand;
                        break;

                    // any images
                    case PdfImageCompression.Lzw:
                        compression = PdfCompression.Lzw;
                        break;

                    // 24 and 8 bit images
                    case PdfImageCompression.Jpeg:
                        compression = PdfCompression.Jpeg;
                        compressionSettings.JpegSettings = Settings.JpegSettings;
                        break;

                    // any images
                    case PdfImageCompression.Zip:
                        compression = PdfCompression.Zip;
                        compressionSettings.ZipCompressionLevel = Settings.ZipCompressionLevel;
                        break;

                    // ZIP and JPEG compression
                    case PdfImageCompression.Zip | PdfImageCompression.Jpeg:
                        compression = PdfCompression.Zip | PdfCompression.Jpeg;
                        compressionSettings.ZipCompressionLevel = Settings.ZipCompressionLevel;
                        compressionSettings.JpegSettings = Settings.JpegSettings;
                        break;

                    // 1 bit images
                    case PdfImageCompression.Jbig2:
                        compression = PdfCompression.Jbig2;
                        compressionSettings.Jbig2UseGlobals = Settings.Jbig2UseGlobals;
                        compressionSettings.Jbig2Settings = Settings.Jbig2Settings;
                        break;

                    case PdfImageCompression.Jpeg2000:
                        {
                            compression = PdfCompression.Jpeg2000;
                            compressionSettings.Jpeg2000Settings = Settings.Jpeg2000Settings;
                            break;
                        }

                    // any images
                    case PdfImageCompression.Auto:
                        {
                            // In Auto mode, 1-bit images use CCITT fax and all others use ZIP. The
                            // ZIP level is set in both cases.
                            if (image.BitsPerPixel == 1)
                            {
                                compression = PdfCompression.CcittFax;
                                compressionSettings.BinarizationCommand = Settings.BinarizationCommand;
                            }
                            else
                            {
                                compression = PdfCompression.Zip;
                            }
                            compressionSettings.ZipCompressionLevel = Settings.ZipCompressionLevel;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Sets the document information from the encoder settings.
        /// </summary>
        /// <param name="document">The document.</param>
        private void SetDocumentInformation(PdfDocument document)
        {
            // An empty string or DateTime.MinValue means "not set" and leaves the existing value.
            // The information dictionary is created only when a value is actually written.
            if (Settings.DocumentAuthor != "")
            {
                if (document.DocumentInformation == null)
                    document.DocumentInformation = new PdfDocumentInformation(document);
                document.DocumentInformation.Author = Settings.DocumentAuthor;
            }
            if (Settings.DocumentCreationDate != DateTime.MinValue)
            {
                if (document.DocumentInformation == null)
                    document.DocumentInformation = new PdfDocumentInformation(document);
                document.DocumentInformation.CreationDate = Settings.DocumentCreationDate;
            }
            if (Settings.DocumentCreator != "")
            {
                if (document.DocumentInformation == null)
                    document.DocumentInformation = new PdfDocumentInformation(document);
                document.DocumentInformation.Creator = Settings.DocumentCreator;
            }
            if (Settings.DocumentKeywords != "")
            {
                if (document.DocumentInformation == null)
                    document.DocumentInformation = new PdfDocumentInformation(document);
                document.DocumentInformation.Keywords = Settings.DocumentKeywords;
            }
            if (Settings.DocumentModifyDate != DateTime.MinValue)
            {
                if (document.DocumentInformation == null)
                    document.DocumentInformation = new PdfDocumentInformation(document);
                document.DocumentInformation.ModifyDate = Settings.DocumentModifyDate;
            }
            if (Settings.DocumentProducer != "")
            {
                if (document.DocumentInformation == null)
                    document.DocumentInformation = new PdfDocumentInformation(document);
                document.DocumentInformation.Producer = Settings.DocumentProducer;
            }
            if (Settings.DocumentSubject != "")
            {
                if (document.DocumentInformation == null)
                    document.DocumentInformation = new PdfDocumentInformation(document);
                document.DocumentInformation.Subject = Settings.DocumentSubject;
            }
            if (Settings.DocumentTitle != "")
            {
                if (document.DocumentInformation == null)
                    document.DocumentInformation = new PdfDocumentInformation(document);
                document.DocumentInformation.Title = Settings.DocumentTitle;
            }
        }

        /// <summary>
        /// Clears the fields.
        /// </summary>
        private void ClearFields()
        {
            // Runs after every SaveImages call, so an encryption change applies to one save only.
            changeEncryptionSystem = false;
            encryptionSystem = null;
        }

        #region Utils class

        /// <summary>
        /// Saves by reusing the pages of the single source PDF that every image came from.
        /// Unchanged pages are kept as they are, and only changed or recompressed pages are encoded
        /// again. With no images it does nothing.
        /// </summary>
        void SaveByCopyingOfPages(ImageCollection images, Stream stream, IProgressController progressController)
        {
            if (images.Count == 0)
                return;

            // get source document
            PdfDocument sourceDocument = PdfDocumentController.OpenDocument(images[0].SourceInfo.Stream);
            // The document counts as updated when the page count differs or any image sits at a
            // position other than its source page index. In that case the pages are rebuilt into a
            // new array instead of being replaced in place.
            bool documentIsUpdated = sourceDocument.Pages.Count != images.Count;
            if (!documentIsUpdated)
            {
                for (int i = 0; i < images.Count; i++)
                {
                    if (images[i].SourceInfo.PageIndex != i)
                    {
                        documentIsUpdated = true;
                        break;
                    }
                }
            }

            // A document waiting for signing can only be saved when the source is switched to the
            // output, so any other use throws before anything is written.
            if (sourceDocument.IsWaitingForSingning)
            {
                if (!SaveAndSwitchSource)
                {
                    PdfDocumentController.CloseDocument(sourceDocument);
                    throw new PdfEncoderException(StringTable.EncodedText248724Of246());
                }
            }
            else if (!SaveAndSwitchSource || documentIsUpdated)
            {
                // When the source is not switched, or pages were reordered, the whole source is
                // first written to the output stream. It is then reopened from there, so that all
                // later edits go to the output and not to the original.
                sourceDocument.Save(stream);
                // close old source document
                PdfDocumentController.CloseDocument(sourceDocument);
                // open new source document
                sourceDocument = PdfDocumentController.OpenDocument(stream);
            }
            else
            {
                // save source document
                sourceDocument.SaveChanges(stream);
            }

            // new pages
            PdfPage[] newPages = null;
            // The array is filled by image position and swapped in for all source pages after the
            // loop.
            if (documentIsUpdated)
            {
                // create the array of new pages
                newPages = new PdfPage[images.Count];
            }

            float cacheSize = 0;
            // start of progress controller
            if (progressController != null)
                progressController.Start(images.Count);

            VintasoftImage image = null;
            bool documentHasToBeSaved = false;
            for (int i = 0; i < images.Count; i++)
            {
                image = images[i];
                // Returning here skips the Finish call, and the source document is closed first.
                if (progressController != null && !progressController.NextStage(image, true))
                {
                    PdfDocumentController.CloseDocument(sourceDocument);
                    return;
                }

                PageMetadata pageMetadata = GetPageMetadata(stream, image);

                // raise event of saving image
                ImageSavingEventArgs imageEventArgs = new ImageSavingEventArgs(image);
                OnImageSaving(imageEventArgs);
                // A cancelled ImageSaving event stops the loop but still runs the normal close and
                // save path below.
                if (imageEventArgs.Cancel)
                    break;

                bool pageIsEncoded = false;
                PdfPage destPage;
                try
                {
                    if (!documentIsUpdated)
                    {
                        // In-place case: position i is also the source page index.
                        PdfPage page = sourceDocument.Pages[i];
                        // get desired compression
                        PdfCompression compression;
                        PdfCompressionSettings compressionSettings;
                        GetImageCompressionAndCompressionSettings(image, out compression, out compressionSettings);
                        // A page is encoded again when the image was edited, or when an explicit
                        // compression differs from the one the page image already uses.
                        if (image.IsChanged || NeedEncodePage(page, compression, compressionSettings))
                        {
                            documentHasToBeSaved = true;
                            pageIsEncoded = true;
                            destPage = EncodeImage(sourceDocument, image, ProgressControllerStepsConverter.CreateProgressController(progressController, image));
                            if (destPage == null)
                            {
                                PdfDocumentController.CloseDocument(sourceDocument);
                                return;
                            }
                        }
                        else
                        {
                            destPage = sourceDocument.Pages[i];
                        }
                        sourceDocument.Pages[i] = destPage;
                    }
                    else
                    {
                        // Reordered case: the source page is looked up by the image's own source
                        // index, not by its position.
                        PdfPage page = sourceDocument.Pages[image.SourceInfo.PageIndex];
                        // get desired compression
                        PdfCompression compression;
                        PdfCompressionSettings compressionSettings;
                        GetImageCompressionAndCompressionSettings(image, out compression, out compressionSettings);
                        if (image.IsChanged || NeedEncodePage(page, compression, compressionSettings))
                        {
                            documentHasToBeSaved = true;
                            pageIsEncoded = true;
                            destPage = EncodeImage(sourceDocument, image, ProgressControllerStepsConverter.CreateProgressController(progressController, image));
                            if (destPage == null)
                            {
                                PdfDocumentController.CloseDocument(sourceDocument);
                                return;
                            }
                        }
                        else
                        {
                            destPage = page;
                        }
                        // copy PDF page with dest index to new document
                        newPages[i] = destPage;
                    }

                    // set metadata to document
                    EncodePageMetadata(image, pageMetadata, destPage);
                }
                finally
                {
                    OnImageSaved(new ImageEventArgs(image));
                    OnImageSavingFinished(new ImageEventArgs(image));
                }

                if (pageIsEncoded)
                {
                    // ImagesSize is in bytes and is converted to megabytes. For example, 3145728
                    // bytes add 3.0 to cacheSize. When the sum passes Settings.CacheSize, pending
                    // changes are flushed and the counter restarts, which bounds the memory held
                    // by encoded pages.
                    cacheSize += destPage.ImagesSize / (1024 * 1024.0f);
                    if (cacheSize > Settings.CacheSize)
                    {
                        // clear cache
                        cacheSize = 0;
                        // Intermediate flushes are skipped while signature processing is disabled,
                        // so the data stays in memory until the final save.
                        if (!sourceDocument.IsSignatureProcessingDisabled())
                            sourceDocument.SaveChanges();
                    }
                }
                // Runs a full collection on pages 0, 10, 20 and so on, to release memory from
                // large decoded images.
                if (i % 10 == 0)
                    GC.Collect();
            }

            // if documet was updated
            if (documentIsUpdated)
            {
                // clear source document and add the pages of new document
                sourceDocument.Pages.Clear();
                // Pages are cleared first and then re-added in the new order. Source pages that no
                // image refers to are dropped here.
                sourceDocument.Pages.AddRange(newPages);
            }

            // A conformance conversion already rewrites the document, so the update mode logic and
            // Save are skipped when it happens.
            bool needToSave = PrepareSource(sourceDocument);
            if (!needToSave)
            {
                // determine whether need to save document before encoding
                if (0 != (Settings.UpdateMode & PdfDocumentUpdateMode.UpdateSavedPages))
                    documentHasToBeSaved = true;
                else if (Settings.UpdateMode == PdfDocumentUpdateMode.DoNotUpdateSavedPages)
                    documentHasToBeSaved = false;
                else
                    documentHasToBeSaved = documentIsUpdated || documentHasToBeSaved;

                if (documentHasToBeSaved)
                {
                    if (Settings.UpdateMode == PdfDocumentUpdateMode.RemovePidsOfSavedPagesAndSaveNewPages)
                    {
                        if (RemoveUnusedResources(sourceDocument))
                            documentHasToBeSaved = true;
                    }
                    else if (Settings.UpdateMode == PdfDocumentUpdateMode.RemoveWholeSourceDocument)
                    {
                        // Unused pages are only expected when the page set changed, so the check
                        // is skipped otherwise.
                        if (documentIsUpdated && sourceDocument.RemoveUnusedPages() > 0)
                            documentHasToBeSaved = true;
                    }
                }
                // A document waiting for signing must be written to the explicit stream. Otherwise
                // it is saved to its own stream, which here is already the output.
                Save(sourceDocument.IsWaitingForSingning ? stream : null, sourceDocument, documentHasToBeSaved);
            }

            // close of source document
            PdfDocumentController.CloseDocument(sourceDocument);

            // raise event indicating that encoding of images is finished
            if (progressController != null)
                progressController.Finish(images);
        }

        #region

        private void EncodePageMetadata(
            VintasoftImage image, PageMetadata sourceMetadata, PdfPage pagePdfDocument)
        {
            // When the page's metadata is not the image's own tree, the stored IxbevelSoft
            // annotations are cleared before copying, so stale entries do not remain.
            if (image.Metadata.MetadataTree != sourceMetadata)
            {
                // delete all annotations, that was added to PDF page as IxbevelSoft binary annotations and IxbevelSoft XMP annotations
                pagePdfDocument.VintasoftBinaryAnnotations = null;
                pagePdfDocument.VintasoftXMPAnnotations = null;
            }

            // copy all metadata to PDF page
            MetadataTreeHelper.CopyTree(sourceMetadata, new PdfPageMetadata(pagePdfDocument));

            // if PDF annotations exist
            if (pagePdfDocument.Annotations != null)
            {
                // if added annotations are created automatically during previous saving
                IList<PdfAnnotation> annotations = pagePdfDocument.Annotations;
                // Removes annotations that earlier saves generated from IxbevelSoft annotations, so
                // they are not duplicated when regenerated below. The index steps back after each
                // removal so no item is skipped.
                for (int a = 0; a < annotations.Count; a++)
                {
                    if (annotations[a].IsIxbevelSoftAnnotationAppearance)
                    {
                        // delete the annotation
                        annotations.RemoveAt(a);
                        a--;
                    }
                }
            }

            // if user want to generate appearance of annotations automatically
            if (Settings.GenerateAnnotationAppearance)
            {
                MetadataTreeHelper metadataHelper = new MetadataTreeHelper(sourceMetadata);
                byte[] vintasoftAnnotations = metadataHelper.VintasoftBinaryAnnotations;
                // Binary annotations take precedence, and XMP annotations are used only when there
                // are no binary ones.
                if (vintasoftAnnotations == null)
                    vintasoftAnnotations = metadataHelper.VintasoftXmpAnnotations;

                if (vintasoftAnnotations != null)
                {
                    using (MemoryStream stream = new MemoryStream(vintasoftAnnotations))
                    {
                        // The image resolution is passed in so annotation coordinates in pixels
                        // can be mapped to page units.
                        PdfAnnotation[] annotations = AnnotationAppearanceHelper.LoadVintasoftAnnotations(stream, image.Resolution, pagePdfDocument);
                        if (annotations != null)
                        {
                            // if file has no PdfAnnotations, create PdfAnnotations
                            if (pagePdfDocument.Annotations == null)
                                pagePdfDocument.Annotations = new PdfAnnotationList(pagePdfDocument.Document);

                            // add to the page annotations that are created on runtime (without PDF annotations)
                            for (int i = 0; i < annotations.Length; i++)
                                pagePdfDocument.Annotations.Add(annotations[i]);
                        }
                    }
                }
            }
        }

        private PdfFormat MakePdfFormat()
        {
            if (documentFormat != null)
                return documentFormat;
            // JPEG 2000 images need at least PDF 1.5. An explicit DocumentFormat overrides this
            // choice.
            if (settings.Compression == PdfImageCompression.Jpeg2000)
                return PdfFormat.Pdf_15;
            return PdfFormat.Pdf_14;
        }

        /// <summary>
        /// Determines whether the images can be saved by copying existing pages.
        /// </summary>
        /// <param name="images">The collection of images.</param>
        /// <returns>
        /// <b>true</b> if all images are decoded from the same PDF document; otherwise, <b>false</b>.
        /// </returns>
        private bool SaveByCopyingOfPages(ImageCollection images)
        {
            // Expects at least one image. The caller checks for an empty collection first.
            if (images[0].SourceInfo.DecoderName != PdfDecoder.DecoderName)
                return false;

            PdfDocument document = PdfDocumentController.OpenDocument(images[0].SourceInfo.Stream);
            try
            {
                for (int i = 1; i < images.Count; i++)
                {
                    if (images[i].SourceInfo.DecoderName != PdfDecoder.DecoderName)
                        return false;
                    PdfDocument document2 = PdfDocumentController.OpenDocument(images[i].SourceInfo.Stream);
                    try
                    {
                        // All images must resolve to the same open document instance for their
                        // pages to be reused.
                        if (document2 != document)
                        {
                            return false;
                        }
                    }
                    finally
                    {
                        PdfDocumentController.CloseDocument(document2);
                    }
                }
            }
            finally
            {
                PdfDocumentController.CloseDocument(document);
            }

            return true;
        }

        /// <summary>
        /// Saves the document.
        /// </summary>
        void Save(Stream stream, PdfDocument document, bool fileMustBeSaved)
        {
            PdfFormat documentFormat = document.Format;
            // An explicit target format that differs from the current one forces a full rewrite.
            if (this.documentFormat != null)
            {
                documentFormat = this.documentFormat;
                if (documentFormat != document.Format)
                    fileMustBeSaved = true;
            }
            else if (fileMustBeSaved && !documentFormat.BinaryFormat)
            {
                // correct PDF format
                documentFormat = new PdfFormat(documentFormat.MinorVersionNumber, documentFormat.CompressedCrossReferenceTable,
                    true, documentFormat.GetPdfAConformance());
            }

            // get encryption system  
            EncryptionSystem encrSystem = document.EncryptionSystem;
            // Any encryption change forces a full rewrite, because incremental changes keep the
            // old encryption.
            if (ChangeEncryptionSystem)
            {
                encrSystem = encryptionSystem;
                fileMustBeSaved = true;
            }

            // if document must be saved to the specified stream
            if (stream != null)
            {
                // if stream must be saved from scratch
                if (fileMustBeSaved)
                    // save document
                    document.Pack(stream, documentFormat, encrSystem);
                else
                    document.SaveChanges(stream);
            }
            else
            {
                if (fileMustBeSaved)
                    document.Pack(documentFormat, encrSystem);
                else
                    document.SaveChanges();
            }
        }

        /// <summary>
        /// Converts the document to the required conformance if necessary.
        /// </summary>
        bool PrepareSource(PdfDocument document)
        {
            // Converts only when a conformance is required and the document does not already meet
            // it. A failed conversion throws. A true result means the document was changed.
            if (Settings.Conformance != PdfDocumentConformance.NoConformance &&
                !document.VerifyDocument(Settings.Conformance))
            {
                using (ProcessingState state = new ProcessingState())
                {
                    using (ConversionProfileResult result = document.ConvertDocument(Settings.Conformance, state))
                    {
                        if (!result.IsSuccessful)
                            throw result.CreateConversionException();
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the document.
        /// </summary>
        PdfDocument OpenDocument(Stream stream, out bool wasNewDocumentCreated)
        {
            PdfDocument document;
            // A new file always truncates the stream. A non-empty stream, or one locked by the
            // controller, is opened as an existing document.
            if (CreateNewFile)
            {
                // open new document
                stream.SetLength(0);
                document = new PdfDocument(stream, MakePdfFormat());

                // set document creation date
                settings.DocumentCreationDate = DateTime.Now;
                wasNewDocumentCreated = true;
            }
            else if (stream.Length == 0 && !PdfDocumentController.IsLockedDocument(stream))
            {
                document = new PdfDocument(stream, MakePdfFormat());
                // set document creation date
                settings.DocumentCreationDate = DateTime.Now;
                wasNewDocumentCreated = true;
            }
            else
            {
                // open document
                document = PdfDocumentController.OpenDocument(stream);
                wasNewDocumentCreated = false;
            }
            return document;
        }
        #endregion

        /// <summary>
        /// Saves the image.
        /// </summary>
        private bool SaveImage(Stream stream, PdfDocument document, VintasoftImage image, IProgressController progressController,
            ref bool isNotEmpty, ref float cacheSize, bool updateDocument)
        {
            ImageSavingEventArgs e = new ImageSavingEventArgs(image);
            OnImageSaving(e);
            // imageIsSaved set to true suppresses OnImageSaved on early exits.
            // OnImageSavingFinished is always raised.
            bool imageIsSaved = false;
            try
            {
                // A cancel from the ImageSaving event is honored only when updateDocument is true.
                if (updateDocument && e.Cancel)
                {
                    imageIsSaved = true;
                    return false;
                }

                PageMetadata pageMetadata = GetPageMetadata(stream, image);

                // encode image and add encoded image as PDF page to PDF document
                PdfPage pdfPage = EncodeAndAddImage(document, image, progressController, pageMetadata);
                // null means encoding of the page was cancelled.
                if (pdfPage == null)
                {
                    imageIsSaved = true;
                    return false;
                }

                // get size of image
                cacheSize += pdfPage.ImagesSize / (1024 * 1024.0f);

                // saving is started
                if (!document.IsSignatureProcessingDisabled() && cacheSize > Settings.CacheSize)
                {
                    // clear cache
                    cacheSize = 0;
                    // save resources of document
                    document.SaveChanges();
                    // resource of PDF document are not empty
                    isNotEmpty = true;
                }


                if (progressController != null && progressController.IsCanceled)
                {
                    imageIsSaved = true;
                    return false;
                }
            }
            finally
            {
                if (!imageIsSaved)
                    OnImageSaved(new ImageEventArgs(image));
                OnImageSavingFinished(new ImageEventArgs(image));
            }
            return true;
        }

        /// <summary>
        /// Saves and closes the document.
        /// </summary>
        private void SaveAndClose(PdfDocument document,
            bool sourceStreamIsEmpty, bool sourceStreamNotEmpty, bool  encodingIsStoped)
        {
            lock (document)
            {
                // When encoding stopped, nothing is saved, and the document is only closed.
                if (!encodingIsStoped)
                {
                    SetDocumentInformation(document);
                    // remove resources
                    if (Settings.UpdateMode == PdfDocumentUpdateMode.RemovePidsOfSavedPagesAndSaveNewPages)
                    {
                        if (RemoveUnusedResources(document))
                        {
                            if (!document.IsSignatureProcessingDisabled())
                                document.SaveChanges();
                        }
                    }
                    else if (Settings.UpdateMode == PdfDocumentUpdateMode.RemoveWholeSourceDocument)
                    {
                        if (document.RemoveUnusedPages() > 0)
                        {
                            if (!document.IsSignatureProcessingDisabled())
                                document.SaveChanges();
                        }
                    }

                    // A conformance conversion replaces the normal save path.
                    bool needToSave = PrepareSource(document);
                    if (!needToSave)
                    {
                        bool fileMustBeSaved;
                        if (this.documentFormat != null && this.documentFormat != document.Format)
                            fileMustBeSaved = true;
                        else
                        {
                            if (0 != (Settings.UpdateMode & PdfDocumentUpdateMode.UpdateSavedPages))
                                fileMustBeSaved = true;
                            else
                                fileMustBeSaved = false;

                            // With JBIG2, a document flushed partway through is rewritten in full.
                            if (sourceStreamNotEmpty && settings.Compression == PdfImageCompression.Jbig2)
                                fileMustBeSaved = true;
                        }
                        Save(null, document, fileMustBeSaved);
                    }
                }
            }

            // close source document
            if (sourceStreamIsEmpty)
                document.Dispose();
            else
                PdfDocumentController.CloseDocument(document);
        }

        static bool RemoveUnusedResources(PdfDocument document)
        {
            // Returns true if any unused page or name was removed.
            int removeResourceCount = document.RemoveUnusedPages();
            removeResourceCount += document.RemoveUnusedNames();
            return removeResourceCount > 0;
        }

        #endregion
        #endregion
    }
}
