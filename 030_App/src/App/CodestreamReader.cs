/*
 * Parses JPEG 2000 codestream marker segments from an image file source into a list of Segment
 * objects. ReadSegment reads a two-byte marker, builds the matching segment type and moves the
 * position to the segment's end, returning null at the end-of-codestream marker. ReadSegments
 * reads under a lock from a given position until that null or the stream's tail, while
 * ReadSegmentsUntilMarker peeks each marker and stops before a chosen one.
 */
namespace App
{
	using System.Collections.Generic;
	using System.IO;
	using Vintasoft.Imaging.Codecs.ImageFiles;
	using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;
	using Vintasoft.Imaging.Codecs.Jpeg2000;

	internal class CodestreamReader
	{
		internal static List<Segment> ReadSegments(ImageFileSource source, ParseContext context, long position)
		{
			List<Segment> segments = new List<Segment>();
			// Locking the stream keeps the seek and the reads that follow together for callers
			// that lock the same stream.
			lock (source.Stream)
			{
				source.Position = position;
				Segment segment;
				while ((segment = ReadSegment(source, context, false)) != null)
				{
					segments.Add(segment);
					// Stops when four or fewer bytes remain, e.g. Length 100 and Position 96,
					// since no complete marker segment can follow.
					if (source.Position >= source.Length - 4)
					{
						break;
					}
				}
			}
			return segments;
		}

		internal static List<Segment> ReadSegmentsUntilMarker(ImageFileSource source, NavigationKey marker, ParseContext context)
		{
			List<Segment> segments = new List<Segment>();
			// Peeks the marker, then rewinds two bytes so ReadSegment reads it again; a zero
			// marker yields an empty list.
			NavigationKey key = (NavigationKey)source.ReadUInt16();
			source.Position -= 2L;
			if (key != 0)
			{
				// The stop marker itself is left unread, so the caller's next read starts at it.
				while (key != NavigationKey.EndOfCodestream && key != marker)
				{
					Segment segment = ReadSegment(source, context, true);
					segments.Add(segment);
					if (source.Position >= source.Length - 4)
					{
						break;
					}
					key = (NavigationKey)source.ReadUInt16();
					source.Position -= 2L;
				}
			}
			return segments;
		}

		internal static Segment ReadSegment(ImageFileSource source, ParseContext context, bool insideTile)
		{
			Segment segment = null;
			long start = source.Position;
			// Reading signed and casting to ushort keeps the bit pattern of markers above 0x7FFF.
			NavigationKey key = (NavigationKey)(ushort)source.ReadInt16();
			switch (key)
			{
			case NavigationKey.StartOfCodestream:
				if (insideTile)
				{
					throw new Jpeg2000FileException(ResourceStrings.ErrorText20);
				}
				segment = new StartOfCodestreamSegment(source, start, context);
				break;
			case NavigationKey.StartOfTilePart:
				// A tile-part marker met inside a tile is kept as an unknown segment, not parsed
				// as a nested tile part.
				if (insideTile)
				{
					segment = new UnknownSegment(source, start, key, context);
				}
				else
				{
					segment = new TilePartSegment(source, start, context);
				}
				break;
			case NavigationKey.ImageAndTileSize:
				segment = new SizeSegment(source, start, context);
				break;
			case NavigationKey.CodingStyleDefault:
				segment = new CodingStyleSegment(source, start, context);
				break;
			case NavigationKey.CodingStyleComponent:
				segment = new ComponentCodingStyleSegment(source, start, context);
				break;
			case NavigationKey.QuantizationDefault:
				segment = new QuantizationSegment(source, start, context);
				break;
			case NavigationKey.QuantizationComponent:
				segment = new QuantizationComponentSegment(source, start, context);
				break;
			case NavigationKey.PacketLengthTilePart:
				segment = new PacketLengthSegment(source, start, context);
				break;
			case NavigationKey.Comment:
				segment = new CommentSegment(source, start, context);
				break;
			case NavigationKey.TilePartLengths:
				segment = new TileLengthSegment(source, start, context);
				break;
			case NavigationKey.PackedPacketHeadersMain:
				segment = new PackedTileHeaderSegment(source, start, context);
				break;
			case NavigationKey.PackedPacketHeadersTilePart:
				segment = new PackedPacketHeaderSegment(source, start, context);
				break;
			case NavigationKey.RegionOfInterest:
				segment = new RegionOfInterestSegment(source, start, context);
				break;
			default:
				if (key == NavigationKey.EndOfCodestream)
				{
					// At end-of-codestream the position stays just past the marker's two bytes.
					return null;
				}
				segment = new UnknownSegment(source, start, key, context);
				break;
			}
			// Repositioning from the segment's length makes the next read start at the following
			// marker, however much the constructor consumed.
			source.Position = start + segment.Length;
			return segment;
		}
	}
}
