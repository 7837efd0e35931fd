/*
 * Four int filter modes numbered 0 to 3, from off through custom.
 */
namespace App.Resources
{
    enum FilterMode : int
    {
        FilterOff = 0,
        FilterOn = 1,
        FilterAuto = 2,
        FilterCustom = 3,
    }
}
