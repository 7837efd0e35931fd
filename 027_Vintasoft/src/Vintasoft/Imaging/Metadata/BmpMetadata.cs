using System;
using System.ComponentModel;

using Vintasoft.Imaging.Codecs.ImageFiles.Bmp;
using ColorConversion;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a metadata of the BMP page.
    /// </summary>
    public class BmpMetadata : PageMetadata
    {
        #region Fields

        /// <summary>
        /// The a page.
        /// </summary>
        readonly BmpPage _page;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpMetadata"/> class.
        /// </summary>
        /// <param name="page">The BMP page.</param>        
        /// <exception cref="ArgumentNullException">Page is a null reference.</exception>
        public BmpMetadata(BmpPage page)
            : base(StringTable.BmpNodeName())
        {
            // Rejects null here so that every property below can read _page without checking it.
            if (page == null)
                throw new ArgumentNullException();

            _page = page;
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Gets the width of image, in pixels.
        /// </summary>
        /// <value>The width of image, in pixels.</value>
        [Category("BMP")]
        public override int ImageWidth
        {
            get
            {
                return _page.Width;
            }
        }

        /// <summary>
        /// Gets the height of image, in pixels.
        /// </summary>
        /// <value>The height of image, in pixels.</value>
        [Category("BMP")]
        public override int ImageHeight
        {
            get
            {
                return _page.Height;
            }
        }

        /// <summary>
        /// Gets the number of bits per pixel.
        /// </summary>
        /// <value>The number of bits per pixel.</value>
        [Category("BMP")]
        public override int BitsPerPixel
        {
            get
            {
                return _page.BitsPerPixel;
            }
        }

        /// <summary>
        /// Gets the number of bits per pixel of the source's image.
        /// </summary>
        /// <value>The number of bits per pixel  of the source's image.</value>
        [Category("BMP")]
        public override int SourceBitsPerPixel
        {
            get
            {
                return _page.SourceBitsPerPixel;
            }
        }

        /// <summary>
        /// Gets or sets the resolution of the BMP page, in dots-per-inch.
        /// </summary>
        /// <value>The resolution of the BMP page, in dots-per-inch.</value>
        [Category("BMP")]
        public override Resolution Resolution
        {
            get
            {
                return _page.Resolution;
            }
            set
            {
                // OnChanged is raised only when the resolution actually differs from the current
                // value.
                if (Resolution != value)
                {
                    _page.Resolution = value;
                    
                    OnChanged(new MetadataNodeChangedEventArgs(this, true));
                }
            }
        }

        /// <summary>
        /// Gets a value which indicates whether the information about image resolution is stored in a BMP page.
        /// </summary>
        /// <value><b>true</b> if the information about image resolution is stored in a BMP page; otherwise, false.</value>
        [Category("BMP")]
        [Description("Indicates whether the information about image resolution is stored in a BMP page.")]
        public override bool HasResolution
        {
            get
            {
                return _page.HasResolution;
            }
        } 

        /// <summary>
        /// Gets the compression of BMP page.
        /// </summary>
        /// <value>The type of the compression of BMP page.</value>
        [Category("BMP")]
        [Description("Compression of BMP page.")]
        public BmpCompression Compression
        {
            get
            {
                return _page.Compression;
            }
        }

        #endregion
    }
}
