using System;
using System.Drawing;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Annotation;

namespace AnnotationSupport
{
    /// <summary>
    /// The attributes of a WANG mark: type, bounds, two colours, flags, line width, font, time.
    /// </summary>
    internal class AnnotationDataStream
    {

        static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        #region Properties

        internal ItemKind Type { get; set; }

        internal Rectangle Bounds { get; set; }

        internal Color PrimaryColor { get; set; }

        internal Color SecondaryColor { get; set; }

        internal bool IsTransparent { get; set; }

        internal bool WhiteIsTransparent { get; set; }

        internal uint LineWidth { get; set; }

        internal AnnotationFont Font { get; set; }

        internal DateTime CreationTime { get; set; }

        internal bool IsVisible { get; set; }

        #endregion



        #region Methods

        /// <summary>
        /// Reads the attributes.
        /// </summary>
        internal void Read(BinaryReader reader, RecordStreamContext context)
        {
            Type = (ItemKind)reader.ReadInt32();
            int left = reader.ReadInt32();
            int top = reader.ReadInt32();
            int right = reader.ReadInt32();
            int bottom = reader.ReadInt32();
            // The record stores left, top, right and bottom. Width and height are derived from
            // them, so (10,20,110,70) gives a 100x50 rectangle.
            Bounds = Rectangle.FromLTRB(left, top, right, bottom);
            PrimaryColor = ReadColor(reader);
            SecondaryColor = ReadColor(reader);
            IsTransparent = reader.ReadInt32() != 0;
            WhiteIsTransparent = reader.ReadInt32() != 0;
            LineWidth = reader.ReadUInt32();
            // Read and thrown away. Write puts zeros in the same places so that the following
            // fields keep their offsets.
            reader.ReadInt32();
            reader.ReadInt32();
            Font = ReadFont(reader, context);
            reader.ReadInt32();
            // Unsigned seconds since the Unix epoch in UTC, shown in local time; 86400 is one day
            // after the epoch.
            CreationTime = UnixEpoch.AddSeconds(reader.ReadUInt32()).ToLocalTime();
            IsVisible = reader.ReadInt32() != 0;
        }

        /// <summary>
        /// Writes the attributes (32-bit layout).
        /// </summary>
        internal void Write(BinaryWriter writer, RecordStreamContext context)
        {
            writer.Write((int)Type);
            writer.Write(Bounds.Left);
            writer.Write(Bounds.Top);
            writer.Write(Bounds.Right);
            writer.Write(Bounds.Bottom);
            WriteColor(writer, PrimaryColor);
            WriteColor(writer, SecondaryColor);
            writer.Write(IsTransparent ? 1 : 0);
            writer.Write(WhiteIsTransparent ? 1 : 0);
            writer.Write(LineWidth);
            writer.Write(0);
            writer.Write(0);
            WriteFont(writer, Font);
            writer.Write(0);
            // Times before the epoch are written as 0, and fractions of a second are cut off by
            // the cast.
            writer.Write((uint)Math.Max(0, (CreationTime.ToUniversalTime() - UnixEpoch).TotalSeconds));
            writer.Write(IsVisible ? 1 : 0);
            writer.Write(0);
            writer.Write(new byte[40]);
        }

        static Color ReadColor(BinaryReader reader)
        {
            byte[] quad = reader.ReadBytes(4);
            // Stored in blue, green, red, reserved order. The reserved byte is ignored, and the
            // colour comes back fully opaque.
            return Color.FromArgb(quad[2], quad[1], quad[0]);
        }

        static void WriteColor(BinaryWriter writer, Color color)
        {
            writer.Write(color.B);
            writer.Write(color.G);
            writer.Write(color.R);
            // The colour's alpha is not stored; the fourth byte is always 0.
            writer.Write((byte)0);
        }

        /// <summary>
        /// Reads a LOGFONT; null when it names no face.
        /// </summary>
        static AnnotationFont ReadFont(BinaryReader reader, RecordStreamContext context)
        {
            int height, weight;
            // The 32-bit LOGFONT uses 4-byte LONG fields and the 16-bit one uses 2-byte fields.
            // The skipped bytes are width, escapement and orientation in both layouts.
            if (context.Is32Bit)
            {
                height = reader.ReadInt32();
                reader.ReadBytes(12);
                weight = reader.ReadInt32();
            }
            else
            {
                height = reader.ReadInt16();
                reader.ReadBytes(6);
                weight = reader.ReadInt16();
            }
            bool italic = reader.ReadByte() != 0;
            bool underline = reader.ReadByte() != 0;
            bool strikeout = reader.ReadByte() != 0;
            byte charSet = reader.ReadByte();
            // Output precision, clip precision, quality, and pitch and family: one byte each, all
            // ignored.
            reader.ReadBytes(4);
            // The 32-byte face name is in the system ANSI code page and ends at the first NUL.
            string faceName = Encoding.Default.GetString(reader.ReadBytes(32));
            int end = faceName.IndexOf('\0');
            if (end >= 0)
                faceName = faceName.Substring(0, end);
            if (faceName.Length == 0)
                return null;
            // A LOGFONT height may be negative, so only its size is kept. A weight of 700 or more
            // counts as bold.
            return new AnnotationFont(faceName, Math.Abs(height), weight >= 700, italic, strikeout, underline, AnnotationFontUnit.World, charSet);
        }

        /// <summary>
        /// Writes a 32-bit LOGFONT (all zeros for no font).
        /// </summary>
        static void WriteFont(BinaryWriter writer, AnnotationFont font)
        {
            if (font == null)
            {
                // 60 bytes is the whole 32-bit LOGFONT written below: 4 + 12 + 4 + 4 + 4 + 32.
                writer.Write(new byte[60]);
                return;
            }
            // The size is rounded to a whole number, so 10.6 is stored as 11.
            writer.Write((int)Math.Round(font.Size));
            writer.Write(new byte[12]);
            writer.Write(font.Bold ? 700 : 400);
            writer.Write((byte)(font.Italic ? 1 : 0));
            writer.Write((byte)(font.Underline ? 1 : 0));
            writer.Write((byte)(font.Strikeout ? 1 : 0));
            writer.Write(font.CharSet);
            writer.Write(new byte[4]);
            byte[] faceName = new byte[32];
            byte[] name = Encoding.Default.GetBytes(font.FamilyName);
            // At most 31 bytes are copied so that the last byte stays NUL. Longer names are cut
            // off.
            Array.Copy(name, faceName, Math.Min(name.Length, 31));
            writer.Write(faceName);
        }

        #endregion

    }
}
