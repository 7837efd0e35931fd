using System;
using System.ComponentModel;
using System.Drawing;
using Vintasoft.Imaging.Codecs.ImageFiles.Gif;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the GIF page metadata.
    /// </summary>
    public class GifPageMetadata : GifPageVirtualMetadata
    {

        #region Fields

        /// <summary>
        /// GIF page.
        /// </summary>
        GifPage page;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GifPageMetadata"/> class.
        /// </summary>
        /// <param name="page">GIF page.</param>
        public GifPageMetadata(GifPage page)
            : base(Imaging.Res.GetString("LegacyMetadataElementType"))
        {
            if (page == null)
                throw new System.ArgumentNullException();

            this.page = page;

            // A comment child is added only when the page has comment text; CreateComment adds one
            // later if it is needed.
            if (page.Comments != "")
                this.AddChild(new GifPageCommentMetadata(page));

            // Every page gets a delay child.
            this.AddChild(new GifPageDelayMetadata(page));
        }

        #endregion



        #region Properties

        #region IGifPageVirtualMetadata Members

        /// <summary>
        /// Gets the width of this image, in pixels.
        /// </summary>
        [Category("GIF page")]
        public override int ImageWidth
        {
            get { return page.Width; }
        }

        /// <summary>
        /// Gets the height of this image, in pixels.
        /// </summary>
        [Category("GIF page")]
        public override int ImageHeight
        {
            get { return page.Height; }
        }

        /// <summary>
        /// Gets the bits per pixel.
        /// </summary>
        [Category("GIF page")]
        public override int BitsPerPixel
        {
            get { return page.BitsPerPixel; }
        }

        /// <summary>
        /// Gets the resolution of image, in dpi.
        /// </summary>
        [Category("GIF page")]
        public override Resolution Resolution
        {
            get { return page.Resolution; }
            // The setter ignores the value, so resolution cannot be changed through this metadata.
            set { }
        }

        /// <summary>
        /// Gets a value indicating whether image is contain resolution.
        /// </summary>
        [Description("Indicates whether the information about image resolution is stored in a GIF page.")]
        [Category("GIF page")]
        public override bool HasResolution
        {
            get { return page.HasResolution; }
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether this page has transparent color.
        /// </summary>
        /// <value><b>True</b> if this page has transparent color; otherwise, <b>false</b>.</value>
        [Category("GIF page")]
        [Description("Indicates whether this page has transparent color.")]
        public bool HasTransparentColor
        {
            get { return page.HasTransparentColor; }
        }

        /// <summary>
        /// Gets the frame position on logical screen.
        /// </summary>
        /// <value>The frame position on logical screen.</value>
        [Description("Frame position on logical screen.")]
        [Category("GIF page")]
        public Point FramePosition
        {
            get
            {
                return new Point(page.FrameLeftPosition, page.FrameTopPosition);
            }
        }

        /// <summary>
        /// Gets the size, in pixels, of GIF frame.
        /// </summary>
        /// <value>Size, in pixels, of GIF frame.</value>
        [Description("Size, in pixels, of GIF frame.")]
        [Category("GIF page")]
        public Size FrameSize
        {
            get
            {
                return new Size(page.FrameWidth, page.FrameHeight);
            }
        }

        /// <summary>
        /// Gets the disposal method of GIF page.
        /// </summary>
        /// <value>Disposal method of GIF page.</value>
        [Description("Disposal method of GIF page.")]
        [Category("GIF page")]
        public DisposalMethod DisposalMethod
        {
            get { return page.DisposalMethod; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates comment section.
        /// </summary>
        public override void CreateComment()
        {
            // CreateComment does nothing if a comment section already exists, so a page never gets
            // two.
            if (this.Comment == null)
                this.AddChild(new GifPageCommentMetadata(page));
        }

        #endregion
    }
}
