using System;
using System.ComponentModel;

using ColorConversion;
using Vintasoft.Imaging.Codecs.ImageFiles.Png;

namespace Vintasoft.Imaging.Metadata
{
	/// <summary>
	/// Represents the metadata of the PNG page.
	/// </summary>
    public class PngPageMetadata : PngPageVirtualMetadata
    {
        #region Fields

        /// <summary>
        /// Represents the PNG page.
        /// </summary>
        PngPage _page;

        #endregion



        #region Constructor

        /// <summary>
		/// Initializes a new instance of the <see cref="PngPageMetadata"/> class.
		/// </summary>
		/// <param name="page">A <see cref="PngPage"/> object for which metadata must be read.</param>
		public PngPageMetadata(PngPage page)
            : base(StringTable.GetPngNodeName())
		{
            // Every property reads from the page, so a null page must be rejected here and not on
            // first property access.
            if (page == null)
                throw new ArgumentNullException();
            _page = page;
			// The annotations child node is added only when the page already carries annotation
			// data. Otherwise CreateVintasoftBinaryAnnotations adds it on demand.
			if (page.BinaryAnnotations != null)
				AddChild(new PngVintasoftBinaryAnnotationsMetadata(page));
			// The textual child node is added only when the page has at least one text entry, so
			// an empty page exposes no text node until CreateTextualInformation is called.
			if (page.GetTextualInformation().Count > 0)
				AddChild(new PngTextualInformationMetadata(page));
        }

        #endregion



        #region Properties

        #region Public

        /// <summary>
        /// Gets the width of image in units of picture elements, pixels, dots, or samples.
        /// </summary>
        /// <value>The width of image in units of picture elements, pixels, dots, or samples.</value>
        [Category("PNG")]
        public override int ImageWidth
        {
            get
            {
                // Width and height are read live from the page on each access, so they always
                // reflect the page's current state.
                return _page.Width;
            }
        }

        /// <summary>
        /// Gets the height of image in units of picture elements, pixels, dots, or samples.
        /// </summary>
        /// <value>The height of image in units of picture elements, pixels, dots, or samples.</value>
        [Category("PNG")]
        public override int ImageHeight
        {
            get
            {
                return _page.Height;
            }
        }

        /// <summary>
        /// Gets a number of bits per pixel.
        /// </summary>
        [Category("PNG")]
        public override int BitsPerPixel
        {
            get
            {
                return _page.BitsPerPixel;
            }
        }

        /// <summary>
        /// Gets the original number of bits per pixel (color depth).
        /// </summary>
        [Category("PNG")]
        public override int SourceBitsPerPixel
        {
            get
            {
                return _page.SourceBitsPerPixel;
            }
        }

        /// <summary>
        /// Gets or sets the resolution of image.
        /// </summary>
        [Category("PNG")]
        public override Resolution Resolution
        {
            get
            {
                return _page.Resolution;
            }
            set
            {
                // Changed is raised only when the value differs, so assigning the current
                // resolution again does not mark the metadata as modified.
                if (Resolution != value)
                {
                    // The page is updated before the event fires, so handlers that read Resolution
                    // see the new value.
                    _page.Resolution = value;
                    OnChanged(new MetadataNodeChangedEventArgs(this, true));
                }
            }
        }

        /// <summary>
        /// Indicates whether the information about image resolution is stored in a PNG page.
        /// </summary>
        [Category("PNG")]
        [Description("Indicates whether the information about image resolution is stored in a PNG page.")]
        public override bool HasResolution
        {
            get
            {
                return _page.HasResolution;
            }
        }

        #endregion

        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Creates node, which contains a textual metadata.
        /// </summary>
        public override void CreateTextualInformation()
        {
            // The guard keeps at most one textual node per page. Repeated calls are no-ops.
            if (TextualInformation == null)
                AddChild(new PngTextualInformationMetadata(_page));
        }

        /// <summary>
        /// Creates node, which contains binary annotations.
        /// </summary>
        public override void CreateVintasoftBinaryAnnotations()
        {
            // The guard keeps at most one annotations node per page. Repeated calls are no-ops.
            if (VintasoftBinaryAnnotations == null)
                AddChild(new PngVintasoftBinaryAnnotationsMetadata(_page));
        }
        #endregion

        #endregion
    }
}
