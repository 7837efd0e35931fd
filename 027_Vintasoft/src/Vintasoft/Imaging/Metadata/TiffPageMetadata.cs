using System;
using System.Drawing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using System.ComponentModel;

using ColorConversion;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// TIFF page metadata.
    /// </summary>
    public class TiffPageMetadata : TiffPageVirtualMetadata
    {
        #region Fields

        TiffPage _page;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffPageMetadata"/> class.
        /// </summary>
        /// <param name="page">The TIFF page.</param>
        /// <exception cref="ArgumentNullException"><b>page</b> is null.</exception>
        public TiffPageMetadata(TiffPage page) :
            base(StringTable.GetTiffPageMetadataName())
        {
            // The page is required because every property below reads straight from it, so a null
            // page is rejected here rather than on first read.
            if (page == null)
                throw new ArgumentNullException();

            _page = page;

            // The IFD node is added as a child so the tag directory appears under the page in the
            // metadata tree.
            AddChild(new TiffPageIfdMetadata(page.IFD));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the width of image (in pixels).
        /// </summary>
        [CategoryAttribute("TIFF page")]
        public override int ImageWidth
        {
            get
            {
                return _page.Width;
            }
        }

        /// <summary>
        /// Gets the height of image (in pixels).
        /// </summary>
        [CategoryAttribute("TIFF page")]
        public override int ImageHeight
        {
            get
            {
                return _page.Height;
            }
        }

        /// <summary>
        /// Gets the bits per pixel of image.
        /// </summary>
        [CategoryAttribute("TIFF page")]
        public override int BitsPerPixel
        {
            get
            {
                return _page.BitsPerPixel;
            }
        }

        /// <summary>
        /// Gets the bits per pixel of source image.
        /// </summary>
        [CategoryAttribute("TIFF page")]
        public override int SourceBitsPerPixel
        {
            get
            {
                return _page.SourceBitsPerPixel;
            }
        }

        /// <summary>
        /// Gets or sets the resolution of this TIFF page.
        /// </summary>
        [CategoryAttribute("TIFF page")]
        [DescriptionAttribute("Resolution of TIFF page, in pixels per inch.")]
        public override Resolution Resolution
        {
            get
            {
                return _page.Resolution;
            }
            set
            {
                Resolution oldResolution = _page.Resolution;
                // The Changed event is raised only when the value really differs, so setting the
                // same resolution again does not mark the metadata as modified.
                if (oldResolution != value)
                {
                    _page.Resolution = value;
                    OnChanged(new MetadataNodeChangedEventArgs(this, true));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the information about image resolution is stored in TIFF page.
        /// </summary>
        [CategoryAttribute("TIFF page")]
        [DescriptionAttribute("Indicates whether the information about image resolution is stored in a TIFF page.")]
        public override bool HasResolution
        {
            get
            {
                return _page.HasResolution;
            }
        }

        /// <summary>
        /// Gets a compression algorithm used for this TIFF page.
        /// </summary>
        [CategoryAttribute("TIFF page")]
        [DescriptionAttribute("Compression algorithm used for this TIFF page.")]
        public TiffCompression Compression
        {
            get { return _page.Compression; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the tile grid first, then the strip grid, then the plain rectangle grid, taking
        /// the first one that is not null.
        /// </summary>
        internal Rectangle[] GetPageGrid()
        {
            Rectangle[] grid = _page.GetTileGrid();
            if (grid != null)
                return grid;

            grid = _page.GetStripGrid();
            if (grid != null)
                return grid;

            return _page.GetRectangleGrid();
        }

        #endregion
    }
}
