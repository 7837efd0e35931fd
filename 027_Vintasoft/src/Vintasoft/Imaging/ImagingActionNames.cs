namespace Vintasoft.Imaging
{
    /// <summary>
    /// Names of the imaging actions. The texts are hidden (gaps/README.md rule 1): every member
    /// returns an empty string.
    /// </summary>
    internal static class ImagingActionNames
    {
        internal static string HasCertainColor
        {
            get { return string.Empty; }
        }
    }
}
