/*
 * A segment with no data, built either from a source offset and header or from encoding state;
 * both constructors only forward to the base class.
 */
namespace App.Resources 
{ 
	/// <summary>
	/// Represents a segment without data.
	/// </summary>
	internal class EndOfPageSegment : Jbig2Segment
	{
		internal EndOfPageSegment(global::Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, global::App.Resources.SegmentHeader segmentType)
			: base(source, offset, segmentType)
		{ 
		}

		internal EndOfPageSegment(global::App.Resources.Jbig2EncodingState file)
			: base(file)
		{ 
		}
	}
}
