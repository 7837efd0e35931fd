/*
 * Reads and writes TrueType-style glyph data. GlyphOffsetTable loads a per-glyph offset array in
 * short form (16-bit entries holding half the byte offset) or long form (32-bit entries), then
 * rebuilds it for a subset or reordered glyph list and picks the format the new offsets need.
 * Glyph adds those offsets to a table base to find one glyph's bytes in a FontStream. It parses
 * the header, the simple contours or the composite component records into GlyphPathBase shapes and
 * GraphicsPath objects, and copies glyph bytes to a FontStreamWriter with component ids remapped.
 * The stream's read position is shared state: header reads leave it just past the header,
 * composite parsing saves and restores it around each component, and path building locks the
 * stream.
 */
namespace App.Text
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;



    /// <summary>
    /// Holds two offset arrays: offsets as read from the font, in byte units whichever format was
    /// used, and writtenOffsets, built by one of the BuildOffsets overloads and emitted by
    /// WriteOffsets. GetDataSize and WriteOffsets need a BuildOffsets call first, since
    /// writtenOffsets starts unset.
    /// </summary>
    internal class GlyphOffsetTable : FontEntryBase
    {

        private uint[] writtenOffsets;


        /// <summary>
        /// Byte offsets as read, including the final end entry; both BuildOffsets overloads use it
        /// as the source layout.
        /// </summary>
        private uint[] offsets;

        /// <summary>
        /// True for 32-bit entries, false for 16-bit entries that store half the byte offset.
        /// </summary>
        private bool isLongFormat;

        internal static readonly string TableTag = StringTable.DecodeText333();

        internal GlyphOffsetTable(FontStream a, GlyphSource b)
            : base(a, TableTag, b)
        {
        }

        internal uint[] Offsets()
        {
            return offsets;
        }

        internal bool IsLongFormat()
        {
            return isLongFormat;
        }

        /// <summary>
        /// MarkChanged is called only on a real change, so setting the current value leaves the
        /// table unmarked.
        /// </summary>
        internal void SetLongFormat(bool a)
        {
            if (a != isLongFormat)
            {
                isLongFormat = a;
                MarkChanged();
            }
        }

        /// <summary>
        /// a is the glyph count and b the format flag: 0 selects short entries, 1 long, and any
        /// other value infers the format from the table length. That length must be exactly (a + 1)
        /// * 2 or (a + 1) * 4 bytes, or an exception is thrown. Example: a = 3 with a 16-byte table
        /// picks long format.
        /// </summary>
        internal void ReadOffsets(int a, short b)
        {
            int c = (int)GetTableLength();
            // One more entry than glyphs, so glyph i spans offsets[i] up to offsets[i + 1].
            offsets = new uint[a + 1];
            bool d = b == 0;
            bool e = b == 1;
            if (!d && !e)
            {
                if (c == (a + 1) * 2)
                {
                    d = true;
                }
                else
                {
                    if (c != (a + 1) * 4)
                    {
                        throw new Exception(StringTable.DecodeText334());
                    }
                    e = true;
                }
            }
            isLongFormat = e;
            if (!isLongFormat)
            {
                for (int f = 0; f < a + 1; f++)
                {
                    // Short entries store half the byte offset; shifting left by one restores it,
                    // so a stored 50 becomes 100.
                    Offsets()[f] = (uint)this.GetStream().ReadUInt16() << 1;
                }
            }
            else
            {
                for (int g = 0; g < a + 1; g++)
                {
                    Offsets()[g] = this.GetStream().ReadUInt32();
                }
            }
            MarkLoaded();
        }

        /// <summary>
        /// Keeps every glyph slot but gives each glyph not in a a zero length by repeating the
        /// running total. Example: offsets [0, 10, 30, 36] with a = {0, 2} gives written offsets
        /// [0, 10, 10, 16]. b returns 1 for long format and 0 for short, the same codes ReadOffsets
        /// accepts.
        /// </summary>
        internal void BuildOffsets(List<ushort> a, out short b)
        {
            writtenOffsets = new uint[Offsets().Length];
            uint writtenOffset = 0u;
            bool flag = false;
            for (int i = 0; i < Offsets().Length - 1; i++)
            {
                uint glyphStart = Offsets()[i];
                writtenOffsets[i] = writtenOffset;
                if (a.Contains((ushort)i))
                {
                    writtenOffset += Offsets()[i + 1] - glyphStart;
                    // Any odd running total forces long format, because short entries can only
                    // hold even byte offsets.
                    if (writtenOffset % 2u == 1u)
                    {
                        flag = true;
                    }
                }
            }
            // The final entry closes the last glyph's span and equals the total number of written
            // bytes.
            writtenOffsets[Offsets().Length - 1] = writtenOffset;
            // Totals of 131070 bytes or more, or any odd total, switch to long format; otherwise
            // the halved total fits a 16-bit entry.
            if (writtenOffset >= 131070u || flag)
            {
                isLongFormat = true;
                b = 1;
            }
            else
            {
                isLongFormat = false;
                b = 0;
            }
            MarkChanged();
        }

        /// <summary>
        /// Builds offsets for a new glyph order: a[i] is the source glyph placed at new index i,
        /// and a negative entry yields an empty glyph. Example: with offsets [0, 10, 30, 36] and a
        /// = [2, -1, 0], the written offsets are [0, 6, 6, 16].
        /// </summary>
        internal void BuildOffsets(List<int> a, out short b)
        {
            writtenOffsets = new uint[a.Count + 1];
            uint writtenOffset = 0u;
            bool flag = false;
            for (int i = 0; i < a.Count; i++)
            {
                writtenOffsets[i] = writtenOffset;
                int sourceGlyph = a[i];
                if (sourceGlyph >= 0)
                {
                    // The length comes from the source offsets, so each non-negative a[i] must be
                    // below Offsets().Length - 1.
                    uint glyphLength = Offsets()[sourceGlyph + 1] - Offsets()[sourceGlyph];
                    writtenOffset += glyphLength;
                    if (writtenOffset % 2u == 1u)
                    {
                        flag = true;
                    }
                }
            }
            writtenOffsets[a.Count] = writtenOffset;
            if (writtenOffset >= 131070u || flag)
            {
                isLongFormat = true;
                b = 1;
            }
            else
            {
                isLongFormat = false;
                b = 0;
            }
            MarkChanged();
        }

        /// <summary>
        /// Size follows the format chosen by BuildOffsets or SetLongFormat: four or two bytes per
        /// written entry, so 4 entries take 16 or 8 bytes.
        /// </summary>
        internal override uint GetDataSize()
        {
            if (isLongFormat)
            {
                return (uint)(writtenOffsets.Length * 4);
            }
            return (uint)(writtenOffsets.Length * 2);
        }

        internal override void WriteOffsets(FontStreamWriter a)
        {
            if (isLongFormat)
            {
                for (int i = 0; i < writtenOffsets.Length; i++)
                {
                    a.Write(writtenOffsets[i]);
                }
                return;
            }
            for (int j = 0; j < writtenOffsets.Length; j++)
            {
                // Short entries are written halved, so a byte offset of 16 is stored as 8.
                a.Write((ushort)(writtenOffsets[j] / 2u));
            }
        }
    }


    internal partial class GlyphInfo
    {
        // Fields
        private bool hasData;
        private ushort glyphCount;
        private ushort charstringType;
        private RenderSettings settings;
        private ushort charsetOffset;
        private double scale;
        private SubsetInfo firstSubset;
        private SubsetInfo secondSubset;
        private MetricsArray metrics;

        // Methods
        internal GlyphInfo(ushort nglyphs, ushort charstringType, ushort charsetOffset)
        {
            // Only the count, charstring type and charset offset are set here; scale starts at
            // zero and the other fields keep their defaults.
            this.glyphCount = nglyphs;
            this.charstringType = charstringType;
            this.charsetOffset = charsetOffset;
            this.scale = 0.0;
        }
    }


    /// <summary>
    /// Holder of rendering parameters; fields start at the defaults shown, and the accessors read
    /// or assign them without range checks.
    /// </summary>
    internal class RenderSettings
    {
        // Fields
        private uint marginLeft;
        private uint marginRight;
        private uint marginTop;
        private TransformKind transformKind = TransformKind.Scale;
        private double scaleX = 1.0;
        private double scaleY;
        private double spacing = 1.0;
        private double tolerance;
        private uint rows = 1;
        private uint columns = 1;
        private uint rowStep = 1;
        private uint columnStep = 1;
        private GlyphHinter hinter;
        private bool enabled = true;
        private double gamma = 1.0625;
        private uint smoothingLevel = 9;
        private uint sharpness = 3;

        // Methods
        public RenderSettings()
        {
        }

        internal bool IsEnabled()
        {
            return enabled;
        }

        internal double Gamma()
        {
            return gamma;
        }

        internal void SetGamma(double a)
        {
            gamma = a;
        }

        internal uint SmoothingLevel()
        {
            return smoothingLevel;
        }

        internal void SetSharpness(uint a)
        {
            sharpness = a;
        }

        internal void SetMarginLeft(uint a)
        {
            marginLeft = a;
        }

        internal uint MarginTop()
        {
            return marginTop;
        }

        internal void SetMarginTop(uint a)
        {
            marginTop = a;
        }

        internal void SetScaleX(double a)
        {
            scaleX = a;
        }

        internal double Spacing()
        {
            return spacing;
        }

        internal double Tolerance()
        {
            return tolerance;
        }

        internal void SetTolerance(double a)
        {
            tolerance = a;
        }

        internal uint Rows()
        {
            return rows;
        }

        internal uint Columns()
        {
            return columns;
        }
    }


    /// <summary>
    /// Pairs glyph paths with render settings and keeps per-point flag and shift arrays sized for
    /// the shape at index 1.
    /// </summary>
    internal class GlyphLayout
    {
        // Fields
        private GlyphPathBase[] glyphPaths;
        private RenderSettings settings;
        private bool[] touchedX;
        private bool[] touchedY;
        private bool[] roundedX;
        private bool[] roundedY;
        private float[] shiftX;
        private float[] shiftY;

        // Methods
        private PointF GetOrigin()
        {
            // Uses Spacing as the x value and Tolerance as the y value.
            return new PointF((float)this.settings.Spacing(), (float)this.settings.Tolerance());
        }

        /// <summary>
        /// charstringShapes needs at least two elements, since index 1 is read; when that entry is
        /// null the six per-point arrays stay null.
        /// </summary>
        internal GlyphLayout(GlyphPathBase[] charstringShapes, RenderSettings hints)
        {
            this.glyphPaths = charstringShapes;
            this.settings = hints;
            if (this.glyphPaths[1] != null)
            {
                // All six arrays share this length, one slot per point, so a point index valid for
                // one is valid for all.
                int pointCount = this.glyphPaths[1].GetPointCount();
                this.touchedX = new bool[pointCount];
                this.touchedY = new bool[pointCount];
                this.roundedX = new bool[pointCount];
                this.roundedY = new bool[pointCount];
                this.shiftX = new float[pointCount];
                this.shiftY = new float[pointCount];
            }
        }
    }


    internal class GlyphSet
    {
        // Fields
        private GlyphFilter[] filters;

        // Methods
        internal GlyphSet(GlyphFilter[] fdArray)
        {
            // Stores the given array reference, so later changes to that array are visible through
            // this object.
            this.filters = fdArray;
        }
    }


    internal class FontObjectGlyph : PathItem
    {
        // Fields
        private Glyph glyph;

        // Methods
        internal FontObjectGlyph(uint globalSubrsZoneBase, Glyph localSubrsZone)
            : base(globalSubrsZoneBase)
        {
            this.glyph = localSubrsZone;
            // IsVisible is true only when HasContours reports an empty offset range for the glyph.
            this.IsVisible = !localSubrsZone.HasContours();
        }
    }


    /// <summary>
    /// Lazily parses one glyph from a stream. tableOffset plus glyphOffsets[glyphIndex] locates its
    /// bytes, and glyphs lets composite records resolve component ids to other Glyph objects.
    /// </summary>
    internal class Glyph
    {
        // Fields
        private uint tableOffset;
        private uint[] glyphOffsets;
        /// <summary>
        /// Largest component nesting depth accepted before ReadCompositeGlyph throws.
        /// </summary>
        private ushort maxDepth;
        private GraphicsPath path;
        private GlyphInfo info;
        /// <summary>
        /// The four bounds fields are filled by ReadHeader and overwritten on each header read.
        /// </summary>
        private FontBlock xMin;
        private FontBlock yMin;
        private FontBlock xMax;
        private FontBlock yMax;
        private Glyph[] glyphs;
        private ushort glyphIndex;
        private FontStream stream;
        private HintProgram hints;
        /// <summary>
        /// Set by ReadHeader: negative means composite, zero means no contours, and positive is the
        /// number of contours in a simple glyph.
        /// </summary>
        private short contourCount;

        // Methods
        internal Glyph(FontStream stream, Glyph[] glyphs, ushort glyphIndex, uint tableOffset, uint[] glyphOffsets, ushort maxDepth, GlyphInfo info)
        {
            this.stream = stream;
            this.glyphIndex = glyphIndex;
            this.tableOffset = tableOffset;
            this.glyphOffsets = glyphOffsets;
            this.maxDepth = maxDepth;
            this.glyphs = glyphs;
            this.info = info;
        }

        internal FontStream Stream()
        {
            return stream;
        }

        internal HintProgram Hints()
        {
            return hints;
        }

        internal void SetHints(HintProgram value)
        {
            hints = value;
        }

        internal short ContourCount()
        {
            return contourCount;
        }

        internal bool HasOutline()
        {
            // Also reads the header, so contourCount and the bounds are refreshed and the stream
            // is left just past the 10-byte header.
            return this.ReadHeader(this.Stream(), glyphIndex);
        }

        internal void BuildPath()
        {
            // Top-level read: no matrix, depth 0, and this glyph as the metrics target for
            // hinting.
            GlyphPathBase shape = this.ReadShape(this.Stream(), null, 0, this);
            GraphicsPath builtPath = new GraphicsPath();
            // An empty or unreadable glyph still gets an empty GraphicsPath, so GetPath returns an
            // empty path rather than null.
            if (shape != null)
            {
                shape.AddToPath(builtPath);
            }
            this.path = builtPath;
        }

        internal GlyphPathBase LoadShape()
        {
            return this.ReadShape(this.Stream(), null, 0, this);
        }

        private bool ReadHeader(FontStream buffer, uint index)
        {
            // Rejects indexes with no following entry, since the glyph's end would be unknown.
            if (index + 1 >= this.glyphOffsets.Length)
            {
                return false;
            }
            // If offsets decrease, the uint difference wraps and casts to a negative int, so it is
            // rejected like a zero-length glyph; for example, 10 - 20 becomes -10.
            int glyphLength = (int)(this.glyphOffsets[index + 1] - this.glyphOffsets[index]);
            if (glyphLength <= 0)
            {
                return false;
            }
            buffer.SetPosition(this.tableOffset + this.glyphOffsets[index]);
            // The header needs 10 bytes: a two-byte contour count plus four two-byte bounds
            // values.
            if (buffer.GetLength() < buffer.GetPosition() + 10)
            {
                return false;
            }
            this.contourCount = buffer.ReadInt16();
            this.xMin = buffer.ReadFWord();
            this.yMin = buffer.ReadFWord();
            this.xMax = buffer.ReadFWord();
            this.yMax = buffer.ReadFWord();
            return true;
        }

        /// <summary>
        /// Decodes a 2.14 fixed-point value: the top two bits form a two's-complement integer part
        /// and the low 14 bits a fraction. Examples: 0x4000 gives 1.0, 0xC000 gives 1 - 2 = -1.0,
        /// and 0x2000 gives 0.5.
        /// </summary>
        private float FromF2Dot14(ushort value)
        {
            ushort highBits = (ushort)(value >> 14);
            float unsignedValue = (float)((highBits & 1) + (value & 16383) / 16384.0);
            if ((highBits & 2) != 0)
            {
                return unsignedValue - 2f;
            }
            return unsignedValue;
        }

        /// <summary>
        /// Appends the direct component ids of a composite glyph in record order, duplicates
        /// included; it seeks past the 10-byte header without checking that the glyph is composite.
        /// </summary>
        internal void CollectComponentIds(List<ushort> componentIds)
        {
            this.Stream().SetPosition(this.tableOffset + this.glyphOffsets[glyphIndex] + 10u);
            GlyphFlag flags;
            do
            {
                flags = (GlyphFlag)this.Stream().ReadUInt16();
                ushort item = this.Stream().ReadUInt16();
                componentIds.Add(item);
                // Arguments are read only to reach the next record: two 16-bit words or two bytes.
                if ((flags & GlyphFlag.ArgsAreWords) != 0)
                {
                    this.Stream().ReadInt16();
                    this.Stream().ReadInt16();
                }
                else
                {
                    this.Stream().ReadByte();
                    this.Stream().ReadByte();
                }
                // At most one transform form is skipped, checked in this order: one scale,
                // separate x and y scales, or a 2x2 matrix.
                if ((flags & GlyphFlag.HasScale) != 0)
                {
                    this.Stream().ReadUInt16();
                    continue;
                }
                if ((flags & GlyphFlag.HasXYScale) != 0)
                {
                    this.Stream().ReadUInt16();
                    this.Stream().ReadUInt16();
                    continue;
                }
                if ((flags & GlyphFlag.HasTwoByTwo) != 0)
                {
                    this.Stream().ReadUInt16();
                    this.Stream().ReadUInt16();
                    this.Stream().ReadUInt16();
                    this.Stream().ReadUInt16();
                    continue;
                }
            }
            while ((flags & GlyphFlag.MoreComponents) != 0);
        }

        internal GraphicsPath GetPath()
        {
            if (this.path == null)
            {
                // Building moves the stream's position, so the path is built under a lock on the
                // stream and checked again inside, giving one build per glyph among callers that
                // lock the same stream.
                lock (this.Stream())
                {
                    if (this.path == null)
                    {
                        this.BuildPath();
                    }
                }
            }
            return this.path;
        }

        internal bool HasContours()
        {
            // Equal offsets for this glyph and the next mean the glyph has no bytes.
            return this.glyphOffsets[this.glyphIndex + 1] > this.glyphOffsets[glyphIndex];
        }

        /// <summary>
        /// Copies this glyph's bytes to writer. Composite glyphs have each component id replaced
        /// through glyphMap, which must contain every referenced id or the dictionary lookup throws
        /// KeyNotFoundException.
        /// </summary>
        internal void WriteComponents(FontStreamWriter writer, Dictionary<ushort, ushort> glyphMap)
        {
            ushort glyphId = this.glyphIndex;
            int glyphStart = (int)(this.tableOffset + this.glyphOffsets[glyphId]);
            int glyphLength = (int)(this.glyphOffsets[glyphId + 1] - this.glyphOffsets[glyphId]);
            // HasOutline also leaves the stream right after the header, which is where the
            // component loop below starts reading. Simple glyphs and glyphs whose header can't be
            // read are copied as raw bytes.
            if (!this.HasOutline() || this.contourCount >= 0)
            {
                if (glyphId < this.glyphOffsets.Length && glyphLength > 0)
                {
                    writer.WriteBytes(this.Stream().GetData(), glyphStart, glyphLength);
                }
                return;
            }
            // The header bytes are copied from the data array directly, so this does not move the
            // stream position.
            writer.WriteBytes(this.Stream().GetData(), glyphStart, 10);
            GlyphFlag flags;
            do
            {
                ushort item = this.Stream().ReadUInt16();
                writer.Write(item);
                // Only the glyph id changes; the flags and all argument and transform bytes are
                // copied unchanged.
                ushort oldId = this.Stream().ReadUInt16();
                writer.Write(glyphMap[oldId]);
                flags = (GlyphFlag)item;
                if ((flags & GlyphFlag.ArgsAreWords) != 0)
                {
                    this.CopyBytes(this.Stream(), writer, 4);
                }
                else
                {
                    this.CopyBytes(this.Stream(), writer, 2);
                }
                if ((flags & GlyphFlag.HasScale) != 0)
                {
                    this.CopyBytes(this.Stream(), writer, 2);
                    continue;
                }
                if ((flags & GlyphFlag.HasXYScale) != 0)
                {
                    this.CopyBytes(this.Stream(), writer, 4);
                    continue;
                }
                if ((flags & GlyphFlag.HasTwoByTwo) != 0)
                {
                    this.CopyBytes(this.Stream(), writer, 8);
                    continue;
                }
            }
            while ((flags & GlyphFlag.MoreComponents) != 0);
            // Bytes after the last component, such as instructions or padding, are copied so the
            // written glyph keeps its original length.
            if ((int)this.Stream().GetPosition() < glyphStart + glyphLength)
            {
                this.CopyBytes(this.Stream(), writer, glyphStart + glyphLength - (int)this.Stream().GetPosition());
            }
        }

        /// <summary>
        /// Dispatches on contourCount after reading the header: zero or positive parses contours,
        /// and negative parses component records. metricsTarget is this glyph for a top-level read,
        /// and null for components unless a UseMyMetrics record selects one.
        /// </summary>
        private GlyphPathBase ReadShape(FontStream buffer, float[] matrix, int depth, Glyph metricsTarget)
        {
            if (!this.ReadHeader(buffer, glyphIndex))
            {
                return null;
            }
            if (this.contourCount >= 0)
            {
                GlyphPathBase shape = this.ReadSimpleGlyph(buffer, matrix);
                // Hinting is applied only to the glyph whose metrics are in use, so component
                // reads with a null target are left unshifted here.
                if (metricsTarget != null && shape != null)
                {
                    metricsTarget.ApplyHinting(shape);
                }
                return shape;
            }
            return this.ReadCompositeGlyph(buffer, matrix, depth, metricsTarget);
        }

        /// <summary>
        /// Shifts the whole shape horizontally by the amount hints computes from this glyph's index
        /// and xMin. A zero shift leaves the points untouched, and without hints nothing happens.
        /// </summary>
        private void ApplyHinting(GlyphPathBase glyphGraphicsPath)
        {
            if (this.hints != null)
            {
                int shift = this.hints.GetLeftSideBearingShift(glyphIndex, this.xMin.Value);
                if (shift != 0)
                {
                    Vintasoft.Imaging.Utils.AffineMatrix matrix = new Vintasoft.Imaging.Utils.AffineMatrix();
                    matrix.Translate(shift, 0.0);
                    glyphGraphicsPath.TransformPoints(matrix);
                }
            }
        }

        /// <summary>
        /// Copies count bytes from the source's current position and advances the source by the
        /// same count, keeping reader and writer in step.
        /// </summary>
        private void CopyBytes(FontStream source, FontStreamWriter writer, int count)
        {
            writer.WriteBytes(source.GetData(), (int)source.GetPosition(), count);
            source.SetPosition(source.GetPosition() + (uint)count);
        }

        /// <summary>
        /// Writes the fields in the same order ReadHeader reads them.
        /// </summary>
        private void WriteHeader(FontStreamWriter writer)
        {
            writer.Write(this.contourCount);
            writer.Write(this.xMin);
            writer.Write(this.yMin);
            writer.Write(this.xMax);
            writer.Write(this.yMax);
        }

        /// <summary>
        /// Parses the contour endpoints, skips the instructions, expands the flags, then decodes
        /// the x and y deltas into absolute coordinates.
        /// </summary>
        private GlyphOutline ReadSimpleGlyph(FontStream buffer, float[] matrix)
        {
            // Zero contours yield null, which BuildPath turns into an empty path.
            if (this.contourCount == 0)
            {
                return null;
            }
            ushort[] numArray = new ushort[this.contourCount];
            for (int i = 0; i < this.contourCount; i++)
            {
                numArray[i] = buffer.ReadUInt16();
            }
            int pointCount = 0;
            if (this.contourCount > 0)
            {
                // Endpoints are last-point indexes, so endpoints [3, 7] mean 8 points.
                pointCount = numArray[this.contourCount - 1] + 1;
            }
            ushort instructionLength = buffer.ReadUInt16();
            buffer.GetPosition();
            // Instruction bytes are skipped; the outline is built from the points only.
            buffer.SetPosition(buffer.GetPosition() + instructionLength);
            GlyphPointFlag[] pointControlFlags = new GlyphPointFlag[pointCount];
            int at = 0;
            while (at < pointCount)
            {
                GlyphPointFlag flag = (GlyphPointFlag)buffer.ReadByte();
                pointControlFlags[at++] = flag;
                // A repeat flag is followed by a count byte, and the flag fills that many more
                // slots, clipped at pointCount; a count of 3 fills 4 slots in all.
                if ((flag & GlyphPointFlag.Repeat) != 0)
                {
                    byte repeatCount = buffer.ReadByte();
                    for (int i = 0; i < repeatCount && at < pointCount; i++)
                    {
                        pointControlFlags[at++] = flag;
                    }
                }
            }
            int[] pointsX = new int[pointCount];
            for (int j = 0; j < pointCount; j++)
            {
                int delta;
                GlyphPointFlag flag = pointControlFlags[j];
                // Short x: one unsigned byte, positive when the same-or-positive bit is set. Long
                // x: a set bit means a delta of 0 (same as the previous point), otherwise a signed
                // 16-bit delta follows.
                if ((flag & GlyphPointFlag.XShortVector) != 0)
                {
                    delta = buffer.ReadByte();
                    if ((flag & GlyphPointFlag.XIsSameOrPositive) == 0)
                    {
                        delta = -delta;
                    }
                }
                else
                {
                    delta = 0;
                    if ((flag & GlyphPointFlag.XIsSameOrPositive) == 0)
                    {
                        delta = buffer.ReadInt16();
                    }
                }
                if (j == 0)
                {
                    pointsX[j] = delta;
                }
                else
                {
                    // Deltas are cumulative from zero, so deltas 10, -3 and 0 give x values 10, 7
                    // and 7.
                    pointsX[j] = pointsX[j - 1] + delta;
                }
            }
            int[] pointsY = new int[pointCount];
            for (int k = 0; k < pointCount; k++)
            {
                int delta;
                GlyphPointFlag flag = pointControlFlags[k];
                // Y values follow the same rules with the y bits and are read after all x values.
                if ((flag & GlyphPointFlag.YShortVector) != 0)
                {
                    delta = buffer.ReadByte();
                    if ((flag & GlyphPointFlag.YIsSameOrPositive) == 0)
                    {
                        delta = -delta;
                    }
                }
                else
                {
                    delta = 0;
                    if ((flag & GlyphPointFlag.YIsSameOrPositive) == 0)
                    {
                        delta = buffer.ReadInt16();
                    }
                }
                if (k == 0)
                {
                    pointsY[k] = delta;
                }
                else
                {
                    pointsY[k] = pointsY[k - 1] + delta;
                }
            }
            GlyphOutline outline = new GlyphOutline(pointsX, pointsY, pointControlFlags, numArray);
            outline.SetFlags(this.glyphIndex);
            if (matrix != null)
            {
                // A composite parent's combined matrix is applied here, after all points are
                // absolute.
                outline.Transform(matrix);
            }
            return outline;
        }

        /// <summary>
        /// Reads component records until one lacks MoreComponents. Each referenced glyph is parsed
        /// recursively with the combined matrix and added to a GlyphGroup.
        /// </summary>
        private GlyphPathBase ReadCompositeGlyph(FontStream buffer, float[] matrix, int depth, Glyph metricsTarget)
        {
            uint index = this.glyphIndex;
            GlyphGroup group = new GlyphGroup();
            group.SetFlags(index);
            GlyphFlag flags;
            do
            {
                // Depth grows by one per nested composite; exceeding maxDepth throws, which also
                // stops a glyph that refers back to itself.
                if (depth > this.maxDepth)
                {
                    throw new ApplicationException(StringTable.DecodeText330());
                }
                flags = (GlyphFlag)buffer.ReadUInt16();
                index = buffer.ReadUInt16();
                int argument1;
                int argument2;
                if ((flags & GlyphFlag.ArgsAreWords) != 0)
                {
                    argument1 = buffer.ReadInt16();
                    argument2 = buffer.ReadInt16();
                }
                else
                {
                    // Byte arguments are signed, so 0xFF becomes -1.
                    argument1 = (sbyte)buffer.ReadByte();
                    argument2 = (sbyte)buffer.ReadByte();
                }
                // [0] and [3] hold the diagonal scales, [1] and [2] the off-diagonal terms, and
                // [4] and [5] the offsets; a 2x2 record is stored in the order [0], [2], [1], [3].
                float[] numArray = new float[6];
                if ((flags & GlyphFlag.HasScale) != 0)
                {
                    numArray[0] = this.FromF2Dot14(buffer.ReadUInt16());
                    numArray[3] = numArray[0];
                }
                else if ((flags & GlyphFlag.HasXYScale) != 0)
                {
                    numArray[0] = this.FromF2Dot14(buffer.ReadUInt16());
                    numArray[3] = this.FromF2Dot14(buffer.ReadUInt16());
                }
                else if ((flags & GlyphFlag.HasTwoByTwo) != 0)
                {
                    numArray[0] = this.FromF2Dot14(buffer.ReadUInt16());
                    numArray[2] = this.FromF2Dot14(buffer.ReadUInt16());
                    numArray[1] = this.FromF2Dot14(buffer.ReadUInt16());
                    numArray[3] = this.FromF2Dot14(buffer.ReadUInt16());
                }
                else
                {
                    // No transform record means identity scale.
                    numArray[0] = 1f;
                    numArray[3] = 1f;
                }
                // [4] and [5] first become per-axis factors for the offsets: the larger magnitude
                // in each pair, doubled when the compared magnitudes differ by at most
                // 0.0005035400390625. With identity, both factors are 1 and the offsets equal
                // argument1 and argument2; with a uniform scale of 0.5 they become half of them.
                if (Math.Abs(numArray[0]) > Math.Abs(numArray[1]))
                {
                    numArray[4] = Math.Abs(numArray[0]);
                }
                else
                {
                    numArray[4] = Math.Abs(numArray[1]);
                }
                if (Math.Abs(Math.Abs(numArray[0]) - Math.Abs(numArray[2])) <= 0.0005035400390625f)
                {
                    numArray[4] *= 2f;
                }
                if (Math.Abs(numArray[2]) > Math.Abs(numArray[3]))
                {
                    numArray[5] = Math.Abs(numArray[2]);
                }
                else
                {
                    numArray[5] = Math.Abs(numArray[3]);
                }
                if (Math.Abs(Math.Abs(numArray[2]) - Math.Abs(numArray[3])) <= 0.0005035400390625f)
                {
                    numArray[5] *= 2f;
                }
                if ((flags & GlyphFlag.ArgsAreXYValues) != 0)
                {
                    numArray[4] *= argument1;
                    numArray[5] *= argument2;
                }
                float[] combined = numArray;
                // A parent matrix is composed with this component's: the linear parts are
                // multiplied, and the component's offsets are mapped through the parent's linear
                // part plus the parent's offset, so nested components land in the parent's space.
                if (matrix != null)
                {
                    combined = new float[6]
                    {
                        matrix[0] * numArray[0] + matrix[2] * numArray[1],
                        matrix[0] * numArray[2] + matrix[2] * numArray[3],
                        matrix[1] * numArray[0] + matrix[3] * numArray[1],
                        matrix[1] * numArray[2] + matrix[3] * numArray[3],
                        matrix[0] * numArray[4] + matrix[2] * numArray[5] + matrix[4],
                        matrix[1] * numArray[4] + matrix[3] * numArray[5] + matrix[5]
                    };
                }
                // The component's own read moves the stream, so the position after this record is
                // saved and restored before the next record is read.
                uint resumePosition = buffer.GetPosition();
                // Ids past the glyph array, or with no Glyph object, are skipped rather than
                // failing.
                Glyph component = index < this.glyphs.Length ? this.glyphs[(int)index] : null;
                if (component != null)
                {
                    // UseMyMetrics makes this component the target whose hinting shift is later
                    // applied to the whole group.
                    if ((flags & GlyphFlag.UseMyMetrics) != 0)
                    {
                        metricsTarget = component;
                    }
                    // The component is read with a null target, so its own shape is not shifted
                    // here; its header read also loads the xMin that a later ApplyHinting on it
                    // uses.
                    group.AddChild(component.ReadShape(buffer, combined, depth + 1, null));
                }
                buffer.SetPosition(resumePosition);
            }
            while ((flags & GlyphFlag.MoreComponents) != 0);
            // The flags of the last record decide whether an instruction block follows; its length
            // is read and the block is handed to info.SkipInstructions.
            if ((flags & GlyphFlag.HasInstructions) != 0)
            {
                int count = buffer.ReadUInt16();
                this.info.SkipInstructions(group, buffer, count);
            }
            // Hinting is applied once to the whole group, using either the caller's target or the
            // last component marked UseMyMetrics.
            if (metricsTarget != null)
            {
                metricsTarget.ApplyHinting(group);
            }
            return group;
        }
    }
}
