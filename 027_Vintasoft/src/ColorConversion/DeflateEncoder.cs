/*
 * Sets up a deflate compressor by pairing an engine with the pending-output buffer it writes into,
 * and keeps a state word, an input byte count and the chosen level. The constructor checks the
 * level, builds the buffer and then the engine, applies the default strategy and the level, and
 * finally resets. Reset picks the starting state from noHeader and clears both helpers. SetInput
 * hands data to the engine unless the finishing bit is set in the state.
 */
using System;

using vk = ICSharpCode.SharpZipLib.Zip.Compression.DeflaterPending;
using vl = ICSharpCode.SharpZipLib.Zip.Compression.DeflaterEngine;

namespace ColorConversion
{
    /// <summary>
    /// Compresses data with the deflate algorithm.
    /// </summary>
    internal partial class DeflateEncoder
    {

        #region Constants

        internal const int MaxLevel = 9;

        internal const int BestSpeed = 1;

        internal const int DefaultLevel = -1;

        internal const int NoCompression = 0;

        internal const int DeflateMethod = 8;

        private const int IsFinishing = 8;

        private const int InitState = 0;

        private const int BusyState = 16;

        private const int FinishedState = 30;

        #endregion



        #region Fields

        private int level;

        private bool noHeader;

        private int state;

        private long totalIn;

        private vk pending;

        private vl engine;

        #endregion



        #region Constructors

        internal DeflateEncoder()
            : this(DefaultLevel, false)
        {
        }

        internal DeflateEncoder(int level)
            : this(level, false)
        {
        }

        internal DeflateEncoder(int level, bool noHeader)
        {
            // DefaultLevel (-1) becomes level 6; any other value outside 0..9, such as 10 or -2,
            // throws.
            if (level == DefaultLevel)
                level = 6;
            else if (level < NoCompression || level > MaxLevel)
                throw new ArgumentOutOfRangeException(StringTable.kua());
            // The pending buffer is created first because the engine is constructed around it.
            pending = new vk();
            engine = new vl(pending);
            this.noHeader = noHeader;
            SetStrategy(ScanPhase.Default);
            SetLevel(level);
            Reset();
        }

        #endregion



        #region Properties

        internal long TotalIn
        {
            get
            {
                return totalIn;
            }
        }

        internal bool IsFinished
        {
            get
            {
                // Reaching the finished state is not enough; all pending output must also have
                // been flushed.
                return state == FinishedState && pending.IsFlushed;
            }
        }

        internal bool NeedsInput
        {
            get
            {
                return engine.NeedsInput();
            }
        }

        #endregion



        #region Methods

        internal void Reset()
        {
            // Without a header the encoder starts directly in the busy state.
            state = noHeader ? BusyState : InitState;
            totalIn = 0L;
            pending.Reset();
            engine.Reset();
        }

        internal void SetInput(byte[] input)
        {
            SetInput(input, 0, input.Length);
        }

        internal void SetInput(byte[] input, int offset, int count)
        {
            // This tests the bit with value 8: BusyState 16 lacks it, while FinishedState 30
            // (16+8+4+2) has it, so input given after finishing throws.
            if ((state & IsFinishing) != 0)
                throw new InvalidOperationException(StringTable.luu());
            engine.SetInput(input, offset, count);
        }

        internal void SetLevel(int level)
        {
            if (level == DefaultLevel)
                level = 6;
            else if (level < NoCompression || level > MaxLevel)
                throw new ArgumentOutOfRangeException(StringTable.kua());
            // The engine is only told about the level when it differs from the stored one.
            if (this.level != level)
            {
                this.level = level;
                engine.SetLevel(level);
            }
        }

        #endregion

    }
}
