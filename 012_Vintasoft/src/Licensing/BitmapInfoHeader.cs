/*
 * Mirrors the Windows BITMAPINFOHEADER layout with 2-byte packing, so it can be marshaled to and
 * from native bitmap memory.
 */
using System.Runtime.InteropServices;

namespace Licensing
{
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal class BitmapInfoHeader
	{
		internal int Size;
		internal int Width;
		internal int Height;
		internal short Planes;
		internal short BitCount;
		internal int Compression;
		internal int ImageSize;
		internal int XPelsPerMeter;
		internal int YPelsPerMeter;
		internal int ColorsUsed;
		internal int ColorsImportant;
	}
}
