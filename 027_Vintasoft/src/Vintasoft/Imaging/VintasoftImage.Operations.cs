using System.Drawing;

using ColorConversion;

using Vintasoft.Imaging.ImageProcessing.Color;
using Vintasoft.Imaging.ImageProcessing.Transforms;

namespace Vintasoft.Imaging
{
    public partial class VintasoftImage
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// from a <see cref="System.Drawing.Image"/> that shares its pixels with this image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="disposeImage"><b>True</b> if the image is disposed with this image.</param>
        public VintasoftImage(Image image, bool disposeImage)
            : this(new GdiBitmapAdapter(image, disposeImage), true)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Draws the whole image into the destination rectangle (it may have fractional coordinates).
        /// </summary>
        public void Draw(Graphics graphics, RectangleF destRect)
        {
            // without a source rectangle: Mono's print graphics place the source-rectangle overloads in points
            using (Bitmap bitmap = GetAsBitmap())
                graphics.DrawImage(bitmap, destRect);
        }

        /// <summary>
        /// Rotates the image by the specified angle, in degrees.
        /// </summary>
        public void Rotate(double angle)
        {
            new RotateCommand(angle).ExecuteInPlace(this);
        }

        /// <summary>
        /// Inverts the colors of the image.
        /// </summary>
        public void Invert()
        {
            new InvertCommand().ExecuteInPlace(this);
        }

        /// <summary>
        /// Reads the image again from its source (for example after the source page was replaced):
        /// the decoded pixels are dropped and decoded again when needed, and the image counts as
        /// unchanged.
        /// </summary>
        /// <param name="resetMetadata"><b>True</b> if the metadata is read again too.</param>
        public void Reload(bool resetMetadata)
        {
            lock (this)
            {
                if (_sourceHandle == null)
                    return;
                _sourceImageInfo = _sourceHandle.GetDecoder().GetImageInfo(_pageIndex, _renderingSettings, _decodingSettings);
                if (_bitmap != null && _pixelManipulator == null)
                {
                    if (_ownsBitmap)
                        _bitmap.Dispose();
                    _bitmap = null;
                    _ownsBitmap = true;
                }
                _isChanged = false;
                if (resetMetadata && _metadata != null)
                    _metadata.ResetCache();
            }
        }

        #endregion

    }
}
