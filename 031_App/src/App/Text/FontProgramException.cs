using System;

namespace App.Text
{
	/// <summary>
	/// The exception thrown when a font program cannot be found or read.
	/// </summary>
	internal class FontProgramException : Exception
	{
		private bool flag;

		internal FontProgramException()
		{
		}

		internal FontProgramException(string text)
			: base(text)
		{
		}

		internal FontProgramException(string text, bool flag)
			: base(text)
		{
			this.flag = flag;
		}
	}
}
