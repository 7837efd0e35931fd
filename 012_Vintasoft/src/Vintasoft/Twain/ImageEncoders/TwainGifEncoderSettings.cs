/*
 * Settings for GIF encoding that add nothing to the base settings class.
 */
using System.Runtime.InteropServices;

namespace Vintasoft.Twain.ImageEncoders
{
	[ComVisible(true)]
	public class TwainGifEncoderSettings : TwainImageEncoderSettings
	{
		public TwainGifEncoderSettings()
		{
		}
	}
}
