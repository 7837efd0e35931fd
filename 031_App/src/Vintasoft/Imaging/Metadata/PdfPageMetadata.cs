using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Metadata of a PDF page: the size and resolution the page is rendered at by default.
    /// </summary>
    public class PdfPageMetadata : PdfPageVirtualMetadata
    {

        #region Fields

        PdfPage _page;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageMetadata"/> class.
        /// </summary>
        /// <param name="page">The PDF page.</param>
        public PdfPageMetadata(PdfPage page)
            : base(VintasoftImagingPdfNetLocalization.Current.PdfPageVirtualMetadataString)
        {
            _page = page;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the width of the rendered page, in pixels, at the default resolution.
        /// </summary>
        public override int ImageWidth
        {
            get
            {
                return (int)System.Math.Round(_page.GetPageSizeInPixels(_page.DefaultResolution).Width);
            }
        }

        /// <summary>
        /// Gets the height of the rendered page, in pixels, at the default resolution.
        /// </summary>
        public override int ImageHeight
        {
            get
            {
                return (int)System.Math.Round(_page.GetPageSizeInPixels(_page.DefaultResolution).Height);
            }
        }

        /// <summary>
        /// Gets the default resolution of the page.
        /// </summary>
        public override Resolution Resolution
        {
            get
            {
                return _page.DefaultResolution;
            }
            set
            {
            }
        }

        #endregion

    }
}
