using System;
using System.ComponentModel;

using Vintasoft.Imaging.Codecs.ImageFiles.Bmp;
using Vintasoft.Imaging.Codecs.ImageFiles.Ico;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the information about icon image.
    /// </summary>
    public class IconPageMetadata : PageMetadata
    {

        #region Fields

        IconPage page;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IconPageMetadata"/> class.
        /// </summary>
        /// <param name="page">The page.</param>
        public IconPageMetadata(IconPage page)
            : base(CultureHelper.StringTable.lnr())
        {
            // All properties read from page, so a null page is refused here and not on a later
            // read.
            if (page == null)
                throw new ArgumentNullException();
            this.page = page;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the width (in pixels), of image page.
        /// </summary>
        [Category("Icon page")]
        public override int ImageWidth
        {
            get
            {
                // Every value is read from the page on each access, so it follows later changes to
                // that page.
                return this.page.Width;
            }
        }

        /// <summary>
        /// Gets the height (in pixels), of image page.
        /// </summary>
        [Category("Icon page")]
        public override int ImageHeight
        {
            get
            {
                return this.page.Height;
            }
        }

        /// <summary>
        /// Gets the number of bits per pixel.
        /// </summary>
        [Category("Icon page")]
        public override int BitsPerPixel
        {
            get
            {
                return this.page.BitsPerPixel;
            }
        }

        /// <summary>
        /// Gets the number of bits per pixel in source.
        /// </summary>
        /// <value>Number of bits per pixel in source.</value>
        [Category("Icon page")]
        public override int SourceBitsPerPixel
        {
            // This is the bit depth the page was stored with, which may differ from BitsPerPixel.
            get { return page.SourceBitsPerPixel; }
        }

        /// <summary>
        /// Gets or sets the resolution of the image page.
        /// </summary>
        [Category("Icon page")]
        public override Resolution Resolution
        {
            get
            {
                return this.page.Resolution;
            }
            // The setter does nothing, so the resolution always comes from the page and
            // assignments are ignored.
            set
            {
            }
        }

        /// <summary>
        /// Gets a value indicating whether the pages contains the information about resolution.
        /// </summary>
        [Category("Icon page")]
        [Description("Indicates whether the information about image resolution is stored in an Icon page.")]
        public override bool HasResolution
        {
            get
            {
                // When false, Resolution is still read from the page, but the file stored no
                // resolution for it.
                return page.HasResolution;
            }
        }

        /// <summary>
        /// Gets the compression of Icon page.
        /// </summary>
        [Description("Compression of Icon page.")]
        [Category("Icon page")]
        public IconCompression Compression
        {
            get
            {
                return this.page.Compression;
            }
        }

        /// <summary>
        /// Gets a value indicating whether mask image exists on the page.
        /// </summary>
        [Description("Indicates whether Icon page contains a mask image.")]
        [Category("Icon page")]
        public bool HasMaskImage
        {
            get
            {
                return page.HasMaskImage;
            }
        }

        /// <summary>
        /// Gets the X coordinate of hotspot if the icon is a cursor.
        /// </summary>
        [Description("X coordinate of hotspot if the icon is a cursor.")]
        [Category("Icon page")]
        public Int32 HotspotX
        {
            get
            {
                // Only meaningful when the file is a cursor; for an icon page this is just the
                // value the page holds.
                return this.page.HotspotX;
            }
        }

        /// <summary>
        /// Gets the Y coordinate of hotspot if the icon is a cursor.
        /// </summary>
        [Description("Y coordinate of hotspot if the icon is a cursor.")]
        [Category("Icon page")]
        public Int32 HotspotY
        {
            get
            {
                return this.page.HotspotY;
            }
        }

        #endregion

    }
}
