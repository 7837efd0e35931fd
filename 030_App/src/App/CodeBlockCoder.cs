namespace App
{
    using System;

    /// <summary>
    /// The bit-plane coder of one code-block (T.800, Annex D): significance propagation,
    /// magnitude refinement and cleanup passes over stripes of four rows, coded with the MQ coder
    /// in one codeword segment per code-block.
    /// </summary>
    internal sealed class CodeBlockCoder
    {
        /// <summary>
        /// State bits per sample: Sig once it is significant, Visited when coded in the current
        /// plane's significance pass (cleared after cleanup), Refined after its first refinement,
        /// and Negative for its sign.
        /// </summary>
        const int Sig = 1;
        const int Visited = 2;
        const int Refined = 4;
        const int Negative = 8;

        /// <summary>
        /// Contexts 0-8 are zero coding, 9-13 sign and 14-16 refinement; these two are the
        /// run-length and uniform contexts.
        /// </summary>
        const int RunLengthContext = 17;
        const int UniformContext = 18;

        int _w;
        int _h;
        int _stride;
        int[] _flags;
        int _orientation;

        CodeBlockCoder(int w, int h, int orientation)
        {
            _w = w;
            _h = h;
            // A border of one zero-flag sample round the block lets neighbour lookups at the edges
            // skip bounds checks.
            _stride = w + 2;
            _flags = new int[(w + 2) * (h + 2)];
            _orientation = orientation;
        }

        int Index(int x, int y)
        {
            // Shifts by one row and one column into the bordered array.
            return (y + 1) * _stride + x + 1;
        }

        bool IsSig(int i)
        {
            return (_flags[i] & Sig) != 0;
        }

        /// <summary>
        /// Counts significant horizontal, vertical and diagonal neighbours (0-2, 0-2 and 0-4) and
        /// maps them to contexts 0-8.
        /// </summary>
        int ZeroCodingContext(int i)
        {
            int h = (IsSig(i - 1) ? 1 : 0) + (IsSig(i + 1) ? 1 : 0);
            int v = (IsSig(i - _stride) ? 1 : 0) + (IsSig(i + _stride) ? 1 : 0);
            int d = (IsSig(i - _stride - 1) ? 1 : 0) + (IsSig(i - _stride + 1) ? 1 : 0) +
                (IsSig(i + _stride - 1) ? 1 : 0) + (IsSig(i + _stride + 1) ? 1 : 0);
            // Orientation 3 ranks diagonal neighbours first. Example: d = 1 and h + v = 1 give
            // context 4.
            if (_orientation == 3)
            {
                int hv = h + v;
                if (d >= 3)
                    return 8;
                if (d == 2)
                    return hv >= 1 ? 7 : 6;
                if (d == 1)
                    return hv >= 2 ? 5 : (hv == 1 ? 4 : 3);
                return hv >= 2 ? 2 : hv;
            }
            // Orientation 1 swaps the counts so the table below serves it too. Example: h = 1, v =
            // 0 and d = 2 give context 6.
            if (_orientation == 1)
            {
                int t = h;
                h = v;
                v = t;
            }
            if (h == 2)
                return 8;
            if (h == 1)
                return v >= 1 ? 7 : (d >= 1 ? 6 : 5);
            if (v == 2)
                return 4;
            if (v == 1)
                return 3;
            return d >= 2 ? 2 : d;
        }

        int Contribution(int i)
        {
            if ((_flags[i] & Sig) == 0)
                return 0;
            return (_flags[i] & Negative) != 0 ? -1 : 1;
        }

        /// <summary>
        /// Returns the sign-coding context (Table D.3) and, in <paramref name="xorBit"/>, the bit
        /// the sign is combined with.
        /// </summary>
        int SignContext(int i, out int xorBit)
        {
            // Neighbour sign sums are clipped to -1..1.
            int h = Math.Max(-1, Math.Min(1, Contribution(i - 1) + Contribution(i + 1)));
            int v = Math.Max(-1, Math.Min(1, Contribution(i - _stride) + Contribution(i + _stride)));
            xorBit = 0;
            // Negative cases are mirrored onto positive ones and flip the coded sign bit instead.
            // Example: h = -1 and v = 0 become h = 1, giving context 12 with xorBit 1.
            if (h < 0 || (h == 0 && v < 0))
            {
                xorBit = 1;
                h = -h;
                v = -v;
            }
            // h = 0 gives context 9 or 10, and h = 1 gives 11-13 by v.
            if (h == 0)
                return 9 + (v != 0 ? 1 : 0);
            return 12 + v;
        }

        int RefinementContext(int i)
        {
            // Refined is set only after a sample is coded, so its first refinement uses 14 or 15,
            // by whether any of the eight neighbours is significant.
            if ((_flags[i] & Refined) != 0)
                return 16;
            int n = _flags[i - 1] | _flags[i + 1] | _flags[i - _stride] | _flags[i + _stride] |
                _flags[i - _stride - 1] | _flags[i - _stride + 1] | _flags[i + _stride - 1] | _flags[i + _stride + 1];
            return (n & Sig) != 0 ? 15 : 14;
        }

        bool HasSignificantNeighbour(int i)
        {
            int n = _flags[i - 1] | _flags[i + 1] | _flags[i - _stride] | _flags[i + _stride] |
                _flags[i - _stride - 1] | _flags[i - _stride + 1] | _flags[i + _stride - 1] | _flags[i + _stride + 1];
            return (n & Sig) != 0;
        }

        /// <summary>
        /// Encodes the magnitudes and signs of a code-block.
        /// </summary>
        /// <returns>The codeword, or null when all magnitudes are zero.</returns>
        internal static byte[] Encode(int[] magnitudes, bool[] negative, int w, int h, int orientation,
            out int bitPlaneCount, out int passCount)
        {
            // The plane count is the bit length of the largest magnitude. Example: a maximum of 5
            // gives 3 planes and 7 passes (3 * planes - 2).
            int max = 0;
            for (int i = 0; i < magnitudes.Length; i++)
                max = Math.Max(max, magnitudes[i]);
            bitPlaneCount = 0;
            while ((max >> bitPlaneCount) != 0)
                bitPlaneCount++;
            passCount = 0;
            // An all-zero block returns null with both counts 0.
            if (bitPlaneCount == 0)
                return null;

            CodeBlockCoder coder = new CodeBlockCoder(w, h, orientation);
            MqEncoder mq = new MqEncoder();
            for (int bp = bitPlaneCount - 1; bp >= 0; bp--)
            {
                // The top plane has only a cleanup pass, because nothing is significant before it.
                if (bp != bitPlaneCount - 1)
                {
                    coder.EncodeSignificancePass(mq, magnitudes, negative, bp);
                    coder.EncodeRefinementPass(mq, magnitudes, bp);
                    passCount += 2;
                }
                coder.EncodeCleanupPass(mq, magnitudes, negative, bp);
                passCount++;
            }
            // All passes share one MQ codeword, terminated once here.
            return mq.Flush();
        }

        void EncodeSignificancePass(MqEncoder mq, int[] mag, bool[] neg, int bp)
        {
            // Stripes are four rows high and scanned column by column, top to bottom within each
            // column; the decoder must keep the same order.
            for (int y0 = 0; y0 < _h; y0 += 4)
                for (int x = 0; x < _w; x++)
                    for (int y = y0; y < y0 + 4 && y < _h; y++)
                    {
                        int i = Index(x, y);
                        // Only insignificant samples with a significant neighbour are coded here,
                        // and Visited makes refinement and cleanup skip them in this plane.
                        if ((_flags[i] & Sig) != 0 || !HasSignificantNeighbour(i))
                            continue;
                        int k = y * _w + x;
                        int bit = (mag[k] >> bp) & 1;
                        mq.Encode(bit, ZeroCodingContext(i));
                        _flags[i] |= Visited;
                        if (bit != 0)
                            EncodeSign(mq, i, neg[k]);
                    }
        }

        void EncodeSign(MqEncoder mq, int i, bool negative)
        {
            int xorBit;
            int cx = SignContext(i, out xorBit);
            mq.Encode((negative ? 1 : 0) ^ xorBit, cx);
            // Once set, Sig and Negative change the contexts of samples coded later in the same
            // pass.
            _flags[i] |= Sig | (negative ? Negative : 0);
        }

        void EncodeRefinementPass(MqEncoder mq, int[] mag, int bp)
        {
            for (int y0 = 0; y0 < _h; y0 += 4)
                for (int x = 0; x < _w; x++)
                    for (int y = y0; y < y0 + 4 && y < _h; y++)
                    {
                        int i = Index(x, y);
                        // Exactly Sig means the sample was significant before this plane and was
                        // not just made significant by this plane's significance pass.
                        if ((_flags[i] & (Sig | Visited)) != Sig)
                            continue;
                        mq.Encode((mag[y * _w + x] >> bp) & 1, RefinementContext(i));
                        _flags[i] |= Refined;
                    }
        }

        void EncodeCleanupPass(MqEncoder mq, int[] mag, bool[] neg, int bp)
        {
            for (int y0 = 0; y0 < _h; y0 += 4)
                for (int x = 0; x < _w; x++)
                {
                    int y = y0;
                    // Run-length mode needs a full stripe of four samples that are all
                    // insignificant, unvisited and without significant neighbours. A partial
                    // stripe at the bottom is always coded sample by sample.
                    if (y0 + 4 <= _h && CanUseRunLength(x, y0))
                    {
                        int first = -1;
                        for (int r = 0; r < 4; r++)
                            if (((mag[(y0 + r) * _w + x] >> bp) & 1) != 0)
                            {
                                first = r;
                                break;
                            }
                        // One bit says whether any of the four has this bit set. If so, the row of
                        // the first one follows as two bits, high bit first, and its sign is coded
                        // without a zero-coding bit.
                        mq.Encode(first < 0 ? 0 : 1, RunLengthContext);
                        if (first < 0)
                            continue;
                        mq.Encode(first >> 1, UniformContext);
                        mq.Encode(first & 1, UniformContext);
                        y = y0 + first;
                        int i0 = Index(x, y);
                        EncodeSign(mq, i0, neg[y * _w + x]);
                        y++;
                    }
                    // The samples after a run-length hit, or all four otherwise, go through normal
                    // zero coding.
                    for (; y < y0 + 4 && y < _h; y++)
                    {
                        int i = Index(x, y);
                        if ((_flags[i] & (Sig | Visited)) != 0)
                            continue;
                        int k = y * _w + x;
                        int bit = (mag[k] >> bp) & 1;
                        mq.Encode(bit, ZeroCodingContext(i));
                        if (bit != 0)
                            EncodeSign(mq, i, neg[k]);
                    }
                }
            // Visited must be cleared before the next plane's significance pass.
            ClearVisited();
        }

        bool CanUseRunLength(int x, int y0)
        {
            for (int r = 0; r < 4; r++)
            {
                int i = Index(x, y0 + r);
                if ((_flags[i] & (Sig | Visited)) != 0 || HasSignificantNeighbour(i))
                    return false;
            }
            return true;
        }

        void ClearVisited()
        {
            for (int i = 0; i < _flags.Length; i++)
                _flags[i] &= ~Visited;
        }

        /// <summary>
        /// Decodes the given number of coding passes of a code-block whose most significant
        /// coded bit-plane is <paramref name="topBitPlane"/>.
        /// </summary>
        /// <param name="values">Receives the signed magnitudes, left-shifted by one bit (so that a
        /// half step can be added for bit-planes that were not decoded).</param>
        /// <returns>The lowest bit-plane that was decoded, or -1 if none.</returns>
        internal static int Decode(byte[] data, int start, int length, int passCount, int w, int h,
            int orientation, int topBitPlane, int[] values)
        {
            // In this case nothing is written to values.
            if (passCount <= 0 || topBitPlane < 0)
                return -1;
            CodeBlockCoder coder = new CodeBlockCoder(w, h, orientation);
            MqDecoder mq = new MqDecoder(data, start, length);
            int[] mag = new int[w * h];
            int bp = topBitPlane;
            // Starts at 2 because the first pass of the top plane is cleanup, and after each
            // cleanup the plane drops by one. Example: topBitPlane 4 and passCount 4 decode
            // cleanup at 4, then significance, refinement and cleanup at 3, and return 3.
            int pass = 2;
            int lowest = bp;
            for (int p = 0; p < passCount; p++)
            {
                lowest = bp;
                if (pass == 0)
                    coder.DecodeSignificancePass(mq, mag, bp);
                else if (pass == 1)
                    coder.DecodeRefinementPass(mq, mag, bp);
                else
                    coder.DecodeCleanupPass(mq, mag, bp);
                pass++;
                if (pass == 3)
                {
                    pass = 0;
                    bp--;
                    // Passes beyond plane 0 are ignored.
                    if (bp < 0)
                        break;
                }
            }
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int k = y * w + x;
                    // Example: magnitude 5 gives 10, or -10 when negative. values needs at least w
                    // * h entries.
                    int m = mag[k] << 1;
                    if ((coder._flags[coder.Index(x, y)] & Negative) != 0)
                        m = -m;
                    values[k] = m;
                }
            return lowest;
        }

        void DecodeSign(MqDecoder mq, int i)
        {
            int xorBit;
            int cx = SignContext(i, out xorBit);
            int negative = mq.Decode(cx) ^ xorBit;
            _flags[i] |= Sig | (negative != 0 ? Negative : 0);
        }

        void DecodeSignificancePass(MqDecoder mq, int[] mag, int bp)
        {
            for (int y0 = 0; y0 < _h; y0 += 4)
                for (int x = 0; x < _w; x++)
                    for (int y = y0; y < y0 + 4 && y < _h; y++)
                    {
                        int i = Index(x, y);
                        if ((_flags[i] & Sig) != 0 || !HasSignificantNeighbour(i))
                            continue;
                        // Set before decoding, whatever the bit, to match the encoder's flags.
                        _flags[i] |= Visited;
                        if (mq.Decode(ZeroCodingContext(i)) != 0)
                        {
                            mag[y * _w + x] |= 1 << bp;
                            DecodeSign(mq, i);
                        }
                    }
        }

        void DecodeRefinementPass(MqDecoder mq, int[] mag, int bp)
        {
            for (int y0 = 0; y0 < _h; y0 += 4)
                for (int x = 0; x < _w; x++)
                    for (int y = y0; y < y0 + 4 && y < _h; y++)
                    {
                        int i = Index(x, y);
                        if ((_flags[i] & (Sig | Visited)) != Sig)
                            continue;
                        if (mq.Decode(RefinementContext(i)) != 0)
                            mag[y * _w + x] |= 1 << bp;
                        _flags[i] |= Refined;
                    }
        }

        void DecodeCleanupPass(MqDecoder mq, int[] mag, int bp)
        {
            for (int y0 = 0; y0 < _h; y0 += 4)
                for (int x = 0; x < _w; x++)
                {
                    int y = y0;
                    // Checked before any sample of this column is decoded, at the same point where
                    // the encoder checks it.
                    if (y0 + 4 <= _h && CanUseRunLength(x, y0))
                    {
                        // A 0 means none of the four became significant in this plane.
                        if (mq.Decode(RunLengthContext) == 0)
                            continue;
                        int first = mq.Decode(UniformContext) << 1;
                        first |= mq.Decode(UniformContext);
                        y = y0 + first;
                        mag[y * _w + x] |= 1 << bp;
                        DecodeSign(mq, Index(x, y));
                        y++;
                    }
                    for (; y < y0 + 4 && y < _h; y++)
                    {
                        int i = Index(x, y);
                        if ((_flags[i] & (Sig | Visited)) != 0)
                            continue;
                        if (mq.Decode(ZeroCodingContext(i)) != 0)
                        {
                            mag[y * _w + x] |= 1 << bp;
                            DecodeSign(mq, i);
                        }
                    }
                }
            ClearVisited();
        }
    }
}
