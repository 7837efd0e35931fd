using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Tests.GSVers {
    // Runs GSVers.exe as an installer does, against keys written into Mono's registry.
    public class GSVersTests {
        const string Root = @"SOFTWARE\GPL Ghostscript";

        static int Run(string installed, string arg) {
            Registry.LocalMachine.DeleteSubKeyTree(Root, false);
            using(var key = Registry.LocalMachine.CreateSubKey(Root + @"\" + installed))
                key.SetValue("GS_DLL", "gsdll32.dll");
            try {
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Path.GetDirectoryName(typeof(GSVersTests).Assembly.Location), "GSVers.exe") + "\" " + arg) {
                    UseShellExecute = false
                };
                using(var p = Process.Start(info)) {
                    p.WaitForExit();
                    return p.ExitCode;
                }
            }
            finally {
                Registry.LocalMachine.DeleteSubKeyTree(Root, false);
            }
        }

        [Theory]
        [InlineData("9.54", "9.50", 0)]     // a newer release is installed: nothing to install
        [InlineData("9.26", "9.50", 255)]   // only an older one: install (-1)
        [InlineData("9.54", "9,50", 255)]   // an argument that is no version: install (-1)
        public void ExitCodeTellsWhetherInstallIsNeeded(string installed, string arg, int exitCode) {
            Assert.Equal(exitCode, Run(installed, arg));
        }
    }
}
