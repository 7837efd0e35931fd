/*
 * Makes the program load missing assemblies from a fixed subfolder of the common program files
 * folder. It does this through a singleton that, once Init has run, handles the AppDomain's
 * AssemblyResolve event for assemblies the runtime cannot locate. Current creates the instance on
 * first access, and a static flag makes Init attach the handler only once per process.
 */
using System;
using System.Reflection;
using System.IO;

namespace NETCommon.App
{
    /// <summary>
    /// Provides infrastructure rules
    /// for shared .NET component usage.
    /// </summary>
    public class CommonComponentPolicy
    {
        private static CommonComponentPolicy current = null;
        private static bool init = false;

        private CommonComponentPolicy()
        {            
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, 
            ResolveEventArgs args)
        {
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                path = Path.Combine(path, @"GalviVel");

                int pos = args.Name.IndexOf(',');
                string file = pos > 0 ? args.Name.Substring(0, pos) + ".dll" : args.Name + ".dll";
                string path2 = Path.Combine(path, file);
                return Assembly.LoadFile(path2);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Inits policy. Best to call it in program entry.
        /// </summary>
        public void Init()
        {
            if (init)
                return;

            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            init = true;
        }

        /// <summary>
        /// Gets current rules instance.
        /// </summary>
        public static CommonComponentPolicy Current
        {
            get
            {
                if (current == null)
                    current = new CommonComponentPolicy();

                return current;
            }
        }
    }
}
