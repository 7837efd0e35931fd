/*
 * Maps component keys to versioned assembly names, loads each named assembly on demand and caches
 * it. Each name joins three parts: a StringTable prefix, the current AssemblyVersion with its
 * first character dropped, and a shared StringTable suffix. Because of that, the first use of this
 * class also triggers the lazy version read in ImagingGlobalSettings. Static field initializers
 * run before the static constructor, so the six names are ready when it fills the key-to-name
 * table. GetAssembly turns a key into a name through that table, then loads or reuses the assembly
 * under one lock.
 */
namespace ColorConversion
{
    using System.Collections.Generic;
    using System.Reflection;
    using Vintasoft.Imaging;

    internal partial class AssemblyResolver
    {
        /// <summary>
        /// Substring(1) removes only the first character of the version text. The other five names
        /// follow the same pattern with a different prefix.
        /// </summary>
        private static readonly string assemblyName1 = StringTable.mgm() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.mge();
        private static readonly string assemblyName2 = StringTable.mgn() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.mge();
        private static readonly string assemblyName3 = StringTable.mgo() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.mge();
        private static readonly string assemblyName4 = StringTable.mgp() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.mge();
        private static readonly string assemblyName5 = StringTable.mgq() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.mge();
        private static readonly string assemblyName6 = StringTable.mgr() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.mge();
        /// <summary>
        /// Guards loadedAssemblies, because a Dictionary gives no protection against concurrent
        /// writes.
        /// </summary>
        private static object syncRoot = new object();
        /// <summary>
        /// Keyed by assembly name rather than by component key, so two keys that map to the same
        /// name share one load.
        /// </summary>
        private static Dictionary<string, Assembly> loadedAssemblies = new Dictionary<string, Assembly>();
        private static Dictionary<string, string> assemblyNames;

        static AssemblyResolver()
        {
            // Add throws on a repeated key. Inside a static constructor that would make every
            // later use of the class fail with TypeInitializationException, so each StringTable
            // key here must differ.
            assemblyNames = new Dictionary<string, string>();
            assemblyNames.Add(StringTable.mde(), assemblyName2);
            assemblyNames.Add(StringTable.laa(), assemblyName3);
            // This entry is computed by calling GetImagingVersion rather than read from a cached
            // field like the others.
            assemblyNames.Add(StringTable.mda(), GetImagingVersion());
            assemblyNames.Add(StringTable.mgs(), assemblyName1);
            assemblyNames.Add(StringTable.mct(), assemblyName4);
            assemblyNames.Add(StringTable.mch(), assemblyName5);
            assemblyNames.Add(StringTable.mgt(), assemblyName6);
        }

        internal static string GetFullVersion()
        {
            // Unlike the other builders, keeps the whole version, including its first character,
            // and uses its own prefix.
            return StringTable.mgk() + ImagingGlobalSettings.AssemblyVersion + StringTable.mge();
        }

        internal static string GetCoreVersion()
        {
            return StringTable.mgf() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.mge();
        }

        internal static string GetImagingVersion()
        {
            return StringTable.mgd() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.mge();
        }

        /// <summary>
        /// Loads (once) the companion assembly of the named component; null for an unknown name.
        /// </summary>
        internal static Assembly GetAssembly(string name)
        {
            string assemblyName;
            // Unknown keys return null before the lock is taken, so they cause no contention.
            if (!assemblyNames.TryGetValue(name, out assemblyName))
                return null;
            lock (syncRoot)
            {
                Assembly assembly;
                if (!loadedAssemblies.TryGetValue(assemblyName, out assembly))
                {
                    // If Assembly.Load throws, the exception propagates and nothing is cached, so
                    // the next call for the same key tries again.
                    assembly = Assembly.Load(assemblyName);
                    loadedAssemblies.Add(assemblyName, assembly);
                }
                return assembly;
            }
        }
    }
}
