/*
 * Names four corners, BottomLeft through TopRight, as byte values 0 to 3.
 */
namespace App.Resources
{
    enum ChannelType : byte
    {
        BottomLeft = 0,
        TopLeft = 1,
        BottomRight = 2,
        TopRight = 3,
    }
}
