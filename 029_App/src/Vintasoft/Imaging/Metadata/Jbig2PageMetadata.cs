using System;
using System.ComponentModel;

using Vintasoft.Imaging.Codecs.ImageFiles.Jbig2;
using Vintasoft.Imaging.Codecs.Jbig2;

using App.Resources;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Provides a properties of JBIG2 page.
    /// </summary>
    public class Jbig2PageMetadata : PageMetadata
    {
        #region Fields

        /// <summary>
        /// The JBIG2 page.
        /// </summary>
        private Jbig2Page page;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2PageMetadata"/> class.
        /// </summary>
        /// <param name="page">Page.</param>
        public Jbig2PageMetadata(Jbig2Page page)
            : base(StringTable.DecodeString09())
        {
            // The page is required because every property reads from it.
            if (page == null)
                throw new ArgumentNullException();
            // The page is stored by reference, so the values shown follow later changes to the
            // page.
            this.page = page;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a width of image, in pixels.
        /// </summary>
        [Category("JBIG2 page")]
        public override int ImageWidth
        {
            // Width comes directly from the page.
            get { return page.Width; }
        }

        /// <summary>
        /// Gets a height of image, in pixels.
        /// </summary>
        [Category("JBIG2 page")]
        public override int ImageHeight
        {
            // Height comes directly from the page.
            get { return page.Height; }
        }

        /// <summary>
        /// Gets the number of bits per pixel.
        /// </summary>
        [Category("JBIG2 page")]
        public override int BitsPerPixel
        {
            // Bits per pixel comes directly from the page.
            get { return page.BitsPerPixel; }
        }

        /// <summary>
        /// Gets or sets the resolution of page, in pixels per inch.
        /// </summary>
        [Category("JBIG2 page"),
        Description("Resolution of JBIG2 page, in pixels per inch.")]
        public override Resolution Resolution
        {
            // Resolution is read from the page each time.
            get { return page.Resolution; }
            // Setting the value writes through to the page and then raises a change event.
            set
            {
                // The page is updated before the event is raised, so listeners see the new value.
                page.Resolution = value;
                // The change event is raised after the page has been updated.
                OnChanged(new MetadataNodeChangedEventArgs(this, true));
            }
        }

        /// <summary>
        /// Gets a value indicating whether JBIG2 page has resolution.
        /// </summary>
        [Category("JBIG2 page"),
        Description("Indicates whether the information about image resolution is stored in a JBIG2 page.")]
        public override bool HasResolution
        {
            // This value is read from the page each time.
            get { return page.HasResolution; }
        }

        #endregion
    }
}
