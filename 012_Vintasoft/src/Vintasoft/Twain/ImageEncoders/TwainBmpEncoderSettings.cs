using System.Runtime.InteropServices;

namespace Vintasoft.Twain.ImageEncoders
{
	/// <summary>
	/// Contains options for the TwainImageEncoderBmp encoder.
	/// </summary>
	[ComVisible(true)]
	public class TwainBmpEncoderSettings : TwainImageEncoderSettings
	{
		/// <summary>
		/// The bitmap format has no options, so this type only selects the encoder.
		/// </summary>
		public TwainBmpEncoderSettings()
		{
		}
	}
}
