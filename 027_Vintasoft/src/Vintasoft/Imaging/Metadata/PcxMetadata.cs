namespace Vintasoft.Imaging.Metadata
{
    using System;
    using System.ComponentModel;

    using ColorConversion;

    /// <summary>
    /// Metadata (additional properties) of the PCX image file.
    /// </summary>
    public class PcxMetadata : PageMetadata
    {
        #region Fields

        /// <summary>
        /// The PCX page that supplies every value exposed here; never null once the constructor has
        /// run.
        /// </summary>
        Codecs.ImageFiles.Pcx.PcxPage _page;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PcxMetadata"/> class.
        /// </summary>
        /// <param name="page">The PCX page.</param>
        public PcxMetadata(Codecs.ImageFiles.Pcx.PcxPage page)
            :base(StringTable.GetPcxMetadataName())
        {
            // A null page is rejected here so the property getters below can dereference it
            // without checks.
            if (page == null)
                throw new ArgumentNullException();

            // The page is held by reference, so a resolution set through this metadata changes
            // that same page object.
            _page = page;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the width of the image, in pixels.
        /// </summary>
        /// <value>An integer that represents the width of the image.</value>
        [CategoryAttribute("PCX")]
        public override int ImageWidth
        {
            get
            {
                return _page.Width;
            }
        }

        /// <summary>
        /// Gets the height of the image, in pixels.
        /// </summary>
        /// <value>An integer that represents the height of the image.</value>
        [CategoryAttribute("PCX")]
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
        /// <value>An integer that represents the number of bits per pixel.</value>
        [CategoryAttribute("PCX")]
        public override int BitsPerPixel
        {
            get
            {
                return _page.BitsPerPixel;
            }
        }

        /// <summary>
        /// Gets the number of bits per pixel in source image.
        /// </summary>
        /// <value>An integer that represents the number of bits per pixel in source image.</value>
        [CategoryAttribute("PCX")]
        public override int SourceBitsPerPixel
        {
            get
            {
                // May differ from BitsPerPixel, which describes the pixels as exposed rather than
                // as stored in the source file.
                return _page.SourceBitsPerPixel;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal and vertical resolution of the image.
        /// </summary>
        /// <value>
        /// An object that represents the horizontal and vertical resolution of the image.
        /// </value>
        [CategoryAttribute("PCX")]
        public override Resolution Resolution
        {
            get
            {
                return _page.Resolution;
            }
            set
            {
                // Writes straight through to the page; no change event is raised from this class.
                _page.Resolution = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the information about image resolution is stored in a PCX page.
        /// </summary>
        /// <value>
        /// <b>true</b> if the information about image resolution is stored in a PCX page; otherwise, <b>false</b>.
        /// </value>
        [CategoryAttribute("PCX")]
        [DescriptionAttribute("Indicates whether the information about image resolution is stored in a PCX page.")]
        public override bool HasResolution
        {
            get
            {
                // When this is false, the resolution returned above is whatever the page reports
                // and was not read from the file.
                return _page.HasResolution;
            }
        }

        /// <summary>
        /// Gets a pixel format of the PCX page.
        /// </summary>
        /// <value>A pixel format of the PCX page.</value>
        [CategoryAttribute("PCX")]
        [DescriptionAttribute("Pixel format of PCX page.")]
        public PixelFormat PixelFormat
        {
            get
            {
                return _page.PixelFormat;
            }
        }

        #endregion
    }
}
