namespace ColorConversion
{
    /// <summary>
    /// Receives the symbols of the blocks of a scan: the Huffman coder writes their codes, the
    /// statistics coder counts them to build optimal tables (ITU-T T.81, K.2).
    /// </summary>
    internal interface IEntropyEncoder
    {
        void SwitchToAc(int tableId);

        void EncodeDcHuffman(int value, int tableId);

        void EncodeAcHuffman(int value);

        void EncodeAcHuffman0xF0();

        void EncodeAcHuffman0();

        void EncodeRaw(int value, int bitLength);

        void FlushBuffer();
    }
}
