using System;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// The package of the library.
    /// </summary>
    public enum SDKPackage
    {
        Reader1D,
    }
}
