using System;
using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging
{
    public partial class VintasoftImage
    {

        /// <summary>
        /// Occurs while the image is decoded from its source.
        /// </summary>
        public event EventHandler<ProgressEventArgs> LoadingProgress;

        /// <summary>
        /// Turns off the image correctors of specified rendering settings. The rendering settings
        /// of this model hold no image correctors, so the settings stay as they are.
        /// </summary>
        internal void DisableImageCorrectors(RenderingSettings renderingSettings)
        {
        }

        /// <summary>
        /// Returns the size, pixel format, palette and resolution of the image as it is now.
        /// </summary>
        internal ImageInfo GetImageInfo(RenderingSettings renderingSettings, DecodingSettings decodingSettings)
        {
            return new ImageInfo(GetVintasoftBitmap());
        }

        /// <summary>
        /// Returns a copy of the bitmap of the image (decoded from the source first if needed,
        /// reporting the decoding progress), which the caller owns.
        /// </summary>
        internal VintasoftBitmap GetVintasoftBitmap(EventHandler<ProgressEventArgs> progressHandler, RenderingSettings renderingSettings, DecodingSettings decodingSettings)
        {
            if (progressHandler != null)
                LoadingProgress += progressHandler;
            try
            {
                VintasoftImage copy = (VintasoftImage)Clone();
                VintasoftBitmap bitmap = copy.DetachVintasoftBitmap();
                copy.Dispose();
                return bitmap;
            }
            finally
            {
                if (progressHandler != null)
                    LoadingProgress -= progressHandler;
            }
        }

    }
}
