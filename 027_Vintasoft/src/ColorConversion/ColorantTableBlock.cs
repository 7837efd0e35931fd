/*
 * Parses a block of 12-byte records into ColorTriple values through FixedPointConverter, skipping
 * 4 bytes at Offset first and putting the source position back afterwards.
 */
using System;

namespace ColorConversion
{
    internal partial class ColorantTableBlock : TypedImageBlock
    {
        private ColorTriple[] colors;

        internal ColorantTableBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
            long offset, long length) :
            base(source, offset, length, FourCcCode.Xyz)
        { }

        protected override void Parse()
        {
            long position = Source.Position;
            Source.Position = Offset;
            Source.Position += 4L;
            // The 4 skipped bytes are not part of the records; a remainder that is not a multiple
            // of 12 would leave a partial record, so it throws, e.g. Length 28 leaves 24 bytes,
            // which gives 2 triples.
            Int32 dataLength = (Int32)Length - 4;
            if (dataLength % 12 != 0)
            {
                throw new Exception(StringTable.lgz());
            }
            Int32 count = dataLength / 12;
            colors = new ColorTriple[count];
            Byte[] buffer = new Byte[12];
            for (Int32 i = 0; i < count; i++)
            {
                Source.ReadBytes(buffer, 0, 12);
                colors[i] = FixedPointConverter.ToXyzNumber(buffer);
            }
            Source.Position = position;
            MarkParsed();
        }
    }
}
