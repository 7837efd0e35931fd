namespace App
{
    using System.Collections.Generic;
    using System.Text;
    using Vintasoft.Imaging.Codecs.ImageFiles;

    /// <summary>
    /// The start of codestream marker (SOC), which has no parameters.
    /// </summary>
    internal class StartOfCodestreamSegment : Segment
    {
        internal StartOfCodestreamSegment(ImageFileSource source, long offset, ParseContext jp2File)
            : base(NavigationKey.StartOfCodestream, jp2File)
        {
            SetLength(2);
        }
    }

    /// <summary>
    /// The start of tile-part segment (SOT).
    /// </summary>
    internal class TilePartSegment : Segment
    {
        internal int TileIndex;
        internal long TilePartLength;
        internal int TilePartIndex;
        internal int TilePartCount;

        internal TilePartSegment(ImageFileSource source, long offset, ParseContext jp2File)
            : base(source, offset, NavigationKey.StartOfTilePart, jp2File)
        {
        }

        internal TilePartSegment(int tileIndex, long tilePartLength, ParseContext jp2File)
            : base(NavigationKey.StartOfTilePart, jp2File)
        {
            TileIndex = tileIndex;
            TilePartLength = tilePartLength;
            TilePartCount = 1;
            SetLength(12);
        }

        protected override void Parse()
        {
            TileIndex = Source.ReadUInt16();
            TilePartLength = Source.ReadUInt32();
            TilePartIndex = Source.ReadByte();
            TilePartCount = Source.ReadByte();
        }

        protected override void Write(ImageFileSource source)
        {
            WriteLastWritTimeAndAddress(source);
            source.WriteUInt16((ushort)TileIndex);
            source.WriteUInt32((uint)TilePartLength);
            source.WriteByte((byte)TilePartIndex);
            source.WriteByte((byte)TilePartCount);
        }
    }

    /// <summary>
    /// The coding style default segment (COD).
    /// </summary>
    internal class CodingStyleSegment : Segment
    {
        internal byte Style;
        internal byte ProgressionOrder;
        internal int LayerCount;
        internal byte MultipleComponentTransform;
        internal int DecompositionLevelCount;
        internal int CodeBlockWidthExponent;
        internal int CodeBlockHeightExponent;
        internal byte CodeBlockStyle;
        internal byte Transformation;
        internal byte[] PrecinctSizes;

        internal CodingStyleSegment(ImageFileSource source, long offset, ParseContext jp2File)
            : base(source, offset, NavigationKey.CodingStyleDefault, jp2File)
        {
        }

        protected CodingStyleSegment(ImageFileSource source, long offset, NavigationKey key, ParseContext jp2File)
            : base(source, offset, key, jp2File)
        {
        }

        internal CodingStyleSegment(int levels, bool reversible, bool colorTransform, ParseContext jp2File)
            : base(NavigationKey.CodingStyleDefault, jp2File)
        {
            LayerCount = 1;
            MultipleComponentTransform = (byte)(colorTransform ? 1 : 0);
            DecompositionLevelCount = levels;
            CodeBlockWidthExponent = 6;
            CodeBlockHeightExponent = 6;
            Transformation = (byte)(reversible ? 1 : 0);
            SetLength(14);
        }

        protected override void Parse()
        {
            Style = Source.ReadByte();
            ProgressionOrder = Source.ReadByte();
            LayerCount = Source.ReadUInt16();
            MultipleComponentTransform = Source.ReadByte();
            ParseComponentStyle();
        }

        /// <summary>
        /// Reads the part shared with the coding style component segment (SPcod / SPcoc).
        /// </summary>
        protected void ParseComponentStyle()
        {
            DecompositionLevelCount = Source.ReadByte();
            CodeBlockWidthExponent = Source.ReadByte() + 2;
            CodeBlockHeightExponent = Source.ReadByte() + 2;
            CodeBlockStyle = Source.ReadByte();
            Transformation = Source.ReadByte();
            if ((Style & 1) != 0)
                PrecinctSizes = Source.ReadBytes(DecompositionLevelCount + 1);
        }

        protected override void Write(ImageFileSource source)
        {
            WriteLastWritTimeAndAddress(source);
            source.WriteByte(Style);
            source.WriteByte(ProgressionOrder);
            source.WriteUInt16((ushort)LayerCount);
            source.WriteByte(MultipleComponentTransform);
            source.WriteByte((byte)DecompositionLevelCount);
            source.WriteByte((byte)(CodeBlockWidthExponent - 2));
            source.WriteByte((byte)(CodeBlockHeightExponent - 2));
            source.WriteByte(CodeBlockStyle);
            source.WriteByte(Transformation);
        }
    }

    /// <summary>
    /// The coding style component segment (COC); read and kept, the codec codes all components
    /// with the default style.
    /// </summary>
    internal class ComponentCodingStyleSegment : Segment
    {
        internal ComponentCodingStyleSegment(ImageFileSource source, long offset, ParseContext jp2File)
            : base(source, offset, NavigationKey.CodingStyleComponent, jp2File)
        {
        }
    }

    /// <summary>
    /// The region of interest segment (RGN).
    /// </summary>
    internal class RegionOfInterestSegment : Segment
    {
        internal RegionOfInterestSegment(ImageFileSource source, long offset, ParseContext jp2File)
            : base(source, offset, NavigationKey.RegionOfInterest, jp2File)
        {
        }
    }

    /// <summary>
    /// The tile-part lengths segment (TLM).
    /// </summary>
    internal class TileLengthSegment : Segment
    {
        internal TileLengthSegment(ImageFileSource source, long offset, ParseContext jp2File)
            : base(source, offset, NavigationKey.TilePartLengths, jp2File)
        {
        }
    }

    /// <summary>
    /// The packed packet headers segment of the main header (PPM).
    /// </summary>
    internal class PackedTileHeaderSegment : Segment
    {
        internal PackedTileHeaderSegment(ImageFileSource source, long offset, ParseContext jp2File)
            : base(source, offset, NavigationKey.PackedPacketHeadersMain, jp2File)
        {
        }
    }

    /// <summary>
    /// The packed packet headers segment of a tile-part header (PPT).
    /// </summary>
    internal class PackedPacketHeaderSegment : Segment
    {
        internal PackedPacketHeaderSegment(ImageFileSource source, long offset, ParseContext jp2File)
            : base(source, offset, NavigationKey.PackedPacketHeadersTilePart, jp2File)
        {
        }
    }

    /// <summary>
    /// The comment segment (COM).
    /// </summary>
    internal class CommentSegment : Segment
    {
        internal string Text;

        internal CommentSegment(ImageFileSource source, long offset, ParseContext jp2File)
            : base(source, offset, NavigationKey.Comment, jp2File)
        {
        }

        protected override void Parse()
        {
            int registration = Source.ReadUInt16();
            byte[] bytes = Source.ReadBytes((int)(Length - 6));
            Text = registration == 1 ? Encoding.GetEncoding("ISO-8859-1").GetString(bytes) : null;
        }
    }

    /// <summary>
    /// The marker segments of the main header.
    /// </summary>
    internal class MainHeader
    {
        internal List<Segment> Segments = new List<Segment>();

        internal string[] GetComments()
        {
            List<string> comments = new List<string>();
            foreach (Segment segment in Segments)
            {
                CommentSegment comment = segment as CommentSegment;
                if (comment != null && comment.Text != null)
                    comments.Add(comment.Text);
            }
            return comments.ToArray();
        }
    }
}
