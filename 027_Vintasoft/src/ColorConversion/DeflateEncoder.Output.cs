using ICSharpCode.SharpZipLib.Zip.Compression;

namespace ColorConversion
{
    internal partial class DeflateEncoder
    {
        /// <summary>
        /// The state flag that makes the engine flush its pending block.
        /// </summary>
        private const int IsFlushing = 4;

        /// <summary>
        /// Sets the strategy of the engine.
        /// </summary>
        private void SetStrategy(ScanPhase strategy)
        {
            engine.Strategy = (DeflateStrategy)strategy;
        }

        /// <summary>
        /// Tells the encoder that all input is set: the last block and the trailer follow.
        /// </summary>
        internal void Finish()
        {
            state |= IsFlushing | IsFinishing;
        }

        /// <summary>
        /// Writes compressed data (zlib format unless created without header) to the output buffer.
        /// </summary>
        /// <returns>The number of bytes written; 0 when more input is needed or all is written.</returns>
        internal int Deflate(byte[] output, int offset, int length)
        {
            int origLength = length;
            // Finish may have been called before the first output; its flags are kept
            if ((state & ~(IsFlushing | IsFinishing)) == InitState)
            {
                // CMF: deflate with a 32K window; FLG: the level, and a check making the pair a multiple of 31
                int header = (DeflateMethod + (7 << 4)) << 8;
                int levelFlags = (level - 1) >> 1;
                if (levelFlags < 0 || levelFlags > 3)
                    levelFlags = 3;
                header |= levelFlags << 6;
                header += 31 - (header % 31);
                pending.WriteShortMSB(header);
                state = BusyState | (state & (IsFlushing | IsFinishing));
            }
            while (true)
            {
                int count = pending.Flush(output, offset, length);
                offset += count;
                length -= count;
                if (length == 0 || state == FinishedState)
                    break;
                if (!engine.Deflate((state & IsFlushing) != 0, (state & IsFinishing) != 0))
                {
                    if ((state & IsFinishing) == 0)
                        break;
                    pending.AlignToByte();
                    if (!noHeader)
                    {
                        int adler = engine.Adler;
                        pending.WriteShortMSB(adler >> 16);
                        pending.WriteShortMSB(adler & 0xffff);
                    }
                    state = FinishedState;
                }
            }
            return origLength - length;
        }
    }
}
