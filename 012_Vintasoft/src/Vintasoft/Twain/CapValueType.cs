using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Represents a capability value type.
    /// </summary>
    public enum CapValueType : int
    {
        /// <summary>
        /// 8-bit signed integer. 
        /// </summary>
        Int8 = 0,
        /// <summary>
        /// 16-bit signed integer.
        /// </summary>
        Int16 = 1,
        /// <summary>
        /// 32-bit signed integer.
        /// </summary>
        Int32 = 2,

        /// <summary>
        /// 8-bit unsigned integer.
        /// </summary>
        UInt8 = 3,
        /// <summary>
        /// 16-bit unsigned integer.
        /// </summary>
        UInt16 = 4,
        /// <summary>
        /// 32-bit unsigned integer.
        /// </summary>
        UInt32 = 5,

        /// <summary>
        /// <b>False</b> or <b>true</b>.
        /// </summary>
        Bool = 6,

        /// <summary>
        /// Fix32.
        /// </summary>
        Fix32 = 7,

        /// <summary>
        /// Frame.
        /// </summary>
        Frame = 8,

        /// <summary>
        /// String 32 bytes long.
        /// </summary>
        Str32 = 9,

        /// <summary>
        /// String 64 bytes long.
        /// </summary>
        Str64 = 10,

        /// <summary>
        /// String 128 bytes long.
        /// </summary>
        Str128 = 11,

        /// <summary>
        /// String 255 bytes long.
        /// </summary>
        Str255 = 12,

        /// <summary>
        /// String 1024 bytes long.
        /// </summary>
        Str1024 = 13,

        /// <summary>
        /// Unicode string 512 bytes long.
        /// </summary>
        Uni512 = 14,
    }
}
