/*
 * Four int codes, 0 to 3, each named by a line count and a pixel count.
 */
namespace App.Resources
{
    enum ResultCode : int
    {
        ThreeLine16Pixels = 0,
        ThreeLine13Pixels = 1,
        ThreeLine10Pixels = 2,
        TwoLine10Pixels = 3,
    }
}
