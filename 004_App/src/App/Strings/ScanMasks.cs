/*
 * Holds two integer constants: a block size of 16 and a mask.
 */
namespace App.Strings
{
    internal class ScanMasks
    {
        internal const int BlockSize = 16;
        internal const int IndexMask = 131069;
    }
}
