using System.ComponentModel;

using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a metadata of EMF page.
    /// </summary>
    public class EmfMetadata : PageMetadata
    {
        #region Fields

        /// <summary>
        /// Not null-checked in the constructor; the properties below read from it directly.
        /// </summary>
        readonly ImageInfo _imageInfo;

        #endregion

        #region Constructors

        internal EmfMetadata(ImageInfo imageInfo)
            : base(ColorConversion.StringTable.EmfNodeName())
        {
            _imageInfo = imageInfo;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the width of image, in pixels.
        /// </summary>
        /// <value>The width of image, in pixels.</value>
        [Category("EMF")]
        public override int ImageWidth
        {
            get
            {
                return _imageInfo.Width;
            }
        }

        /// <summary>
        /// Gets the height of image, in pixels.
        /// </summary>
        /// <value>The height of image, in pixels.</value>
        [Category("EMF")]
        public override int ImageHeight
        {
            get
            {
                return _imageInfo.Height;
            }
        }

        /// <summary>
        /// Gets the number of bits per pixel.
        /// </summary>
        /// <value>The number of bits per pixel.</value>
        [Category("EMF")]
        public override int BitsPerPixel
        {
            get
            {
                return _imageInfo.BitsPerPixel;
            }
        }

        /// <summary>
        /// Gets or sets the resolution of the EMF page.
        /// </summary>
        /// <value>The resolution of the EMF page, in dots-per-inch.</value>
        [Category("EMF")]
        public override Resolution Resolution
        {
            get
            {
                return _imageInfo.Resolution;
            }
            // Assigning a resolution does nothing; the getter always returns the value from the
            // image info.
            set
            {
            }
        }

        /// <summary>
        /// Gets a value which indicates whether the information about image resolution is stored in an EMF page.
        /// </summary>
        /// <value><b>true</b> if the information about image resolution is stored in an EMF page; otherwise, false.</value>
        [Category("EMF")]
        [Description("Indicates whether the information about image resolution is stored in an EMF page.")]
        public override bool HasResolution
        {
            get
            {
                // Always reports true, whatever the image info contains.
                return true;
            }
        }

        #endregion
    }
}
