/*
 * Names seven sensor layouts as ushort codes, listed out of numeric order.
 */
namespace RawInternal
{
    internal enum RawSensorLayout : ushort
    {
        Monochrome = 12,
        Quad = 20,
        Tiled = 29,
        Strip = 151,
        Planar = 150,
        Interleaved = 167,
        Proprietary = 3585
    }
}
