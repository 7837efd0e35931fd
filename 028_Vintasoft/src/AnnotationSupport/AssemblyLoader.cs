using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Vintasoft.Imaging;

namespace AnnotationSupport
{
    /// <summary>
    /// Loads the related assemblies of the current product version.
    /// </summary>
    internal class AssemblyLoader
    {
        private static readonly string firstAssemblyFullName;
        private static readonly string secondAssemblyFullName;
        private static readonly string thirdAssemblyFullName;
        private static readonly string fourthAssemblyFullName;
        private static readonly string fifthAssemblyFullName;
        private static readonly string sixthAssemblyFullName;

        private static object lockObj;
        private static Dictionary<string, System.Reflection.Assembly> dictAssemlbies;
        private static Dictionary<string, string> fileNames;

        static AssemblyLoader()
        {
            // These names use the version with its first character dropped, while
            // GetPrimaryAssemblyName and GetPrimaryVersionName use the full version.
            firstAssemblyFullName = StringTable.ReadStringAt13100Len86() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.ReadStringAt11470Len100();
            secondAssemblyFullName = StringTable.ReadStringAt9716Len78() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.ReadStringAt11470Len100();
            thirdAssemblyFullName = StringTable.ReadStringAt8250Len84() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.ReadStringAt11470Len100();
            fourthAssemblyFullName = StringTable.ReadStringAt12348Len74() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.ReadStringAt11470Len100();
            fifthAssemblyFullName = StringTable.ReadStringAt5780Len68() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.ReadStringAt11470Len100();
            sixthAssemblyFullName = StringTable.ReadStringAt4588Len84() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.ReadStringAt11470Len100();

            // The lock and the caches are created here in the static constructor, so they exist
            // before any call to LoadAssembly.
            lockObj = new object();
            dictAssemlbies = new Dictionary<string, System.Reflection.Assembly>();
            fileNames = new Dictionary<string, string>();
            // fileNames maps a short name to the full name passed to Assembly.Load. Dictionary.Add
            // throws on a duplicate key, so every short name here must be distinct or the type
            // fails to initialize.
            fileNames.Add(StringTable.ReadStringAt5044Len10(), secondAssemblyFullName);
            fileNames.Add(StringTable.ReadStringAt2832Len16(), thirdAssemblyFullName);
            fileNames.Add(StringTable.ReadStringAt1468Len6(), GetTertiaryAssemblyName());
            fileNames.Add(StringTable.ReadStringAt2472Len28(), firstAssemblyFullName);
            fileNames.Add(StringTable.ReadStringAt1704Len6(), fourthAssemblyFullName);
            fileNames.Add(StringTable.ReadStringAt1186Len10(), fifthAssemblyFullName);
            fileNames.Add(StringTable.ReadStringAt1468Len26(), sixthAssemblyFullName);
        }

        /// <summary>
        /// Returns the full name of the primary assembly.
        /// </summary>
        internal static string GetPrimaryAssemblyName()
        {
            return StringTable.ReadStringAt6688Len54() + ImagingGlobalSettings.AssemblyVersion + StringTable.ReadStringAt11470Len100();
        }

        /// <summary>
        /// Returns the versioned full name of the primary assembly.
        /// </summary>
        internal static string GetPrimaryVersionName()
        {
            return StringTable.ReadStringAt6612Len76() + ImagingGlobalSettings.AssemblyVersion + StringTable.ReadStringAt11470Len100();
        }

        /// <summary>
        /// Returns the full name of the secondary assembly.
        /// </summary>
        internal static string GetSecondaryAssemblyName()
        {
            return StringTable.ReadStringAt14238Len90() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.ReadStringAt11470Len100();
        }

        /// <summary>
        /// Returns the full name of the tertiary assembly.
        /// </summary>
        internal static string GetTertiaryAssemblyName()
        {
            return StringTable.ReadStringAt12934Len64() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.ReadStringAt11470Len100();
        }

        /// <summary>
        /// Returns the full name of the quaternary assembly.
        /// </summary>
        internal static string GetQuaternaryAssemblyName()
        {
            return StringTable.ReadStringAt11620Len72() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.ReadStringAt10264Len76();
        }

        /// <summary>
        /// Returns the full name of the quinary assembly.
        /// </summary>
        internal static string GetQuinaryAssemblyName()
        {
            return StringTable.ReadStringAt9150Len70() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.ReadStringAt11470Len100();
        }

        /// <summary>
        /// Returns the full name of the senary assembly.
        /// </summary>
        internal static string GetSenaryAssemblyName()
        {
            return StringTable.ReadStringAt7902Len78() + ImagingGlobalSettings.AssemblyVersion.Substring(1) + StringTable.ReadStringAt11470Len100();
        }

        /// <summary>
        /// Returns the assembly with the specified name, loading it if necessary.
        /// </summary>
        /// <param name="assemblyName">The short name of the assembly.</param>
        /// <returns>Assembly with the specified name, or null if the assembly cannot be loaded.</returns>
        internal static System.Reflection.Assembly LoadAssembly(string assemblyName)
        {
            // The lock makes the lookup and the Add into one step, so two threads cannot both load
            // and add the same name, which would make Add throw.
            lock (lockObj)
            {
                // if assemlby, with the specified name, is already loaded
                if (dictAssemlbies.ContainsKey(assemblyName))
                    // return the specified assembly
                    return dictAssemlbies[assemblyName];

                // get full name of the assembly to load
                string fullName = fileNames[assemblyName];
                try
                {
                    // load assembly
                    System.Reflection.Assembly asm = System.Reflection.Assembly.Load(fullName);
                    // save assembly for future extraction
                    dictAssemlbies.Add(assemblyName, asm);
                    return asm;
                }
                catch { }
                return null;
            }
        }
    }
}
