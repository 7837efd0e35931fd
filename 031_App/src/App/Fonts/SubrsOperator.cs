using System;
using System.Linq;

namespace App.Fonts
{
    /// <summary>
    /// Represents a hint operator.
    /// </summary>
    class HintOperator : CharStringBase
    {
        internal HintOperator(FontReader stream, float[] initialStack, uint startPos)
            : base(stream, initialStack, startPos)
        {
        }
    }

    /// <summary>
    /// Represents the operator which refers to the subroutines.
    /// </summary>
    class SubrsOperator : CharStringBase
    {
        /// <summary>
        /// Position from which the subroutines offset is counted.
        /// </summary>
        private uint basePosition;
        private CffIndex index;
        private Subr[] subrs;
        private int subrBias;

        internal SubrsOperator(FontReader stream, float[] initialStack, uint startPos, uint basePosition)
            : base(stream, initialStack, startPos)
        {
            this.basePosition = basePosition;
        }

        /// <summary>
        /// Returns the index of subroutines.
        /// </summary>
        internal CffIndex Index()
        {
            return index;
        }

        /// <summary>
        /// Returns the subroutines.
        /// </summary>
        internal Subr[] Subrs()
        {
            return subrs;
        }

        /// <summary>
        /// Returns the bias of subroutine numbers.
        /// </summary>
        internal int SubrBias()
        {
            return subrBias;
        }

        /// <summary>
        /// Reads the subroutines from stream.
        /// </summary>
        internal override void InitFromStream()
        {
            // The first operand is the offset of the subroutine index, counted from basePosition.
            uint offset = (uint)GetOperands()[0];
            stream.SetPosition(basePosition + offset);
            index = new CffIndex(stream);
            index.InitFromStream();

            ushort count = index.Count;
            // The bias follows the CFF Type 2 rule and depends on the subroutine count. A
            // charstring's subroutine number plus this bias gives the index entry.
            if (count < 1240)
                subrBias = 107;
            else if (count < 33900)
                subrBias = 1131;
            else
                subrBias = 32768;

            if (index.Count == 0)
            {
                subrs = new Subr[0];
                return;
            }

            subrs = new Subr[index.Count];
            // After InitFromStream the stream sits at the first data byte; offsets are 1-based,
            // hence the minus 1.
            uint dataStart = stream.GetPosition();
            for (int i = 0; i < index.Count; i++)
            {
                // Each entry is sought separately, so every entry is read from its own offset
                // regardless of where the previous read ended.
                stream.SetPosition(dataStart + (index.Offsets[i] - 1));
                int size = (int)(index.Offsets[i + 1] - index.Offsets[i]);
                byte[] data = new byte[size];
                stream.Read(data, 0, size);
                subrs[i] = Subr.FromBytes(data);
            }
        }
    }

    /// <summary>
    /// Represents the width operator.
    /// </summary>
    class WidthOperator : CharStringBase
    {
        internal WidthOperator(FontReader stream, float[] initialStack, uint startPos)
            : base(stream, initialStack, startPos)
        {
        }

        /// <summary>
        /// Returns the first operand.
        /// </summary>
        internal float FirstOperand()
        {
            return GetOperands()[0];
        }
    }
}
