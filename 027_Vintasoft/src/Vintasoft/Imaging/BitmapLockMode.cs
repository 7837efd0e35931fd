namespace Vintasoft.Imaging
{
    /// <summary>
    /// Specifies how the pixels of a bitmap are locked.
    /// </summary>
    [System.Flags]
    public enum BitmapLockMode
    {
        /// <summary>Pixels are locked for reading.</summary>
        Read = 1,
        /// <summary>Pixels are locked for writing.</summary>
        Write = 2,
        /// <summary>Pixels are locked for reading and writing.</summary>
        ReadWrite = Read | Write,
        /// <summary>Pixels are written without exclusive access to the bitmap.</summary>
        NonExclusiveWrite = 4
    }
}
