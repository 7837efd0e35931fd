namespace App.Resources 
{
	// Segment whose data is not parsed
	internal class ExtensionSegment : Jbig2Segment
	{
		/// <summary>
		/// Passes source, offset and header to the base; no data is parsed here.
		/// </summary>
		internal ExtensionSegment(global::Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, global::App.Resources.SegmentHeader segmentType)
			: base(source, offset, segmentType)
		{ 
		}
	}
}
