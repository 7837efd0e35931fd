namespace App.Text
{
	/// <summary>
	/// A buffer of content stream data (the field type of PathItem; partial so that the drawing side can add to it).
	/// </summary>
	internal partial class ContentStreamBuffer
	{
	}
}
