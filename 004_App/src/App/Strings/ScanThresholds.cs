/*
 * Holds two ratio constants, both set to 0.85.
 */
namespace App.Strings
{
    internal class ScanThresholds
    {
        internal const double PrimaryRatio = 0.85;
        internal const double SecondaryRatio = 0.85;
    }
}
