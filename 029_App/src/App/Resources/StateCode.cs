namespace App.Resources
{
    /// <summary>
    /// Two int states, 0 and 1. The default value is ThreeLine13Pixels.
    /// </summary>
    enum StateCode : int
    {
        ThreeLine13Pixels = 0,
        ThreeLine10Pixels = 1,
    }
}
