namespace Licensing
{
    /// <summary>
    /// Clears what a failed activation attempt left behind once a licence is in force.
    /// </summary>
    internal static class ActivationCleaner
    {
        internal static void Clean()
        {
            LicenceManager.LastErrorInReadableForm = null;
        }
    }
}
