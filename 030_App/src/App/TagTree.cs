namespace App
{
    using System.Collections.Generic;

    /// <summary>
    /// A tag tree (T.800, B.10.2): a quad-tree of minimum values over a grid of code-blocks.
    /// </summary>
    internal sealed class TagTree
    {
        /// <summary>
        /// A node of the tree. Value is the minimum over the leaves below it (encoder) or the value
        /// decoded so far (decoder). Low is the lower bound already signalled, so later calls with
        /// a higher threshold resume from it. Known records that the terminating 1 bit has been
        /// written.
        /// </summary>
        sealed class Node
        {
            internal Node Parent;
            /// <summary>
            /// int.MaxValue means "not set yet". SetValue only ever lowers it.
            /// </summary>
            internal int Value = int.MaxValue;
            internal int Low;
            internal bool Known;
        }

        Node[] _leaves;

        /// <summary>
        /// Builds the levels from the leaves upwards, halving each side and rounding up, until a
        /// 1x1 root. For example, 5x3 leaves give 3x2, then 2x1, then 1x1.
        /// </summary>
        internal TagTree(int w, int h)
        {
            List<Node[]> levels = new List<Node[]>();
            int lw = w, lh = h;
            while (true)
            {
                Node[] level = new Node[lw * lh];
                for (int i = 0; i < level.Length; i++)
                    level[i] = new Node();
                if (levels.Count > 0)
                {
                    Node[] child = levels[levels.Count - 1];
                    // This is the width of the level just added before this one: w halved (rounded
                    // up) once for each level after the first.
                    int pw = PrevW(levels, w);
                    int ph = child.Length / pw;
                    for (int y = 0; y < ph; y++)
                        for (int x = 0; x < pw; x++)
                            child[y * pw + x].Parent = level[(y >> 1) * lw + (x >> 1)];
                }
                levels.Add(level);
                if (lw <= 1 && lh <= 1)
                    break;
                lw = (lw + 1) >> 1;
                lh = (lh + 1) >> 1;
            }
            // Only the leaves are kept. The upper levels are reached through Parent.
            _leaves = levels[0];
        }

        static int PrevW(List<Node[]> levels, int w)
        {
            int pw = w;
            for (int i = 1; i < levels.Count; i++)
                pw = (pw + 1) >> 1;
            return pw;
        }

        /// <summary>
        /// Sets a leaf value and updates the minimum of its ancestors (encoder side).
        /// </summary>
        internal void SetValue(int leaf, int value)
        {
            Node n = _leaves[leaf];
            // An ancestor already at or below the value has ancestors that are too, so the walk
            // stops there. This keeps every node's Value the minimum of its subtree.
            while (n != null && n.Value > value)
            {
                n.Value = value;
                n = n.Parent;
            }
        }

        /// <summary>
        /// The path runs root first, leaf last, because coding proceeds top-down.
        /// </summary>
        static Node[] Path(Node leaf)
        {
            List<Node> path = new List<Node>();
            for (Node n = leaf; n != null; n = n.Parent)
                path.Add(n);
            path.Reverse();
            return path.ToArray();
        }

        internal void Encode(PacketBitWriter writer, int leaf, int threshold)
        {
            int low = 0;
            foreach (Node node in Path(_leaves[leaf]))
            {
                // A child's bound is never below its parent's, since the parent holds the minimum.
                // The larger of the inherited bound and the stored one wins.
                if (low > node.Low)
                    node.Low = low;
                else
                    low = node.Low;
                // Each 0 bit says "value > low" and a 1 bit says "value == low". Example: Value 2
                // with threshold 2 writes 0,0; a later call with threshold 3 adds only the 1.
                while (low < threshold)
                {
                    if (low >= node.Value)
                    {
                        if (!node.Known)
                        {
                            writer.WriteBit(1);
                            node.Known = true;
                        }
                        break;
                    }
                    writer.WriteBit(0);
                    low++;
                }
                node.Low = low;
            }
        }

        /// <summary>
        /// Decodes a leaf up to the threshold and returns its value as known so far
        /// (int.MaxValue while it is not below the threshold).
        /// </summary>
        internal int Decode(PacketBitReader reader, int leaf, int threshold)
        {
            int low = 0;
            foreach (Node node in Path(_leaves[leaf]))
            {
                if (low > node.Low)
                    node.Low = low;
                else
                    low = node.Low;
                // This mirrors Encode. It stops at the threshold or as soon as a 1 bit has fixed
                // the node's Value.
                while (low < threshold && low < node.Value)
                {
                    if (reader.ReadBit() != 0)
                        node.Value = low;
                    else
                        low++;
                }
                node.Low = low;
            }
            return _leaves[leaf].Value;
        }
    }

    /// <summary>
    /// Writes packet-header bits, stuffing a zero bit after each 0xFF byte (T.800, B.10.1).
    /// </summary>
    internal sealed class PacketBitWriter
    {
        List<byte> _bytes = new List<byte>();
        int _current;
        int _free = 8;

        internal void WriteBit(int bit)
        {
            // bit must be 0 or 1; any other value corrupts the byte being built.
            _current = (_current << 1) | bit;
            _free--;
            if (_free == 0)
                EmitByte();
        }

        /// <summary>
        /// Writes the count low bits of value, most significant first.
        /// </summary>
        internal void WriteBits(int value, int count)
        {
            for (int i = count - 1; i >= 0; i--)
                WriteBit((value >> i) & 1);
        }

        void EmitByte()
        {
            _bytes.Add((byte)_current);
            // After a 0xFF byte the next byte carries only 7 bits, so its top bit stays 0.
            _free = _current == 0xFF ? 7 : 8;
            _current = 0;
        }

        internal byte[] ToArray()
        {
            // Pads the partial byte with zeros on the right. A zero byte is appended when the
            // output would otherwise end in 0xFF.
            bool lastFF = _bytes.Count > 0 && _bytes[_bytes.Count - 1] == 0xFF;
            if (_free != (lastFF ? 7 : 8))
            {
                _current <<= _free;
                _bytes.Add((byte)_current);
                if (_current == 0xFF)
                    _bytes.Add(0);
            }
            else if (lastFF)
            {
                _bytes.Add(0);
            }
            return _bytes.ToArray();
        }
    }

    /// <summary>
    /// Reads packet-header bits (the counterpart of <see cref="PacketBitWriter"/>).
    /// </summary>
    internal sealed class PacketBitReader
    {
        byte[] _data;
        int _pos;
        int _end;
        int _current;
        int _left;

        internal PacketBitReader(byte[] data, int pos, int end)
        {
            _data = data;
            _pos = pos;
            _end = end;
        }

        internal int Position
        {
            get { return _pos; }
        }

        internal int ReadBit()
        {
            if (_left == 0)
            {
                // The byte after a 0xFF holds 7 bits, matching the writer. Reads past end yield
                // zero bits.
                bool afterFF = _current == 0xFF;
                _current = _pos < _end ? _data[_pos] : 0;
                _pos++;
                _left = afterFF ? 7 : 8;
            }
            _left--;
            return (_current >> _left) & 1;
        }

        internal int ReadBits(int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
                v = (v << 1) | ReadBit();
            return v;
        }

        /// <summary>
        /// Ends the header: skips the rest of the byte, and the stuffed byte after a 0xFF.
        /// </summary>
        internal void Align()
        {
            // If the last byte read was 0xFF, its stuffed successor is skipped too, so Position
            // lands on the first byte after the header.
            if (_current == 0xFF)
                _pos++;
            _left = 0;
            _current = 0;
        }
    }
}
