namespace App.Resources 
{
	/// <summary>
	/// Extension segment.
	/// </summary>
	internal class CustomAnnotationSegment : SegmentMetadataBase, IAnnotated
	{
		/// <summary>
		/// One field backs both SetData/GetData and AnnotationData, so setting either replaces the
		/// same payload.
		/// </summary>
		byte[] data;

		/// <summary>
		/// Sets the data payload of segment.
		/// </summary>
		/// <param name="value">Data payload of segment.</param>
		internal override void SetData(byte[] value)
		{ 
			this.data = value; 
		}

		/// <summary>
		/// Gets the data payload of segment.
		/// </summary>
		internal override byte[] GetData()
		{ 
			return this.data; 
		}

		public byte[] AnnotationData
		{
			get { return this.data; }
			set { this.data = value; }
		}
	}
}
