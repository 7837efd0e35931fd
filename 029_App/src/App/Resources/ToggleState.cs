/*
 * Two implicitly numbered states: ToggleOff is 0 and the default, ToggleOn is 1.
 */
namespace App.Resources
{
    enum ToggleState : int
    {
        ToggleOff,
        ToggleOn,
    }
}
