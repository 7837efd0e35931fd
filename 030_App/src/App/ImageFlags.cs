/*
 * Names the eight bits of a byte as combinable flags, Bit0 being 1 up to Bit7 being 128.
 */
using System;

using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;

namespace App
{
    [Flags]
    internal enum ImageFlags : byte
    {
        None = 0,
        Bit0 = 1,
        Bit1 = 2,
        Bit2 = 4,
        Bit3 = 8,
        Bit4 = 16,
        Bit5 = 32,
        Bit6 = 64,
        Bit7 = 128,
    }
}
