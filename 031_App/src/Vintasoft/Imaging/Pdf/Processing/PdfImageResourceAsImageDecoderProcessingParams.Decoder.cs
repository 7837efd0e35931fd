using System.IO;

using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging.Pdf.Processing
{
    public partial class PdfImageResourceAsImageDecoderProcessingParams
    {
        DecoderBase _decoder;

        /// <summary>
        /// Gets the decoder of the image data of a JPEG or JPEG 2000 image resource (null for other compressions).
        /// </summary>
        public DecoderBase Decoder
        {
            get
            {
                if (_decoder == null)
                {
                    PdfCompression compression = ImageResource.Compression;
                    if (compression == PdfCompression.Jpeg2000)
                        _decoder = new Jpeg2000Decoder(new MemoryStream(ImageResource.StreamObject.GetDecodedDataUpToImageFilter()));
                    else if (compression == PdfCompression.Jpeg)
                        _decoder = new JpegDecoder(new MemoryStream(ImageResource.StreamObject.GetDecodedDataUpToImageFilter()));
                }
                return _decoder;
            }
        }
    }
}
