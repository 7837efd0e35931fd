using System.Reflection;

namespace App.Text
{
    /// <summary>
    /// Loads codec plug-in assemblies by name.
    /// </summary>
    internal static class AssemblyLoader
    {
        /// <summary>
        /// Returns the assembly with the specified name, or null if it cannot be loaded.
        /// </summary>
        internal static Assembly LoadAssembly(string assemblyName)
        {
            try
            {
                return Assembly.Load(assemblyName);
            }
            catch
            {
                return null;
            }
        }
    }
}
