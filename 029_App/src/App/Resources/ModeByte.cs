/*
 * Six byte-backed modes numbered 0 to 5, from Or through ModeSixth.
 */
namespace App.Resources
{
    enum ModeByte : byte
    {
        Or = 0,
        And = 1,
        Xor = 2,
        Xnor = 3,
        Replace = 4,
        ModeSixth = 5,
    }
}
