namespace App
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// A code-block of a subband: its rectangle and its coded data.
    /// </summary>
    internal sealed class CodeBlock
    {
        internal int X0, Y0, X1, Y1;
        internal bool Included;
        internal int ZeroBitPlanes;
        internal int PassCount;
        internal int LengthBits = 3;
        internal MemoryStream Data = new MemoryStream();
    }

    /// <summary>
    /// A subband of a tile-component and its code-blocks, which form one precinct.
    /// </summary>
    internal sealed class Subband
    {
        internal int X0, Y0, X1, Y1;
        internal int Orientation;
        internal CodeBlock[] Blocks;
        internal TagTree Inclusion;
        internal TagTree ZeroBitPlanes;

        internal Subband(int x0, int y0, int x1, int y1, int orientation, int xcb, int ycb)
        {
            X0 = x0;
            Y0 = y0;
            X1 = Math.Max(x0, x1);
            Y1 = Math.Max(y0, y1);
            Orientation = orientation;
            int gw = 0, gh = 0;
            if (X1 > X0 && Y1 > Y0)
            {
                int bx0 = X0 >> xcb, by0 = Y0 >> ycb;
                gw = ((X1 - 1) >> xcb) - bx0 + 1;
                gh = ((Y1 - 1) >> ycb) - by0 + 1;
                Blocks = new CodeBlock[gw * gh];
                for (int j = 0; j < gh; j++)
                    for (int i = 0; i < gw; i++)
                    {
                        CodeBlock b = new CodeBlock();
                        b.X0 = Math.Max(X0, (bx0 + i) << xcb);
                        b.Y0 = Math.Max(Y0, (by0 + j) << ycb);
                        b.X1 = Math.Min(X1, (bx0 + i + 1) << xcb);
                        b.Y1 = Math.Min(Y1, (by0 + j + 1) << ycb);
                        Blocks[j * gw + i] = b;
                    }
                Inclusion = new TagTree(gw, gh);
                ZeroBitPlanes = new TagTree(gw, gh);
            }
            else
            {
                Blocks = new CodeBlock[0];
            }
        }

        internal int Width
        {
            get { return X1 - X0; }
        }

        internal int Height
        {
            get { return Y1 - Y0; }
        }

        /// <summary>
        /// Codes the quantized coefficients of each code-block; <paramref name="bitPlanes"/> is
        /// the number of magnitude bit-planes of the subband.
        /// </summary>
        internal void EncodeBlocks(int[] coefficients, int bitPlanes)
        {
            int w = Width;
            foreach (CodeBlock b in Blocks)
            {
                int bw = b.X1 - b.X0, bh = b.Y1 - b.Y0;
                int[] mag = new int[bw * bh];
                bool[] neg = new bool[bw * bh];
                for (int y = 0; y < bh; y++)
                    for (int x = 0; x < bw; x++)
                    {
                        int v = coefficients[(b.Y0 - Y0 + y) * w + b.X0 - X0 + x];
                        mag[y * bw + x] = Math.Abs(v);
                        neg[y * bw + x] = v < 0;
                    }
                int planes, passes;
                byte[] data = CodeBlockCoder.Encode(mag, neg, bw, bh, Orientation, out planes, out passes);
                if (data == null)
                    continue;
                b.Included = true;
                b.PassCount = passes;
                b.ZeroBitPlanes = bitPlanes - planes;
                b.Data.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Decodes the code-blocks and returns the dequantized coefficients.
        /// </summary>
        /// <param name="step">Exponent (top bits) and mantissa (low 11 bits) of the step size.</param>
        /// <param name="bitPlanes">The number of magnitude bit-planes of the subband.</param>
        /// <param name="range">The nominal dynamic range of the subband, in bits.</param>
        internal Plane Reconstruct(bool reversible, int step, int bitPlanes, int range)
        {
            Plane p = new Plane(X0, Y0, X1, Y1, reversible);
            float delta = (float)(Math.Pow(2, range - (step >> 11)) * (1 + (step & 0x7FF) / 2048.0));
            int w = Width;
            foreach (CodeBlock b in Blocks)
            {
                if (b.PassCount == 0)
                    continue;
                int bw = b.X1 - b.X0, bh = b.Y1 - b.Y0;
                int[] values = new int[bw * bh];
                byte[] data = b.Data.ToArray();
                int lowest = CodeBlockCoder.Decode(data, 0, data.Length, b.PassCount, bw, bh, Orientation,
                    bitPlanes - 1 - b.ZeroBitPlanes, values);
                if (lowest < 0)
                    continue;
                for (int y = 0; y < bh; y++)
                    for (int x = 0; x < bw; x++)
                    {
                        int v = values[y * bw + x];
                        int k = (b.Y0 - Y0 + y) * w + b.X0 - X0 + x;
                        if (v == 0)
                            continue;
                        int m = Math.Abs(v);
                        if (reversible)
                        {
                            if (lowest > 0)
                                m += 1 << lowest;
                            m >>= 1;
                            p.I[k] = v < 0 ? -m : m;
                        }
                        else
                        {
                            float f = (m + (1 << lowest)) / 2f * delta;
                            p.F[k] = v < 0 ? -f : f;
                        }
                    }
            }
            return p;
        }
    }

    /// <summary>
    /// Packets (T.800, B.9 and B.10): a header that tells which code-blocks contribute and how
    /// much, followed by their data.
    /// </summary>
    internal static class Packet
    {
        static int Log2(int v)
        {
            int l = 0;
            while ((v >>= 1) != 0)
                l++;
            return l;
        }

        /// <summary>
        /// Writes the only quality layer of the code-blocks of a precinct.
        /// </summary>
        internal static byte[] Encode(List<Subband> precinct)
        {
            PacketBitWriter writer = new PacketBitWriter();
            bool any = false;
            foreach (Subband sb in precinct)
                for (int i = 0; i < sb.Blocks.Length; i++)
                    if (sb.Blocks[i].Included)
                    {
                        any = true;
                        sb.Inclusion.SetValue(i, 0);
                        sb.ZeroBitPlanes.SetValue(i, sb.Blocks[i].ZeroBitPlanes);
                    }
            writer.WriteBit(any ? 1 : 0);
            MemoryStream body = new MemoryStream();
            if (any)
            {
                foreach (Subband sb in precinct)
                    for (int i = 0; i < sb.Blocks.Length; i++)
                    {
                        CodeBlock b = sb.Blocks[i];
                        sb.Inclusion.Encode(writer, i, 1);
                        if (!b.Included)
                            continue;
                        sb.ZeroBitPlanes.Encode(writer, i, b.ZeroBitPlanes + 1);
                        WritePassCount(writer, b.PassCount);
                        int length = (int)b.Data.Length;
                        int bits = 0;
                        while ((length >> bits) != 0)
                            bits++;
                        int available = b.LengthBits + Log2(b.PassCount);
                        while (bits > available)
                        {
                            writer.WriteBit(1);
                            b.LengthBits++;
                            available++;
                        }
                        writer.WriteBit(0);
                        writer.WriteBits(length, available);
                        b.Data.WriteTo(body);
                    }
            }
            byte[] header = writer.ToArray();
            byte[] packet = new byte[header.Length + body.Length];
            Array.Copy(header, packet, header.Length);
            body.ToArray().CopyTo(packet, header.Length);
            return packet;
        }

        static void WritePassCount(PacketBitWriter writer, int n)
        {
            if (n == 1)
                writer.WriteBit(0);
            else if (n == 2)
                writer.WriteBits(2, 2);
            else if (n <= 5)
            {
                writer.WriteBits(3, 2);
                writer.WriteBits(n - 3, 2);
            }
            else if (n <= 36)
            {
                writer.WriteBits(15, 4);
                writer.WriteBits(n - 6, 5);
            }
            else
            {
                writer.WriteBits(511, 9);
                writer.WriteBits(n - 37, 7);
            }
        }

        static int ReadPassCount(PacketBitReader reader)
        {
            if (reader.ReadBit() == 0)
                return 1;
            if (reader.ReadBit() == 0)
                return 2;
            int v = reader.ReadBits(2);
            if (v != 3)
                return 3 + v;
            v = reader.ReadBits(5);
            if (v != 31)
                return 6 + v;
            return 37 + reader.ReadBits(7);
        }

        /// <summary>
        /// Reads a packet of a precinct at <paramref name="position"/> and returns the position
        /// after it.
        /// </summary>
        internal static int Decode(byte[] data, int position, List<Subband> precinct, int layer, bool startOfPacket, bool endOfHeader)
        {
            if (startOfPacket && position + 1 < data.Length && data[position] == 0xFF && data[position + 1] == 0x91)
                position += 6;
            PacketBitReader reader = new PacketBitReader(data, position, data.Length);
            List<CodeBlock> blocks = new List<CodeBlock>();
            List<int> lengths = new List<int>();
            if (reader.ReadBit() != 0)
            {
                foreach (Subband sb in precinct)
                    for (int i = 0; i < sb.Blocks.Length; i++)
                    {
                        CodeBlock b = sb.Blocks[i];
                        bool included;
                        if (!b.Included)
                            included = sb.Inclusion.Decode(reader, i, layer + 1) <= layer;
                        else
                            included = reader.ReadBit() != 0;
                        if (!included)
                            continue;
                        if (!b.Included)
                        {
                            int t = 1;
                            while (sb.ZeroBitPlanes.Decode(reader, i, t) >= t)
                                t++;
                            b.ZeroBitPlanes = sb.ZeroBitPlanes.Decode(reader, i, t);
                            b.Included = true;
                        }
                        int passes = ReadPassCount(reader);
                        while (reader.ReadBit() != 0)
                            b.LengthBits++;
                        lengths.Add(reader.ReadBits(b.LengthBits + Log2(passes)));
                        b.PassCount += passes;
                        blocks.Add(b);
                    }
            }
            reader.Align();
            position = reader.Position;
            if (endOfHeader && position + 1 < data.Length && data[position] == 0xFF && data[position + 1] == 0x92)
                position += 2;
            for (int i = 0; i < blocks.Count; i++)
            {
                int length = Math.Min(lengths[i], data.Length - position);
                if (length > 0)
                    blocks[i].Data.Write(data, position, length);
                position += lengths[i];
            }
            return position;
        }
    }

    /// <summary>
    /// The component transforms (T.800, Annex G): reversible (RCT) and irreversible (ICT), on the
    /// first three components.
    /// </summary>
    internal static class ComponentTransform
    {
        internal static void Forward(Plane[] p, bool reversible)
        {
            int n = p[0].Width * p[0].Height;
            for (int i = 0; i < n; i++)
            {
                if (reversible)
                {
                    int r = p[0].I[i], g = p[1].I[i], b = p[2].I[i];
                    p[0].I[i] = (r + 2 * g + b) >> 2;
                    p[1].I[i] = b - g;
                    p[2].I[i] = r - g;
                }
                else
                {
                    float r = p[0].F[i], g = p[1].F[i], b = p[2].F[i];
                    p[0].F[i] = 0.299f * r + 0.587f * g + 0.114f * b;
                    p[1].F[i] = -0.16875f * r - 0.33126f * g + 0.5f * b;
                    p[2].F[i] = 0.5f * r - 0.41869f * g - 0.08131f * b;
                }
            }
        }

        internal static void Inverse(Plane[] p, bool reversible)
        {
            int n = p[0].Width * p[0].Height;
            for (int i = 0; i < n; i++)
            {
                if (reversible)
                {
                    int y = p[0].I[i], u = p[1].I[i], v = p[2].I[i];
                    int g = y - ((u + v) >> 2);
                    p[0].I[i] = v + g;
                    p[1].I[i] = g;
                    p[2].I[i] = u + g;
                }
                else
                {
                    float y = p[0].F[i], cb = p[1].F[i], cr = p[2].F[i];
                    p[0].F[i] = y + 1.402f * cr;
                    p[1].F[i] = y - 0.34413f * cb - 0.71414f * cr;
                    p[2].F[i] = y + 1.772f * cb;
                }
            }
        }
    }
}
