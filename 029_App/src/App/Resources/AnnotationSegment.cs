namespace App.Resources 
{
	/// <summary>
	/// Annotation segment.
	/// </summary>
	internal class AnnotationSegment : SegmentMetadataBase, IAnnotated
	{
		// Annotation data
		byte[] annotationData;

		/// <summary>
		/// Returns and stores the array reference as given, without copying it.
		/// </summary>
		public byte[] AnnotationData
		{
			get { return this.annotationData; }
			set { this.annotationData = value; }
		}
	}
}
