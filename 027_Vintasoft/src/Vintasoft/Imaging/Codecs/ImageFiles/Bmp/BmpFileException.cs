/*
 * Exception for BMP parsing errors, whose message comes from StringTable text chosen by a
 * SegmentKind value. Only InvalidData uses the details string, formatting it into its message when
 * the string is not empty. The other kinds ignore details, and any kind not listed falls back to a
 * generic message.
 */
namespace Vintasoft.Imaging.Codecs.ImageFiles.Bmp
{
    using System;

    [Serializable]
    public class BmpFileException : ImageFileException
    {
        internal BmpFileException(ColorConversion.SegmentKind kind, string details) : base(GetMessage(kind, details))
        {
        }

        internal BmpFileException(ColorConversion.SegmentKind kind) : base(GetMessage(kind, null))
        {
        }

        private static string GetMessage(ColorConversion.SegmentKind kind, string details)
        {
            switch (kind)
            {
                case ColorConversion.SegmentKind.InvalidSignature:
                    return ColorConversion.StringTable.mfx();

                case ColorConversion.SegmentKind.InvalidData:
                    if (string.IsNullOrEmpty(details))
                    {
                        return ColorConversion.StringTable.mfy();
                    }
                    return string.Format(ColorConversion.StringTable.mfz(), details);

                case ColorConversion.SegmentKind.UnsupportedData:
                    return ColorConversion.StringTable.mga();

                default:
                    return ColorConversion.StringTable.mgb();
            }
        }
    }
}
