using System;
using System.IO;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Codes the quantized blocks that JpegMcuDecoderBase makes from the pixels of a scan: the DC
    /// difference and the run-length coded AC coefficients of each block go to the entropy encoder
    /// (ITU-T T.81, F.1.2), which writes their Huffman codes to the buffer or counts the symbols.
    /// </summary>
    internal class ColorScanProcessor : JpegMcuDecoderBase
    {
        #region Fields

        /// <summary>
        /// The stream the Huffman encoder writes to; null when the symbols are only counted.
        /// </summary>
        private Stream buffer;

        private IEntropyEncoder encoder;

        #endregion



        #region Constructors

        internal ColorScanProcessor(Stream buffer, ColorSpaceType colorSpace, JpegColorSpace jpegColorSpace, bool convertColors,
            QuantizationTableSet quantizationTables, IEntropyEncoder encoder, EventHandler<ProgressEventArgs> progressHandler,
            DecodeOptions decodeOptions)
            : base(colorSpace, jpegColorSpace, convertColors, quantizationTables, progressHandler, decodeOptions)
        {
            this.buffer = buffer;
            this.encoder = encoder;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Codes one block of coefficients in zigzag order: the difference of its DC coefficient
        /// to the component's previous one, then the AC coefficients as runs of zeros ended by a
        /// nonzero value (ZRL for sixteen zeros, EOB when only zeros remain).
        /// </summary>
        internal override void DecodeMcu(JpegComponentInfo component, int mcuIndex, int[] coefficients)
        {
            int difference = coefficients[0] - component.DcPredictor;
            component.DcPredictor = coefficients[0];
            int size = GetBitSize(difference);
            encoder.EncodeDcHuffman(size, component.HuffmanDcTableId);
            if (size > 0)
                encoder.EncodeRaw(difference < 0 ? difference - 1 : difference, size);

            encoder.SwitchToAc(component.HuffmanAcTableId);
            int run = 0;
            for (int k = 1; k < 64; k++)
            {
                int value = coefficients[k];
                if (value == 0)
                {
                    run++;
                    continue;
                }
                while (run > 15)
                {
                    encoder.EncodeAcHuffman0xF0();
                    run -= 16;
                }
                size = GetBitSize(value);
                encoder.EncodeAcHuffman((run << 4) | size);
                // a negative value is coded as its low bits minus one (F.1.2.1.1)
                encoder.EncodeRaw(value < 0 ? value - 1 : value, size);
                run = 0;
            }
            if (run > 0)
                encoder.EncodeAcHuffman0();
        }

        /// <summary>
        /// The magnitude category SSSS of a value: the number of bits of its absolute value.
        /// </summary>
        private static int GetBitSize(int value)
        {
            if (value < 0)
                value = -value;
            int size = 0;
            while (value != 0)
            {
                size++;
                value >>= 1;
            }
            return size;
        }

        #endregion
    }
}
