namespace ColorConversion
{
	using System.Text;

	/// <summary>
	/// The comment text of a <b>COM</b> segment, one byte a character.
	/// </summary>
	internal partial class CommentSegment
	{
		[System.Runtime.CompilerServices.SpecialName]
		internal byte[] GetPayload()
		{
			if (payload == null)
				payload = new byte[0];
			return payload;
		}

		internal string GetText()
		{
			return text;
		}

		internal void SetData(string value)
		{
			text = value ?? string.Empty;
			payload = new byte[text.Length];
			for (int i = 0; i < text.Length; i++)
				payload[i] = (byte)text[i];
		}
	}
}
