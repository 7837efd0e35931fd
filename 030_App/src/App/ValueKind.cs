/*
 * Defines four byte-sized kind codes, numbered 1 through 4.
 */
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;

namespace App
{
    internal enum ValueKind : byte
    {
        /// <summary>
        /// Numbering starts at 1, so default(ValueKind), which is 0, matches no member.
        /// </summary>
        Kind1 = 0x01,
        Kind2 = 0x02,
        Kind3 = 0x03,
        Kind4 = 0x04
    }
}
