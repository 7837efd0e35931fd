/*
 * Names four pixel formats as ushort codes; none of them is zero.
 */
namespace RawInternal
{
    internal enum RawPixelFormat : ushort
    {
        Gray8 = 1,
        Rgb24 = 7,
        Rgba32 = 8,
        Custom = 34892
    }
}
