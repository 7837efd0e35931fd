using System.Collections.Generic;
namespace App.Resources 
{
	/* 
	Segment Data:
		4		Number of values
		For each value 
			4	Value
	*/
	
	internal class UInt32ListSegment : Jbig2Segment
	{
		// Count of values
		uint count;
		// Values
		List<uint> values;

		/// <summary>
		/// Initializes a new instance of the <see cref="UInt32ListSegment"/> class.
		/// </summary>
		/// <param name="source">The source to read the segment.</param>
		/// <param name="offset">The offset of  the segment.</param>
		/// <param name="segmentType">The type of the segment.</param>
		internal UInt32ListSegment(global::Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source,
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
			// read values count
			count = this.Source.ReadUInt32();

			values = new List<uint>();

			// The count comes straight from the data and drives the loop. A count of 0 leaves an
			// empty list; values stays null until Parse runs.
			for(var i = 0; i < this.count; i++ ) // read values
				values.Add(this.Source.ReadUInt32());
		}
	}
}
