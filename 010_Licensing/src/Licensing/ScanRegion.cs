/*
 * Pairs a System.Drawing Rectangle with an integer Position value.
 */
using System.Drawing;

namespace Licensing
{
    class ScanRegion
    {
        internal Rectangle Rectangle { get; set; } 
        internal int Position { get; set; }
    }
}
