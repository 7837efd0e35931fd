using System.Collections.Generic;

using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace App.Resources
{
    /// <summary>
    /// Reads the segments of a JBIG2 file (ITU-T T.88, 7.2 and Annex D): in the sequential
    /// organisation each header is followed by its data, in the random-access organisation all
    /// headers come first (up to the end-of-file segment) and the data follow in the same order.
    /// </summary>
    internal static class Jbig2SegmentReader
    {
        internal static List<Jbig2Segment> ReadSegments(ImageFileSource source, FlagCode organisation)
        {
            List<Jbig2Segment> segments = new List<Jbig2Segment>();
            long position = source.Position;
            List<SegmentHeader> headers = new List<SegmentHeader>();
            long dataLength = 0;
            while (position < source.Length)
            {
                SegmentHeader header = ReadHeader(source, position);
                position += header.Length;
                // Sequential: data follow each header directly, so the segment is made at once and
                // the next header starts after its data.
                if (organisation == FlagCode.Sequential)
                {
                    segments.Add(CreateSegment(source, position, header));
                    position += header.GetDataLength();
                }
                else
                {
                    // Random access: headers are only collected here; their data come after the
                    // last header.
                    headers.Add(header);
                    dataLength += header.GetDataLength();
                    // the headers end at the end-of-file segment, or where the data of the headers read fill the rest
                    if (header.GetSegmentType() == RecordTag.EndOfFile || position + dataLength >= source.Length)
                        break;
                }
            }
            // Only the random-access organisation fills this list; its data start right after the
            // last header and follow in header order.
            foreach (SegmentHeader header in headers)
            {
                segments.Add(CreateSegment(source, position, header));
                position += header.GetDataLength();
            }
            return segments;
        }

        private static SegmentHeader ReadHeader(ImageFileSource source, long position)
        {
            try
            {
                return new SegmentHeader(source, position);
            }
            catch (System.IO.EndOfStreamException)
            {
                // A header cut off by the end of the source is reported as a corrupt file, not a
                // stream error.
                throw new Jbig2DecoderException(Jbig2DecoderExceptionState.FileIsCorrupted);
            }
        }

        private static Jbig2Segment CreateSegment(ImageFileSource source, long offset, SegmentHeader header)
        {
            // a segment whose data go past the end of the source: the file is cut
            if (header.GetDataLength() < 0 || offset + header.GetDataLength() > source.Length)
                throw new Jbig2DecoderException(Jbig2DecoderExceptionState.FileIsCorrupted);

            Jbig2Segment segment;
            switch (header.GetSegmentType())
            {
                case RecordTag.PageInformation:
                    segment = new PageInformationSegment(source, offset, header);
                    break;
                case RecordTag.EndOfPage:
                    segment = new EndOfPageSegment(source, offset, header);
                    break;
                // The intermediate, immediate and immediate lossless forms share one class.
                case RecordTag.IntermediateGenericRegion:
                case RecordTag.ImmediateGenericRegion:
                case RecordTag.ImmediateLosslessGenericRegion:
                    segment = new GenericRegionSegment(source, offset, header);
                    break;
                case RecordTag.SymbolDictionary:
                    segment = new SymbolDictionarySegment(source, offset, header);
                    break;
                case RecordTag.IntermediateTextRegion:
                case RecordTag.ImmediateTextRegion:
                case RecordTag.ImmediateLosslessTextRegion:
                    segment = new TextRegionSegment(source, offset, header);
                    break;
                case RecordTag.PatternDictionary:
                    segment = new PatternDictionarySegment(source, offset, header);
                    break;
                case RecordTag.IntermediateHalftoneRegion:
                case RecordTag.ImmediateHalftoneRegion:
                case RecordTag.ImmediateLosslessHalftoneRegion:
                    segment = new HalftoneRegionSegment(source, offset, header);
                    break;
                case RecordTag.IntermediateGenericRefinementRegion:
                case RecordTag.ImmediateGenericRefinementRegion:
                case RecordTag.ImmediateLosslessGenericRefinementRegion:
                    segment = new RefinementRegionSegment(source, offset, header);
                    break;
                case RecordTag.Tables:
                    segment = new CodeTableSegment(source, offset, header);
                    break;
                // Unknown segment types are kept as plain segments, not rejected.
                default:
                    segment = new Jbig2Segment(source, offset, header);
                    break;
            }
            // Every segment gets a new SegmentDecodingContext, so none shares decoding state with
            // another here.
            segment.ParseData(null, new SegmentDecodingContext());
            return segment;
        }
    }
}
