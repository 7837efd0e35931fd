using Vintasoft.Imaging.Codecs.ImageFiles;

namespace RawInternal
{
    /// <summary>
    /// Reads the SOF3 (lossless JPEG) frame header at the current position of the source.
    /// </summary>
    internal class RawHeaderReader
    {
        int precision, height, width, components;

        internal RawHeaderReader(ImageFileSource source)
        {
            // Reading starts at the current position; without FF D8 there, every value stays 0.
            if (source.ReadByte() != 0xFF || source.ReadByte() != 0xD8)
                return;
            while (true)
            {
                int marker = source.ReadByte();
                if (marker != 0xFF)
                    return;
                marker = source.ReadByte();
                // The length counts its own two bytes, so skipping length - 2 reaches the next
                // marker.
                int length = (source.ReadByte() << 8) | source.ReadByte();
                if (marker == 0xC3)
                {
                    precision = source.ReadByte();
                    height = (source.ReadByte() << 8) | source.ReadByte();
                    width = (source.ReadByte() << 8) | source.ReadByte();
                    components = source.ReadByte();
                    return;
                }
                // The walk stops at the scan header, because coded data follows it, and on a
                // length under 2.
                if (marker == 0xDA || length < 2)
                    return;
                source.Position += length - 2;
            }
        }

        internal int GetPrecision() { return precision; }
        internal int GetHeight() { return height; }
        internal int GetWidth() { return width; }
        internal int GetComponentCount() { return components; }
    }
}
