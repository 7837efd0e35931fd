/*
 * Declares flag, state and direction enums and two sequential Unicode structs, which marshal an
 * interface pointer and a fixed-length name to and from native memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

using Vintasoft.Imaging;

namespace Interop
{
    [Flags]
    internal enum ObjectFlags : uint
    {
        Bit0 = 0x00000001,
        Bit1 = 2,
        Bit2 = 0x00000004,
        Bit3 = 8, 
        Bit4 = 0x00000010,
        Bit5 = 0x00000020,
        Bit6 = 0x00000040,
        Bit7 = 0x00000080,
        Bit8 = 0x00000100,
        Bit9 = 0x00000200,
        Bit10 = 0x00000400,

        Bit11 = 0x00000800,
        Bit12 = 0x00001000,
        Bit13 = 0x00002000,

        Bit14 = 0x00004000,
        Bit15 = 0x00008000,
        Bit16 = 0x00010000,
        Bit17 = 0x00020000,
        Bit18 = 0x00040000,

        Bit19 = 0x00080000,

        /// <summary>
        /// Combined masks: 3 is Bit0|Bit1 (1+2), 21 is Bit0|Bit2|Bit4 (1+4+16), and 23 adds Bit1
        /// (1+2+4+16).
        /// </summary>
        LowTwoBits = 3,
        BitsZeroTwoFour = 21,
        BitsZeroOneTwoFour = 23
    }

    /// <summary>
    /// Sequential layout keeps the fields in declaration order, so reordering them changes the
    /// marshaled memory layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct FilterInfo
    {
        [MarshalAs(UnmanagedType.Interface)]
        IBaseFilter filter;

        FilterState state;
        /// <summary>
        /// Marshaled inline as a fixed buffer of 128 UTF-16 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        internal string achName;
    }
 
    internal enum FilterState
    {
        Inactive = 0,
        Active = 1
    }    
    
    internal enum PinDirection
    {
        Input = 0,
        Output = 1,
        Both = 2
    }

    /// <summary>
    /// The Unicode charset makes the name marshal as wide characters, two bytes each.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct PinInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        internal string pinName;

        [MarshalAs(UnmanagedType.Interface)]
        private IFilterCollection filterCollection;
    }
}
