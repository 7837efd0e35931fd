/*
 * Running checksum kept modulo 65521; the constructor delegates its setup to cac.
 */
namespace App.Strings
{
	internal sealed partial class Adler32Checksum
	{
		private const uint Modulus = 65521u;

		private uint checksum;

		internal Adler32Checksum()
		{
			this.cac();
		}
	}
}
