namespace App.Resources
{
    /// <summary>
    /// An int-backed two-value flag. The default of zero is Sequential.
    /// </summary>
    enum FlagCode : int
    {
        Sequential = 0,
        RandomAccess = 1,
    }
}
