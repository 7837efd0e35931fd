using System.Runtime.InteropServices;

namespace Vintasoft.Twain.ImageEncoders
{
	/// <summary>
	/// Contains options for the TwainImageEncoderPng encoder.
	/// </summary>
	[ComVisible(true)]
	public class TwainPngEncoderSettings : TwainImageEncoderSettings
	{
		/// <summary>
		/// PNG output has no options, so this type only selects the encoder.
		/// </summary>
		public TwainPngEncoderSettings()
		{
		}
	}
}
