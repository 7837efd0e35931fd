using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
    // The image data factory of a TIFF directory.
    internal sealed partial class CcittEncoderDefaults
    {
        /// <summary>
        /// Returns the image data that the tags of a directory describe.
        /// </summary>
        internal static TiffImageBase CreateImageInfo(TiffTagCollection tags, ImageFileSource source)
        {
            return new TiffImageBase(tags, source);
        }

        /// <summary>
        /// Encodes an image into the image data of a new directory.
        /// </summary>
        internal static TiffImageBase CreateImageInfo(VintasoftImage image, TiffEncoderSettings settings, IProgressController progressController)
        {
            return new TiffImageBase(image, settings, progressController);
        }
    }
}
