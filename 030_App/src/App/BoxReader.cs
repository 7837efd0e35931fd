/*
 * Parses a sequence of boxes from an ImageFileSource. Each box starts with a 32-bit size and a
 * 32-bit type. A size of 1 means a 64-bit size follows, and a size of 0 means the box runs to the
 * end of the source. ReadBox picks a box class by type, builds it from the source, start offset
 * and size, and then seeks past the box. The two ReadBoxes overloads call ReadBox repeatedly, one
 * until the source is nearly exhausted and one until a given length is covered.
 */
namespace App
{
    using System;
    using System.Collections.Generic;
    using Vintasoft.Imaging.Codecs.ImageFiles;

    internal class BoxReader
    {
        internal static List<ImageBox> ReadBoxes(ImageFileSource source)
        {
            List<ImageBox> boxes = new List<ImageBox>();
            // Reading continues only while more than 8 bytes remain; with Length 100 the loop
            // stops once Position reaches 92.
            while (source.Position < (source.Length - 8L))
            {
                boxes.Add(ReadBox(source));
            }
            return boxes;
        }

        internal static List<ImageBox> ReadBoxes(ImageFileSource source, long totalLength)
        {
            List<ImageBox> boxes = new List<ImageBox>();
            // Child lengths are added on top of a starting 8. With totalLength 40 and two 16-byte
            // boxes, offset goes 8, 24, 40, and the loop ends after two boxes.
            long offset = 8L;
            while (offset < totalLength)
            {
                ImageBox box = ReadBox(source);
                boxes.Add(box);
                offset += box.Length;
            }
            return boxes;
        }

        internal static ImageBox ReadBox(ImageFileSource source)
        {
            ImageBox box = null;
            long boxStart = source.Position;
            uint boxSize = source.ReadUInt32();
            BoxType boxType = (BoxType) source.ReadUInt32();
            // An extended size must fit in the uint used below; values of uint.MaxValue or more
            // throw NotSupportedException with ErrorText23.
            if (boxSize == 1)
            {
                ulong extendedSize = source.ReadUInt64();
                if (extendedSize >= uint.MaxValue)
                {
                    throw new NotSupportedException(ResourceStrings.ErrorText23);
                }
                boxSize = (uint) extendedSize;
            }
            // Size 0 extends the box to the end of the source; a box starting at 100 in a 500-byte
            // source gets size 400.
            if (boxSize == 0)
            {
                boxSize = (uint) (source.Length - boxStart);
            }
            // A size smaller than the header bytes already read (8, or 16 with an extended size)
            // cannot be valid and is rejected as malformed.
            if (boxSize < (source.Position - boxStart))
            {
                throw new FormatException();
            }
            switch (boxType)
            {
                case BoxType.Signature:
                {
                    box = new FileTypeBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.FileType:
                {
                    box = new MovieHeaderBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.Jp2Header:
                {
                    box = new TrackBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.ImageHeader:
                {
                    box = new MediaBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.BitsPerComponent:
                {
                    box = new HandlerBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.ColourSpecification:
                {
                    box = new MediaInfoBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.Palette:
                {
                    box = new SampleTableBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.ComponentMapping:
                {
                    box = new ChunkOffsetBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.ChannelDefinition:
                {
                    box = new SampleSizeBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.ContiguousCodestream:
                {
                    box = new SampleToChunkBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.IntellectualProperty:
                {
                    box = new DataReferenceBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.Resolution:
                {
                    box = new MetaDataBox(source, boxStart, boxSize);
                    break;
                }
                // These two type values share one class, which is also given the type so each
                // instance keeps which of the two it was.
                case BoxType.CaptureResolution:
                case BoxType.DisplayResolution:
                {
                    box = new ItemBox(source, boxStart, boxSize, boxType);
                    break;
                }
                case BoxType.Xml:
                {
                    box = new AudioSampleBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.Uuid:
                {
                    box = new VideoSampleBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.UuidInfo:
                {
                    box = new TimeToSampleBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.UuidList:
                {
                    box = new EditListBox(source, boxStart, boxSize);
                    break;
                }
                case BoxType.DataEntryUrl:
                {
                    box = new UserDataBox(source, boxStart, boxSize);
                    break;
                }
                // Unrecognized types are still wrapped, keeping their type, so the list has one
                // entry per box read.
                default:
                {
                    box = new UnknownBox(source, boxStart, boxSize, boxType);
                    break;
                }
            }
            // Seeking to start plus size makes the next read begin at the following box, whatever
            // number of bytes the constructor consumed.
            source.Position = boxStart + boxSize;
            return box;
        }


    }
}
