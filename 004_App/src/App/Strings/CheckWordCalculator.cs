/*
 * Declares an internal class with no members in the App.Strings namespace.
 */
namespace App.Strings
{
    internal class CheckWordCalculator
    {
    }
}
