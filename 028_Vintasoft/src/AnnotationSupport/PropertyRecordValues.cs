using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace AnnotationSupport
{
    /// <summary>
    /// The value of a named block that holds a zero-terminated text.
    /// </summary>
    internal class StringProperty
    {

        PropertyRecord _record;

        internal StringProperty(PropertyRecord record)
        {
            _record = record;
        }

        internal string GetValue()
        {
            byte[] value = _record.GetValue();
            if (value == null)
                return null;
            string text = Encoding.Default.GetString(value);
            int end = text.IndexOf('\0');
            return end >= 0 ? text.Substring(0, end) : text;
        }

        internal static void SetValue(PropertyRecord record, string value)
        {
            byte[] text = Encoding.Default.GetBytes(value);
            byte[] data = new byte[text.Length + 1];
            text.CopyTo(data, 0);
            record.SetValue(data);
        }

    }

    /// <summary>
    /// The value of the text block of a text mark: orientation, creation scale (72000 / dpi),
    /// text length and the text.
    /// </summary>
    internal class TextProperty
    {

        int _orientation;
        uint _creationScale;
        string _text;

        internal TextProperty(PropertyRecord record)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(record.GetValue()));
            _orientation = reader.ReadInt32();
            reader.ReadUInt32();
            _creationScale = reader.ReadUInt32();
            int length = reader.ReadInt32();
            _text = Encoding.Default.GetString(reader.ReadBytes(length)).TrimEnd('\0');
        }

        /// <summary>Returns the resolution (dpi) the text was made at.</summary>
        internal float GetResolution()
        {
            return _creationScale == 0 ? 0 : 72000f / _creationScale;
        }

        internal string GetText()
        {
            return _text;
        }

        internal static void SetText(PropertyRecord record, int orientation, float dpi, string text)
        {
            byte[] textBytes = Encoding.Default.GetBytes(text);
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(orientation);
            writer.Write(1000u);
            writer.Write((uint)Math.Round(72000f / dpi));
            writer.Write(textBytes.Length + 1);
            writer.Write(textBytes);
            writer.Write((byte)0);
            record.SetValue(stream.ToArray());
        }

    }

    /// <summary>
    /// The value of the hyperlink block: version, the link, the location and the work folder
    /// (each with its length), flags.
    /// </summary>
    internal class HyperLinkProperty
    {

        string _link;

        internal HyperLinkProperty(PropertyRecord record)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(record.GetValue()));
            reader.ReadInt32();
            int length = reader.ReadInt32();
            _link = Encoding.Default.GetString(reader.ReadBytes(length)).TrimEnd('\0');
        }

        internal string GetValue()
        {
            return _link;
        }

        internal static void SetValue(PropertyRecord record, string link)
        {
            byte[] linkBytes = Encoding.Default.GetBytes(link ?? string.Empty);
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(1);
            writer.Write(linkBytes.Length);
            writer.Write(linkBytes);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            record.SetValue(stream.ToArray());
        }

    }

    /// <summary>
    /// The value of the point block of a line mark: the maximum and the actual point count and
    /// the points (relative to the mark bounds).
    /// </summary>
    internal class PointListProperty
    {

        Point[] _points;

        internal PointListProperty(PropertyRecord record)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(record.GetValue()));
            reader.ReadInt32();
            int count = reader.ReadInt32();
            _points = new Point[count];
            for (int i = 0; i < count; i++)
                _points[i] = new Point(reader.ReadInt32(), reader.ReadInt32());
        }

        internal Point[] GetPoints()
        {
            return _points;
        }

        internal static void SetPoints(PropertyRecord record, Point[] points)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(points.Length);
            writer.Write(points.Length);
            foreach (Point point in points)
            {
                writer.Write(point.X);
                writer.Write(point.Y);
            }
            record.SetValue(stream.ToArray());
        }

    }

    /// <summary>
    /// The value of the placement block of an image mark: the orientation (1-4: 0, 90, 180, 270
    /// degrees; 5-8: the same, mirrored), the scale and the resolutions.
    /// </summary>
    internal class ImagePlacementProperty
    {

        int _orientation;

        internal ImagePlacementProperty(PropertyRecord record)
        {
            _orientation = BitConverter.ToInt32(record.GetValue(), 0);
        }

        internal float GetRotation()
        {
            return ((_orientation - 1) % 4) * 90;
        }

        internal bool GetHorizontalMirrored()
        {
            return _orientation > 4;
        }

        internal static void SetValue(PropertyRecord record, float rotation, bool horizontalMirrored, int resolutionX, int resolutionY)
        {
            int quarter = ((int)Math.Round(rotation / 90) % 4 + 4) % 4;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(1 + quarter + (horizontalMirrored ? 4 : 0));
            writer.Write(1000);
            writer.Write(resolutionX);
            writer.Write(resolutionY);
            writer.Write(resolutionX);
            writer.Write(resolutionY);
            writer.Write(new byte[32]);
            record.SetValue(stream.ToArray());
        }

    }
}
