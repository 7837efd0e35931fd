using Vintasoft.Imaging.ImageProcessing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Settings of the MRC (mixed raster content) compression of PDF page images: the page image is
    /// split into a background layer, a mask, a front layer and an images layer, each with its own compression.
    /// </summary>
    public class PdfMrcCompressionSettings
    {

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the MRC compression is enabled.
        /// </summary>
        public bool EnableMrcCompression { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the background layer is created.
        /// </summary>
        public bool CreateBackgroundLayer { get; set; }

        /// <summary>
        /// Gets or sets the compression of the background layer.
        /// </summary>
        public PdfCompression BackgroundLayerCompression { get; set; }

        /// <summary>
        /// Gets or sets the compression settings of the background layer.
        /// </summary>
        public PdfCompressionSettings BackgroundLayerCompressionSettings { get; set; } = new PdfCompressionSettings();

        /// <summary>
        /// Gets or sets the command that finds the image regions of a page image (null: no images layer is searched).
        /// </summary>
        public ProcessingCommandBase ImageSegmentation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the found image regions are stored as a separate images layer.
        /// </summary>
        public bool CreateImagesLayer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the mask is made at high quality.
        /// </summary>
        public bool HiQualityMask { get; set; }

        /// <summary>
        /// Gets or sets the compression of the mask.
        /// </summary>
        public PdfCompression MaskCompression { get; set; }

        /// <summary>
        /// Gets or sets the compression settings of the mask.
        /// </summary>
        public PdfCompressionSettings MaskCompressionSettings { get; set; } = new PdfCompressionSettings();

        /// <summary>
        /// Gets or sets a value indicating whether the front layer is created.
        /// </summary>
        public bool CreateFrontLayer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the front layer is made at high quality.
        /// </summary>
        public bool HiQualityFrontLayer { get; set; }

        /// <summary>
        /// Gets or sets the compression of the front layer.
        /// </summary>
        public PdfCompression FrontLayerCompression { get; set; }

        /// <summary>
        /// Gets or sets the compression settings of the front layer.
        /// </summary>
        public PdfCompressionSettings FrontLayerCompressionSettings { get; set; } = new PdfCompressionSettings();

        #endregion

    }
}
