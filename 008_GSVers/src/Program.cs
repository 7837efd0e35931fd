/*
 * Checks whether the version given as the only argument is newer than every GPL Ghostscript
 * version registered under HKLM, and reports the answer through the exit code. Main parses the
 * argument with GetVers, then compares it with each registry subkey name using CompareVers,
 * stopping at the first installed version that is equal or higher.
 */
using System;
using Microsoft.Win32;

namespace GSVers {
    static class Program {
        [STAThread]
        static void Main(string[] args) {
            // Stays true if there is not exactly one argument, the argument does not parse, the
            // key is missing or any exception occurs.
            bool newVersion = true;
            try {
                if(args.Length == 1) {
                    var vers1 = GetVers(args[0]);
                    if(vers1 != null) {
                        using(RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GPL Ghostscript")) {
                            if(key != null) {
                                foreach(string subKeyName in key.GetSubKeyNames()) {
                                    int[] vers2 = GetVers(subKeyName);
                                    // For example, argument 9.5 against subkey 9.52 gives 5 < 52
                                    // at index 1, so the installed version is newer.
                                    if(CompareVers(vers1, vers2) <= 0) {
                                        newVersion = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch {
            }
            // Exits with -1 when the argument is newer than every installed version, and 0 when
            // one is equal or higher.
            Environment.ExitCode = newVersion ? -1 : 0;
        }
        static int CompareVers(int[] vers1, int[] vers2) {
            // Compares the most significant part first, and missing parts count as 0, so 9.5
            // equals 9.5.0.0.
            for(int i = 0; i < 4; i++) {
                if(vers1[i] < vers2[i])
                    return -1;
                if(vers1[i] > vers2[i])
                    return 1;
            }
            return 0;
        }
        static int[] GetVers(string vers) {
            string[] vs = vers.Split('.');
            // Needs at least two dot-separated parts, so "9" alone gives null.
            if(vs.Length >= 2) {
                var res = new int[4];
                for(int i = 0; i < vs.Length; i++) {
                    if(!int.TryParse(vs[i], out res[i])) {
                        return null;
                    }
                }
                return res;
            }
            return null;
        }
    }
}
