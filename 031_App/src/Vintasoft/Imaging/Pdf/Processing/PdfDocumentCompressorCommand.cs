using System;
using System.Collections.Generic;

using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Compresses a PDF document: removes the parts the settings name, recompresses the image
    /// resources and the other streams, and packs the document.
    /// </summary>
    /// <remarks>
    /// The options of colour depth detection, invalid bookmarks and links, unused pages and names,
    /// duplicate resources, content stream cleanup and the Flate level are kept as settings only;
    /// packing drops the objects nothing refers to.
    /// </remarks>
    public class PdfDocumentCompressorCommand : ProcessingCommand<PdfDocument>
    {

        #region Properties

        /// <summary>
        /// Returns the command name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Compressing of PDF document";
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the embedded fonts are reduced to the glyphs the document uses.
        /// </summary>
        public bool SubsetFonts { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the thumbnails of the pages are removed.
        /// </summary>
        public bool RemoveEmbeddedThumbnails { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the embedded files are removed.
        /// </summary>
        public bool RemoveEmbeddedFiles { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the metadata of the document is removed.
        /// </summary>
        public bool RemoveMetadata { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the document information dictionary is removed.
        /// </summary>
        public bool RemoveDocumentInformation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the bookmarks are removed.
        /// </summary>
        public bool RemoveBookmarks { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the invalid bookmarks are removed.
        /// </summary>
        public bool RemoveInvalidBookmarks { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the annotations of the pages are removed.
        /// </summary>
        public bool RemoveAnnotations { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the invalid links are removed.
        /// </summary>
        public bool RemoveInvalidLinks { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the pages outside the page tree are removed.
        /// </summary>
        public bool RemoveUnusedPages { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the unused names are removed.
        /// </summary>
        public bool RemoveUnusedNames { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the named resources that no content uses are removed.
        /// </summary>
        public bool RemoveUnusedNamedResources { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether duplicate resources are removed.
        /// </summary>
        public bool RemoveDuplicateResources { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the content streams are cleaned up.
        /// </summary>
        public bool CleanupContentStreams { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the interactive form is removed.
        /// </summary>
        public bool RemoveInteractiveForm { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the structure tree is removed.
        /// </summary>
        public bool RemoveStructureTree { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether black-white images are detected among the image resources.
        /// </summary>
        public bool DetectBlackWhiteImageResources { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether grayscale images are detected among the image resources.
        /// </summary>
        public bool DetectGrayscaleImageResources { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether bitonal images are detected among the image resources.
        /// </summary>
        public bool DetectBitonalImageResources { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 8-bit indexed images are detected among the image resources.
        /// </summary>
        public bool DetectIndexed8ImageResources { get; set; }

        /// <summary>
        /// Gets or sets the maximum inaccuracy of the color depth detection.
        /// </summary>
        public float ColorDepthDetectionMaxInaccuracy { get; set; }

        /// <summary>
        /// Gets or sets the compression of color images (<see cref="PdfCompression.Undefined"/>: unchanged).
        /// </summary>
        public PdfCompression ColorImagesCompression { get; set; }

        /// <summary>
        /// Gets or sets the compression settings of color images.
        /// </summary>
        public PdfCompressionSettings ColorImagesCompressionSettings { get; set; } = new PdfCompressionSettings();

        /// <summary>
        /// Gets or sets the resolution color images are resampled to (empty: not resampled).
        /// </summary>
        public Resolution ColorImagesCompressionResolution { get; set; }

        /// <summary>
        /// Gets or sets the resolution above which color images are resampled.
        /// </summary>
        public Resolution ColorImagesCompressionMinResolution { get; set; }

        /// <summary>
        /// Gets or sets the compression of grayscale images (<see cref="PdfCompression.Undefined"/>: unchanged).
        /// </summary>
        public PdfCompression GrayscaleImagesCompression { get; set; }

        /// <summary>
        /// Gets or sets the compression settings of grayscale images.
        /// </summary>
        public PdfCompressionSettings GrayscaleImagesCompressionSettings { get; set; } = new PdfCompressionSettings();

        /// <summary>
        /// Gets or sets the resolution grayscale images are resampled to (empty: not resampled).
        /// </summary>
        public Resolution GrayscaleImagesCompressionResolution { get; set; }

        /// <summary>
        /// Gets or sets the resolution above which grayscale images are resampled.
        /// </summary>
        public Resolution GrayscaleImagesCompressionMinResolution { get; set; }

        /// <summary>
        /// Gets or sets the compression of bitonal images (<see cref="PdfCompression.Undefined"/>: unchanged).
        /// </summary>
        public PdfCompression BitonalImagesCompression { get; set; }

        /// <summary>
        /// Gets or sets the compression settings of bitonal images.
        /// </summary>
        public PdfCompressionSettings BitonalImagesCompressionSettings { get; set; } = new PdfCompressionSettings();

        /// <summary>
        /// Gets or sets the resolution bitonal images are resampled to (empty: not resampled).
        /// </summary>
        public Resolution BitonalImagesCompressionResolution { get; set; }

        /// <summary>
        /// Gets or sets the resolution above which bitonal images are resampled.
        /// </summary>
        public Resolution BitonalImagesCompressionMinResolution { get; set; }

        /// <summary>
        /// Gets or sets the Flate compression level.
        /// </summary>
        public int FlateCompressionLevel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Flate-compressed streams are compressed again.
        /// </summary>
        public bool RecompressFlateCompression { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether LZW-compressed streams are Flate-compressed instead.
        /// </summary>
        public bool UseFlateInsteadLzwCompression { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether uncompressed streams are Flate-compressed.
        /// </summary>
        public bool UseFlateInsteadNoneCompression { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the document is packed after the compression.
        /// </summary>
        public bool PackDocument { get; set; }

        /// <summary>
        /// Gets or sets the format of the packed document (null: the format of the document).
        /// </summary>
        public PdfFormat DocumentPackFormat { get; set; }

        /// <summary>
        /// Gets or sets the filename the document is packed to (empty: the source of the document).
        /// </summary>
        public string DocumentPackOutputFilename { get; set; }

        #endregion



        #region Methods

        /// <summary>
        /// Executes the command for specified PDF document.
        /// </summary>
        /// <param name="target">The target PDF document.</param>
        /// <param name="processingState">
        /// Provides processing status and progress of command execution.
        /// </param>
        /// <returns>
        /// The processing result contains the processed PDF document.
        /// </returns>
        public override ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            bool changed = RemoveParts(target);
            if (SubsetFonts)
                changed |= target.FontManager.PackAllFonts();
            changed |= CompressImages(target);
            changed |= CompressStreams(target);
            // an output filename gives a new file, which is a packed copy in any case
            if (PackDocument || !string.IsNullOrEmpty(DocumentPackOutputFilename))
            {
                PdfDocumentPackCommand packCommand = new PdfDocumentPackCommand(DocumentPackFormat);
                packCommand.OutputFilename = DocumentPackOutputFilename;
                packCommand.Execute(target, processingState);
                changed = true;
            }
            return changed ? new ProcessingTargetChangedResult(this, target) : null;
        }

        /// <summary>
        /// Removes the document parts the settings name.
        /// </summary>
        bool RemoveParts(PdfDocument document)
        {
            bool changed = false;
            PdfDictionary catalog = document.Catalog.GetDictionary();
            if (RemoveMetadata)
                changed |= catalog.Remove("Metadata");
            if (RemoveBookmarks)
                changed |= catalog.Remove("Outlines");
            if (RemoveInteractiveForm)
                changed |= catalog.Remove("AcroForm");
            if (RemoveStructureTree)
                changed |= catalog.Remove("StructTreeRoot");
            if (RemoveEmbeddedFiles && catalog.GetDictionary("Names") != null)
                changed |= catalog.GetDictionary("Names").Remove("EmbeddedFiles");
            if (RemoveDocumentInformation)
                changed |= document.Trailer.Remove("Info");
            for (int i = 0; i < document.Pages.Count; i++)
            {
                PdfPage page = document.Pages[i];
                if (RemoveAnnotations)
                    changed |= page.GetDictionary().Remove("Annots");
                if (RemoveEmbeddedThumbnails)
                    changed |= page.GetDictionary().Remove("Thumb");
                if (RemoveUnusedNamedResources)
                    changed |= page.RemoveUnusedNamedResources(true);
            }
            return changed;
        }

        /// <summary>
        /// Recompresses the image resources with the compression of their kind (color, grayscale or
        /// bitonal); the image of an image-only page, whose resolution is known, is resampled when its
        /// resolution is above the minimum resolution of its kind.
        /// </summary>
        bool CompressImages(PdfDocument document)
        {
            Dictionary<PdfStream, Resolution> resolutions = new Dictionary<PdfStream, Resolution>();
            for (int i = 0; i < document.Pages.Count; i++)
            {
                PdfPage page = document.Pages[i];
                PdfImageResource background = page.BackgroundImage;
                if (background == null)
                    continue;
                // the resolution of the page is turned back to the axes of the image
                Resolution resolution = page.DefaultResolution;
                if ((page.Rotate / 90) % 2 == 1)
                    resolution = new Resolution(resolution.Vertical, resolution.Horizontal);
                resolutions[background.StreamObject] = resolution;
            }

            bool changed = false;
            foreach (PdfImageResource image in document.GetImages())
            {
                PdfStream stream = image.StreamObject;
                if (stream.Get("ImageMask") is PdfBoolean && ((PdfBoolean)stream.Get("ImageMask")).Value)
                    continue;
                using (VintasoftImage source = image.GetImage())
                {
                    PdfCompression compression;
                    PdfCompressionSettings settings;
                    Resolution toResolution, minResolution;
                    if (source.PixelFormat == PixelFormat.BlackWhite)
                    {
                        compression = BitonalImagesCompression;
                        settings = BitonalImagesCompressionSettings;
                        toResolution = BitonalImagesCompressionResolution;
                        minResolution = BitonalImagesCompressionMinResolution;
                    }
                    else if (source.PixelFormat == PixelFormat.Gray8 || source.PixelFormat == PixelFormat.Gray16)
                    {
                        compression = GrayscaleImagesCompression;
                        settings = GrayscaleImagesCompressionSettings;
                        toResolution = GrayscaleImagesCompressionResolution;
                        minResolution = GrayscaleImagesCompressionMinResolution;
                    }
                    else
                    {
                        compression = ColorImagesCompression;
                        settings = ColorImagesCompressionSettings;
                        toResolution = ColorImagesCompressionResolution;
                        minResolution = ColorImagesCompressionMinResolution;
                    }
                    if (compression == PdfCompression.Undefined)
                        continue;

                    VintasoftImage result = source;
                    Resolution resolution;
                    if (!toResolution.IsEmpty() && resolutions.TryGetValue(stream, out resolution) &&
                        resolution.Horizontal > minResolution.Horizontal && resolution.Horizontal > toResolution.Horizontal)
                    {
                        int width = Math.Max(1, (int)Math.Round(source.Width * toResolution.Horizontal / resolution.Horizontal));
                        int height = Math.Max(1, (int)Math.Round(source.Height * toResolution.Vertical / resolution.Vertical));
                        result = new ResizeCommand(width, height).Execute(source);
                    }
                    PdfStream compressed = new PdfImageResource(document, result, compression, settings, null).StreamObject;
                    bool resized = result != source;
                    if (resized)
                        result.Dispose();
                    // the image keeps its object; only a smaller (or resampled) image replaces the data
                    if (!resized && compressed.EncodedData.Length >= stream.EncodedData.Length)
                        continue;
                    foreach (string key in new string[] { "Filter", "DecodeParms", "ColorSpace", "BitsPerComponent", "Decode" })
                        stream.Remove(key);
                    compressed.CopyTo(stream, true, new string[] { "Length" });
                    stream.EncodedData = compressed.EncodedData;
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// Flate-compresses the uncompressed and LZW-compressed streams and compresses the
        /// Flate-compressed streams again, as the settings ask; a stream keeps the smaller data.
        /// </summary>
        bool CompressStreams(PdfDocument document)
        {
            if (!UseFlateInsteadNoneCompression && !UseFlateInsteadLzwCompression && !RecompressFlateCompression)
                return false;
            bool changed = false;
            foreach (PdfIndirectObject indirectObject in document.CollectReachableObjects())
            {
                PdfStream stream = indirectObject.Value as PdfStream;
                // metadata streams stay readable as plain text
                if (stream == null || stream.GetName("Type") == "Metadata")
                    continue;
                string[] filters = PdfStreamFilters.GetFilterNames(stream);
                bool recompress;
                if (filters.Length == 0)
                    recompress = UseFlateInsteadNoneCompression;
                else if (filters.Length == 1 && (filters[0] == "LZWDecode" || filters[0] == "LZW"))
                    recompress = UseFlateInsteadLzwCompression;
                else if (filters.Length == 1 && (filters[0] == "FlateDecode" || filters[0] == "Fl"))
                    recompress = RecompressFlateCompression;
                else
                    recompress = false;
                if (!recompress)
                    continue;
                byte[] encoded = PdfStreamFilters.FlateEncode(stream.GetDecodedData());
                if (encoded.Length >= stream.EncodedData.Length)
                    continue;
                stream.SetEncodedData(encoded, "FlateDecode");
                changed = true;
            }
            return changed;
        }

        #endregion

    }
}
