/*
 * Names two compression modes as ushort codes, each fitting 16 bits.
 */
namespace RawInternal
{
    internal enum RawCompressionMode : ushort
    {
        Lossless = 16385,
        Packed = 41
    }
}
