namespace Licensing
{
    internal sealed partial class LicenseCache
    {
        internal static string GetCachedKey(System.Type type)
        {
            // Reads and writes lock the same SyncRoot, so they never interleave.
            lock (cache.SyncRoot)
            {
                return (string)cache[type];
            }
        }

        internal static void SetCachedKey(System.Type type, string key)
        {
            lock (cache.SyncRoot)
            {
                // Setting a key for a type replaces any earlier one.
                cache[type] = key;
            }
        }
    }
}
