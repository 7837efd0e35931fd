namespace App.Resources
{
    /// <summary>
    /// The parameters of a generic region decoding (ITU-T T.88, 6.2.2).
    /// </summary>
    internal sealed class GenericRegionParams
    {
        private bool mmr;
        private int width;
        private int height;
        private int template;
        private bool typicalPrediction;
        private bool useSkip;
        private BinaryBitmap skipBitmap;
        private sbyte[] adaptivePixels;

        internal bool IsMmr() { return mmr; }
        internal void SetMmr(bool value) { mmr = value; }
        internal int GetWidth() { return width; }
        internal void SetWidth(int value) { width = value; }
        internal int GetHeight() { return height; }
        internal void SetHeight(int value) { height = value; }
        internal int GetTemplate() { return template; }
        internal void SetTemplate(int value) { template = value; }
        internal bool GetTypicalPrediction() { return typicalPrediction; }
        internal void SetTypicalPrediction(bool value) { typicalPrediction = value; }
        internal bool IsUseSkip() { return useSkip; }
        internal void SetUseSkip(bool value) { useSkip = value; }
        internal BinaryBitmap GetSkipBitmap() { return skipBitmap; }
        internal void SetSkipBitmap(BinaryBitmap value) { skipBitmap = value; }
        internal sbyte[] GetAdaptivePixels() { return adaptivePixels; }
        internal void SetAdaptivePixels(sbyte[] value) { adaptivePixels = value; }
    }

    /// <summary>
    /// Decodes generic regions (ITU-T T.88, 6.2): arithmetic coding with the four templates,
    /// adaptive pixels and typical prediction, or MMR coding.
    /// </summary>
    internal sealed class GenericRegionDecoder
    {
        /// <summary>
        /// The contexts, in which the "line is typical" bit is coded, for templates 0 to 3.
        /// </summary>
        internal static readonly int[] TypicalPredictionContexts = new int[] { 0x9B25, 0x0795, 0x00E5, 0x0195 };

        internal BinaryBitmap Decode(GenericRegionParams regionParams, DataSource source)
        {
            int width = regionParams.GetWidth();
            int height = regionParams.GetHeight();
            if (regionParams.IsMmr())
            {
                // A width of 10 gives a stride of 2 bytes.
                int stride = (width + 7) / 8;
                byte[] bitmapData = new byte[stride * height];
                byte[] data = source.GetData();
                using (ImageDataWriter writer = new BufferImageDataWriter(bitmapData, stride))
                {
                    // The bits are read most significant first, and the whole source data is
                    // available to the decoder.
                    BitmapDecoder mmrDecoder = new BitmapDecoder(data, data.Length, false, width, height, writer);
                    mmrDecoder.Decode();
                }
                return new BinaryBitmap(width, height, bitmapData, true);
            }

            BinaryBitmap bitmap = new BinaryBitmap(width, height);
            int template = regionParams.GetTemplate();
            sbyte[] adaptivePixels = regionParams.GetAdaptivePixels();
            BinaryBitmap skip = regionParams.IsUseSkip() ? regionParams.GetSkipBitmap() : null;
            bool isTypical = false;
            int bitmapStride = bitmap.GetStride();
            byte[] bits = bitmap.GetData();
            for (int y = 0; y < height; y++)
            {
                if (regionParams.GetTypicalPrediction())
                {
                    // Each decoded bit toggles the flag; a typical row is a copy of the row above.
                    isTypical ^= source.DecodeBit(TypicalPredictionContexts[template]) != 0;
                    if (isTypical)
                    {
                        // Row 0 has nothing above it to copy, so it is left as it is.
                        if (y > 0)
                            System.Array.Copy(bits, (y - 1) * bitmapStride, bits, y * bitmapStride, bitmapStride);
                        continue;
                    }
                }
                int rowOffset = y * bitmapStride;
                for (int x = 0; x < width; x++)
                {
                    // Pixels set in the skip bitmap are not decoded and take up no bits.
                    if (skip != null && skip.GetPixel(x, y) != 0)
                        continue;
                    // The context uses only pixels already decoded, so rows and columns must go in
                    // this order.
                    int pixel = source.DecodeBit(GetContext(bitmap, x, y, template, adaptivePixels));
                    if (pixel != 0)
                        bitmap.SetPixel(x, rowOffset, 1);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Returns the context of the pixel at (x, y), formed by its coded neighbours in the
        /// specified template (ITU-T T.88, 6.2.5.3).
        /// </summary>
        internal static int GetContext(BinaryBitmap b, int x, int y, int template, sbyte[] at)
        {
            // Template 0 gives a 16-bit context with four adaptive pixels (at[0] to at[7]);
            // templates 1 to 3 give 13, 10 and 10 bits and use only at[0] and at[1].
            switch (template)
            {
                case 0:
                    return b.GetPixel(x - 1, y) | b.GetPixel(x - 2, y) << 1 | b.GetPixel(x - 3, y) << 2 | b.GetPixel(x - 4, y) << 3
                        | b.GetPixel(x + at[0], y + at[1]) << 4
                        | b.GetPixel(x + 2, y - 1) << 5 | b.GetPixel(x + 1, y - 1) << 6 | b.GetPixel(x, y - 1) << 7
                        | b.GetPixel(x - 1, y - 1) << 8 | b.GetPixel(x - 2, y - 1) << 9
                        | b.GetPixel(x + at[2], y + at[3]) << 10 | b.GetPixel(x + at[4], y + at[5]) << 11
                        | b.GetPixel(x + 1, y - 2) << 12 | b.GetPixel(x, y - 2) << 13 | b.GetPixel(x - 1, y - 2) << 14
                        | b.GetPixel(x + at[6], y + at[7]) << 15;
                case 1:
                    return b.GetPixel(x - 1, y) | b.GetPixel(x - 2, y) << 1 | b.GetPixel(x - 3, y) << 2
                        | b.GetPixel(x + at[0], y + at[1]) << 3
                        | b.GetPixel(x + 2, y - 1) << 4 | b.GetPixel(x + 1, y - 1) << 5 | b.GetPixel(x, y - 1) << 6
                        | b.GetPixel(x - 1, y - 1) << 7 | b.GetPixel(x - 2, y - 1) << 8
                        | b.GetPixel(x + 2, y - 2) << 9 | b.GetPixel(x + 1, y - 2) << 10 | b.GetPixel(x, y - 2) << 11
                        | b.GetPixel(x - 1, y - 2) << 12;
                case 2:
                    return b.GetPixel(x - 1, y) | b.GetPixel(x - 2, y) << 1
                        | b.GetPixel(x + at[0], y + at[1]) << 2
                        | b.GetPixel(x + 1, y - 1) << 3 | b.GetPixel(x, y - 1) << 4 | b.GetPixel(x - 1, y - 1) << 5
                        | b.GetPixel(x - 2, y - 1) << 6
                        | b.GetPixel(x + 1, y - 2) << 7 | b.GetPixel(x, y - 2) << 8 | b.GetPixel(x - 1, y - 2) << 9;
                default:
                    return b.GetPixel(x - 1, y) | b.GetPixel(x - 2, y) << 1 | b.GetPixel(x - 3, y) << 2 | b.GetPixel(x - 4, y) << 3
                        | b.GetPixel(x + at[0], y + at[1]) << 4
                        | b.GetPixel(x + 1, y - 1) << 5 | b.GetPixel(x, y - 1) << 6 | b.GetPixel(x - 1, y - 1) << 7
                        | b.GetPixel(x - 2, y - 1) << 8 | b.GetPixel(x - 3, y - 1) << 9;
            }
        }
    }
}
