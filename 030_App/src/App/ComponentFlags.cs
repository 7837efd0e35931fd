/*
 * Names each of the eight bits of a byte as a combinable flag, Flag0 lowest through Flag7 highest.
 */
using System;

using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;

namespace App
{
    [Flags]
    internal enum ComponentFlags : byte
    {
        /// <summary>
        /// None is zero, the value with no bit set.
        /// </summary>
        None = 0,
        Flag0 = 1,
        Flag1 = 1 << 1,
        Flag2 = 1 << 2,
        Flag3 = 1 << 3,
        Flag4 = 1 << 4,
        Flag5 = 1 << 5,
        Flag6 = 1 << 6,
        Flag7 = 1 << 7
    }
}
