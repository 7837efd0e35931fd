namespace App.Resources 
{
	/// <summary>
	/// Holds one 4-byte unsigned value read by Parse. Before Parse runs, the value stays 0.
	/// </summary>
	internal class EndOfStripeSegment : Jbig2Segment
	{
		// Value read from the segment data
		uint value;

		/// <summary>
		/// Initializes a new instance of the <see cref="EndOfStripeSegment"/> class.
		/// </summary>
		/// <param name="source">The source to read the segment.</param>
		/// <param name="offset">The offset of  the segment.</param>
		/// <param name="segmentType">The type of the segment.</param>
		internal EndOfStripeSegment(global::Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
			long offset,
			global::App.Resources.SegmentHeader segmentType)
			: base(source, offset, segmentType)
		{

		}


		/// <summary>
		/// Parses the segment from source.
		/// </summary>
		protected override void Parse()
		{
			// read the value
			this.value = this.Source.ReadUInt32();
		}
	}
}
