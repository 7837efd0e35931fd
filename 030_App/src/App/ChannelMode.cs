/*
 * Defines three byte-sized mode values, numbered 0 to 2.
 */
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;

namespace App
{
    internal enum ChannelMode : byte
    {
        Mode0 = 0,
        Mode1 = 1,
        Mode2 = 2
    }
}
