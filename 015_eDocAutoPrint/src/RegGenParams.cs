/*
 * Holds one printer's profile names and two registry values: the current profile and whether a
 * profile may be selected. LoadReg fills the names from the profiles folder and reads both values
 * from HKCU under regPath\argPrinterAlt, and SaveReg writes them back to the same key.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Printing;
using Microsoft.Win32;
using eDocAutoPrint.Properties;
using qPrint;

namespace eDocAutoPrint
{
    // To save in registry
    public class RegGenParams
    {
        public List<string> profilesNames;
        public string currentProfile = MyUtils.defaultProfileName;
        public bool bAllowSelectProfile;

        /// <summary>
        /// The list always ends up holding only the default profile name; the argument falls back
        /// to the default when empty but is not added.
        /// </summary>
        public void CreateDefaultProfile(string profileName)
        {
            if (profileName.Length == 0) profileName = MyUtils.defaultProfileName;
            this.profilesNames = new List<string>();
            this.profilesNames.Add( MyUtils.defaultProfileName );
        }

        public void LoadReg()
        {
            string prefPath = MyUtils.regPath + "\\" + MyUtils.argPrinterAlt;

            // The profiles folder set in MyUtils is used when non-empty; otherwise the folder for
            // argPrinterAlt is used.
            this.profilesNames = MyUtils.GetProfilesNames( MyUtils.profilesFolder.Length > 0 ? MyUtils.profilesFolder : MyUtils.ProfilesFolder(MyUtils.argPrinterAlt) );

            try
            {

                using (RegistryKey prnKey = Registry.CurrentUser.OpenSubKey(prefPath))
                {
                    // Without the key, currentProfile and bAllowSelectProfile keep their earlier
                    // values.
                    if (prnKey != null)
                    {
                        int iVal = 0;

                        this.currentProfile = (string)prnKey.GetValue("current-profile", MyUtils.defaultProfileName);
                        // The value must be a DWORD. Any other type makes the cast throw, and the
                        // catch then leaves bAllowSelectProfile unchanged while currentProfile has
                        // already been read.
                        iVal = (int)prnKey.GetValue("allow-select-profile", 0);

                        this.bAllowSelectProfile = (iVal == 0) ? false : true;

                        prnKey.Close();
                    }
                }
            }
            catch { }
        }
        public void SaveReg()
        {
            string prefPath = MyUtils.regPath + "\\" + MyUtils.argPrinterAlt;
            try
            {
                // CreateSubKey opens the key or creates it, so the first save makes it; the flag
                // is stored as DWORD 1 or 0.
                using (RegistryKey prnKey = Registry.CurrentUser.CreateSubKey(prefPath))
                {
                    if (prnKey != null)
                    {
                        prnKey.SetValue("current-profile", this.currentProfile);
                        prnKey.SetValue("allow-select-profile", this.bAllowSelectProfile ? 1 : 0);

                        prnKey.Close();
                    }
                }
            }
            catch { }
        }
    }
}
