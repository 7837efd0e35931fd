using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing.Imaging;

using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Provides common properties for WMF.
    /// </summary>
    public class WmfMetadata : PageMetadata
    {

        #region Fields

        /// <summary>
        /// Information about WMF image.
        /// </summary>
        ImageInfo _imageInfo;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WmfMetadata"/> class.
        /// </summary>
        internal WmfMetadata(ImageInfo imageInfo)
            : base(MetadataString.WmfMetadataNodeName)
        {
            // Width, height, depth and resolution are all read from this object on each access;
            // this node keeps none of them itself.
            _imageInfo = imageInfo;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the width in pixels of an image in WMF.
        /// </summary>
        [Category("WMF")]
        public override int ImageWidth
        {
            get
            {
                return _imageInfo.Width;
            }
        }

        /// <summary>
        /// Gets the height in pixels of an image in WMF.
        /// </summary>
        [Category("WMF")]
        public override int ImageHeight
        {
            get
            {
                return _imageInfo.Height;
            }
        }

        /// <summary>
        /// Gets pixel depth of the image in WMF.
        /// </summary>
        [Category("WMF")]
        public override int BitsPerPixel
        {
            get
            {
                return _imageInfo.BitsPerPixel;
            }
        }


        /// <summary>
        /// Gets or sets the resolution of the WMF.
        /// </summary>
        [Category("WMF")]
        public override Resolution Resolution
        {
            get
            {
                return _imageInfo.Resolution;
            }
            // The assigned value is ignored. The getter always returns the resolution from
            // _imageInfo, so setting this property has no visible effect.
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Gets a value indicating whether the information about image resolution is stored in a WMF page.
        /// </summary>
        /// <value>
        /// <b>True</b> if the information about image resolution is stored in a WMF page; otherwise, <b>false</b>.
        /// </value>
        [Description("Indicates whether the information about image resolution is stored in a WMF page.")]
        [Category("WMF")]
        public override bool HasResolution
        {
            get
            {
                // Always true, because the resolution always comes from the image info rather than
                // from an optional stored field.
                return true;
            }
        }
        #endregion

    }
}
