/*
 * Finds the loaded assembly whose simple name matches the one StringTable supplies and whose
 * public key token equals an expected byte array, and keeps it in a static field. The first call
 * scans every assembly in the current application domain. Later calls check the cached assembly's
 * token again and clear the cache if it no longer matches. Callers get null when no assembly
 * passes the check.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ColorConversion
{
    internal class AssemblyChecker
    {
        /// <summary>
        /// Holds the assembly that passed the token check. It is null before any match and after a
        /// cached assembly fails the check.
        /// </summary>
        private static Assembly cachedAssembly;

        internal static Assembly GetVerifiedAssembly()
        {
            byte[] expectedToken = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            if (AssemblyChecker.cachedAssembly == null)
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                int index = 0;
                while (index < assemblies.Length)
                {
                    AssemblyName name = assemblies[index].GetName();
                    if (name.Name == StringTable.GetAssemblyName())
                    {
                        byte[] token = name.GetPublicKeyToken();
                        // A missing token or one of a different length rejects at once. The method
                        // returns null without looking at any later assembly with the same name.
                        if (token == null || expectedToken.Length != token.Length)
                        {
                            return null;
                        }
                        int i = 0;
                        while (true)
                        {
                            if (i >= expectedToken.Length)
                            {
                                break;
                            }
                            if (expectedToken[i] != token[i])
                            {
                                return null;
                            }
                            i++;
                        }
                        // Cached only after every byte matches. The first assembly with the
                        // matching name ends the scan, whether it passes or not.
                        AssemblyChecker.cachedAssembly = assemblies[index];
                        break;
                    }
                    index++;
                }
            }
            else
            {
                AssemblyName cachedName = AssemblyChecker.cachedAssembly.GetName();
                // If the cached assembly's name differs from StringTable's value, the token check
                // is skipped and the cached assembly is returned unchanged.
                if (cachedName.Name == StringTable.GetAssemblyName())
                {
                    byte[] cachedToken = cachedName.GetPublicKeyToken();
                    if (cachedToken == null || expectedToken.Length != cachedToken.Length)
                    {
                        // Clearing the cache makes the next call scan the domain again.
                        AssemblyChecker.cachedAssembly = null;
                        return null;
                    }
                    int j = 0;
                    while (true)
                    {
                        if (j >= expectedToken.Length)
                        {
                            break;
                        }
                        if (expectedToken[j] != cachedToken[j])
                        {
                            AssemblyChecker.cachedAssembly = null;
                            return null;
                        }
                        j++;
                    }
                }
            }
            return AssemblyChecker.cachedAssembly;
        }

    }
}
