using System;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// The row filters a PNG encoder may use (a bitwise mask); <see cref="None"/> is also the
    /// filter method value of the PNG header.
    /// </summary>
    [Flags]
    public enum PngFilterMethod
    {
        None = 0,
        Unfiltered = 1,
        SubFilter = 2,
        UpFilter = 4,
        PaethFilter = 8,
        Adaptive = Unfiltered | SubFilter | UpFilter | PaethFilter,
        Auto = 16
    }
}
