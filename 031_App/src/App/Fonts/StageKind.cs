/*
 * Internal enum of three stages numbered 1 to 3, so the default value 0 matches no named stage.
 */
namespace App.Fonts
{
    internal enum StageKind
    {
        Initial = 1, Running = 2, Finished = 3,
    }
}
