/*
 * Hooks AppDomain.AssemblyResolve so that a failed assembly load can still be satisfied at run
 * time. Initialize adds the handler under a lock and then sets isInitialized, so a later call
 * returns early. The handler only helps loads that fail after Initialize has run. When the runtime
 * raises the event, OnAssemblyResolve parses the requested name and declines any name that does
 * not match the StringTable entry. For a match it reuses an assembly already loaded into the
 * domain, or else loads a file from Localizer's base directory. It writes a debug line at each
 * outcome.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Licensing
{
    static class ContractsAssemblyResolver
    {
        private const string ContractsAssemblyName = 
            "Contracts";

        /// <summary>
        /// Set from ConfigNumbers in the static constructor and again inside Initialize's locked
        /// section. When it is true, Initialize returns without subscribing, which keeps the
        /// handler from being added twice.
        /// </summary>
        private static bool isInitialized;

        /// <summary>
        /// Private lock object for Initialize, so no outside code can take the same monitor.
        /// </summary>
        private static readonly object syncRoot;

        static ContractsAssemblyResolver()
        {
            isInitialized = 
                ConfigNumbers.Get(11916) != 
                0;
            syncRoot = 
                new object();
        }

        public static void Initialize()
        {
            object 
                lockObject = 
                    syncRoot;
            
            // Monitor.Enter(object, ref bool) throws ArgumentException unless this is false on
            // entry. Afterwards it reports whether the lock was really taken, so the finally block
            // releases only a lock that is held.
            bool
                lockTaken = 
                        ConfigNumbers.Get(11904) != 
                        0;
            try
            {
                
                System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                // Checked while the lock is held, so two threads calling at once cannot both
                // subscribe. A second subscription would run the handler twice for each failed
                // load.
                if(isInitialized)
                {
                    return;
                }

                // AssemblyResolve is raised only after the runtime's normal probing has failed to
                // find an assembly.
                AppDomain.CurrentDomain.AssemblyResolve += 
                    new ResolveEventHandler(OnAssemblyResolve);
                isInitialized = 
                    ConfigNumbers.Get(11908) != 
                    0;

                Localizer.LogDebug(
                    StringTable.Get(88175));
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        private static Assembly OnAssemblyResolve(
            object
                sender,
            ResolveEventArgs
                args)
        {
            AssemblyName 
                requestedName;
            // The AssemblyName constructor throws on a malformed display name. The error is
            // logged, and null tells the runtime that this handler does not resolve the load.
            try
            {
                requestedName = 
                    new AssemblyName(args.Name);
            }
            catch(Exception ex)
            {
                Localizer.LogDebug(
                    StringTable.Get(88300) + 
                        args.Name + 
                        StringTable.Get(88405) + ex.Message);
                return null;
            }

            // Only the simple name is compared, using a comparison mode taken from ConfigNumbers.
            // Any other assembly gets null, so other handlers or the runtime's own failure take
            // over.
            if(
                !string.Equals(
                    requestedName.Name,
                    StringTable.Get(88438),
                    (StringComparison)ConfigNumbers.Get(11912)))
            {
                return null;
            }

            // RequestingAssembly can be null, for example when the load did not come from another
            // assembly's code, so a StringTable fallback stands in for its name in the log line.
            Localizer.LogDebug(
                string.Format(
                        StringTable.Get(88457), 
                        requestedName.Version) + 
                       StringTable.Get(88595) + 
                        (
                            args.RequestingAssembly?.FullName ?? 
                            StringTable.Get(88632)
                        ) + 
                    StringTable.Get(13504));
            // Searching the assemblies already loaded first avoids loading a second copy from
            // disk. A second copy would give separate, incompatible types. The match is by simple
            // name only, so the first loaded assembly with that name is returned whatever its
            // version.
            Assembly 
                loadedAssembly =
                    AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(
                    assembly => string.Equals(assembly.GetName().Name,
                            StringTable.Get(88438),
                            (StringComparison)ConfigNumbers.Get(12648)));

            if(loadedAssembly != null)
            {
                Localizer.LogDebug(
                    string.Format(
                            StringTable.Get(88651), 
                            loadedAssembly.GetName().Version));

                return loadedAssembly;
            }
            
            var assemblyPath =
                Path.Combine(
                    Localizer.GetBaseDirectory(),
                    StringTable.Get(88807));

            // A missing file is logged and declined with null rather than thrown, and the runtime
            // then reports its usual load failure.
            if(!File.Exists(assemblyPath))
            {
                Localizer.LogDebug(
                    StringTable.Get(88834) + 
                        assemblyPath + 
                        StringTable.Get(88891));
                return null;
            }

            // LoadFrom can throw on a bad or unreadable file. The exception is logged in full and
            // turned into null, so the failure does not escape from the event handler.
            try
            {
                var 
                    assembly = 
                        Assembly.LoadFrom(assemblyPath);
                Localizer.LogDebug(
                    string.Format(
                        StringTable.Get(88926), 
                        assemblyPath, 
                        assembly.GetName().Version));

                return assembly;
            }
            catch(Exception ex2)
            {
                Localizer.LogDebug(
                    string.Format(
                        StringTable.Get(89062), 
                        assemblyPath, ex2));
                return null;
            }
        }
    }
}
