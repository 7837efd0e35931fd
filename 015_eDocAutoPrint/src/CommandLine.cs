/*
 * Runs as a printer plugin executable. Main reads slash-style switches with GetParam and then does
 * one of three things: it removes the plugin's INI file, installs it into the Plugins folder of
 * every printer whose WMI driver name matches, or loads the registry profile settings and prints
 * the files it was given. Install and remove use a Port from PortFactory, walk printers by 1-based
 * index and filter them with IsEDocPrintPro before GetIniPath builds each INI path. Printing
 * requires Test to pass. When the profile allows selection, the PluginSettings dialog must also
 * close with button 1. Each existing file under the /FOLDER directory is then sent to QuickPrint
 * as an encrypted path. MyUtils holds the static state Main fills in (argPrinter, argPrinterAlt,
 * profilesFolder) and the helpers that map profile names to XML files in that folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using qPrint;
using System.Security.Cryptography;
using eDocPort32;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Threading;
using System.Globalization;
using Microsoft.Win32;
using eDocAutoPrint;
using System.Management;
using System.Text;
using System.Configuration.Install;
using System.Xml.Serialization;

namespace eDocAutoPrint
{
    static class Program
    {
        public static string pluginName = "eDocAutoPrint";
        public static string msgTitle = "eDoc Plugin AutoPrint";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Both handlers only show a message box: a non-UI unhandled exception shows its full
            // ToString text, and a UI thread exception shows only its message.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // our code starts here
            bool cfgonly = false;
            string[] files = null;
            string prnname = "";
            string folder = "";

            bool install = false;
            bool remove = false;

            // These defaults apply when the switch is absent. InstallPlugin shows its success
            // message only for silentPlugin != 1 and uiLevel > 2, so these defaults show it.
            int silentPlugin = 0;
            int uiLevel = 5;

            IntPtr parentHandle = IntPtr.Zero;

            string uiLang = "";

            // get command line arguments
            foreach (string arg in args)
            {
                string res;

                // Each argument is tested against the switches in this order, and continue makes
                // the first prefix match win; for example "/CONFIGX" also counts as /CONFIG.
                // Arguments matching no switch are ignored.
                res = GetParam(arg, "/SILENTPLUGIN=");
                if (res != null)
                {
                    // A bare "/SILENTPLUGIN=" counts as 0. TryParse also writes 0 for non-numeric
                    // text, so "/SILENTPLUGIN=yes" gives 0.
                    if (res == "")
                        res = "0";

                    silentPlugin = 0;
                    try { Int32.TryParse(res, out silentPlugin); }
                    catch { }

                    continue;
                }

                res = GetParam(arg, "/UILEVEL=");

                if (res != null)
                {
                    // An empty value restores the default 5. A non-numeric value such as "abc"
                    // leaves uiLevel at 0, because TryParse writes 0 on failure.
                    if (res == "")
                        res = "5";
                    try { Int32.TryParse(res, out uiLevel); }
                    catch { }
                    continue;
                }

                res = GetParam(arg, "/CONFIG");
                if (res != null)
                {
                    cfgonly = true;
                    continue;
                }

                res = GetParam(arg, "/INSTALL");
                if (res != null)
                {
                    install = true;
                    continue;
                }

                res = GetParam(arg, "/REMOVE");
                if (res != null)
                {
                    remove = true;
                    continue;
                }

                res = GetParam(arg, "/PARENTHWND=");
                if (res != null)
                {
                    long l = 0;

                    // The value is parsed as 64-bit so any handle value fits; non-numeric text
                    // gives IntPtr.Zero.
                    Int64.TryParse(res, out l);
                    parentHandle = new IntPtr(l);

                    continue;
                }

                res = GetParam(arg, "/PRINTER=");
                if (res != null)
                {
                    MyUtils.argPrinter = res;
                    // The alternate name has file-name-invalid characters replaced by '_'. It is
                    // the one that later names the per-printer profiles folder.
                    MyUtils.argPrinterAlt = MyUtils.GetPrinterAltName(res);
                    continue;
                }

				// /JOBID= and /CHAIN= are matched only so they are consumed; their values are
				// discarded.
				res = GetParam(arg, "/JOBID=");
                if (res != null)
                    continue;
                
                res = GetParam(arg, "/FOLDER=");
                if (res != null)
                {
                    folder = res;
                    continue;
                    
                }

                res = GetParam(arg, "/NAME=");
                if (res != null)
                {
					prnname = res;
					continue;
                }

                res = GetParam(arg, "/CHAIN=");
                if (res != null)
                    continue;

                res = GetParam(arg, "/FILES=");
                if (res != null)
                {
                    // Names are separated by '|', so "/FILES=a.pdf|b.pdf" yields two entries, each
                    // later joined to the /FOLDER value.
                    files = res.Split(MyUtils.splitChars);
                    continue;
                }

                res = GetParam(arg, "/LANG=");
                if (res != null)
                {
                    uiLang = res;
                    continue;
                }
            }

            // set locale
            if (uiLang.ToLower() == "de")
            {
                // An explicit de or en sets both cultures, so formatting and resource strings both
                // follow the choice.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            }
            else if (uiLang.ToLower() == "en")
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            }
            else if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                // Without an explicit /LANG, only uiLang is derived from the current UI culture;
                // the thread cultures are left as they are.
                uiLang = "de";
            }
            else
            {
                uiLang = "en";
            }

            // create default plugin name
			if (prnname.Length == 0)
				prnname = "AutoPrint";
            
            // initialize profiles folder
            MyUtils.profilesFolder = MyUtils.ProfilesFolder(MyUtils.argPrinterAlt);

            // remove plugin
            if (remove)
            {
                // Removal and installation run before any registry or Test work, and both end the
                // process.
                RemovePlugin(prnname);
                return;
            }

            // install plugin
            if (install)
            {
                InstallPlugin(silentPlugin, uiLevel, prnname);
                return;
            }

            // get current profile
            RegGenParams regParams = new RegGenParams();
            // LoadReg fills the profile names and current profile. A null name list is handled by
            // creating and saving a default profile.
            regParams.LoadReg();

            if (regParams.profilesNames == null)
            {
                regParams.CreateDefaultProfile(MyUtils.defaultProfileName);
                regParams.currentProfile = MyUtils.defaultProfileName;
                regParams.SaveReg();
            }

            // An empty current profile falls back to the default name without being saved.
            if (regParams.currentProfile == "")
                regParams.currentProfile = MyUtils.defaultProfileName;

            // if only configuration
            if (cfgonly)
            {
                // Configuration mode opens the settings form directly, skips the Test check and
                // never prints.
                Application.Run(new PluginSettings(new ForeWnd(), regParams, true));
                return;
            }

            // test license
            if (!Test())
            {
                // Printing stops here, after showing LicInvalid, whenever Test returns false.
                MessageBox.Show(Properties.Resources.LicInvalid);
                return;
            }

            // if allow select profile
            if (regParams.bAllowSelectProfile)
            {
                PluginSettings frmSettings = new PluginSettings(new ForeWnd(), regParams, false);
                Application.Run(frmSettings);
                // Only lastButton 1 continues to printing; any other way of closing the selector
                // ends the run.
                if (frmSettings.lastButton != 1)
                    return;
            }

            // printing logic starts here
            if (files == null)
                return;

            if (folder == null)
                return;

            // Load XML profile
            LoadXml(MyUtils.GetProfileXmlPath(regParams.currentProfile, false));

            // print pdf files
            string errors = "";

            // Missing files are skipped silently. Print failures are collected so one bad file
            // does not stop the rest, and all messages are shown together at the end.
            foreach (string file in files)
            {
                // The parts are joined with a literal backslash: /FOLDER=C:\in and a.pdf give
                // C:\in\a.pdf, while a folder ending in a backslash gives a doubled one.
                string path = folder + "\\" + file;

                if (File.Exists(path))
                {
                    // A new QuickPrint is created for each file, named from the plugin title and
                    // the current profile, e.g. <pluginTitle>_<Default> for the default profile.
                    QuickPrint printer = new QuickPrint(Properties.Resources.pluginTitle + "_" + regParams.currentProfile);

                    try
                    {
                        // The path is handed over encrypted by EncryptText with a fixed
                        // passphrase, not as plain text.
                        printer.Print(EncryptText(path, "aofy54gbsu"));
                    }

                    catch (Exception ex)
                    {
                        errors += path + ": " + ex.Message + "\r\n";
                    }
                }
            }

            if (errors.Trim().Length > 0)
                MessageBox.Show(errors);
        }

        // exceptions handlers
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.ExceptionObject.ToString());
        }
        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes of plainText with Rijndael in CBC mode and default padding,
        /// then returns the ciphertext as Base64. The 32-byte key comes from passPhrase via
        /// PasswordDeriveBytes without salt, and the 16-byte IV is fixed. Key and IV depend only on
        /// the passphrase, so the same text and passphrase always give the same output.
        /// </summary>
        internal static string EncryptText(string plainText, string passPhrase)
        {
            byte[] InitVectorBytes = System.Text.Encoding.UTF8.GetBytes("soct5s4flo92sbna");
            byte[] PlainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            byte[] KeyBytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(32);
            RijndaelManaged symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            ICryptoTransform Encryptor = symmetricKey.CreateEncryptor(KeyBytes, InitVectorBytes);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(PlainTextBytes, 0, PlainTextBytes.Length);
            // FlushFinalBlock writes the padded last block; reading memoryStream before this call
            // would lose it.
            cryptoStream.FlushFinalBlock();
            byte[] CipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            return Convert.ToBase64String(CipherTextBytes);
        }

        /// <summary>
        /// Returns null when the file is missing. Otherwise it returns one PrinterXMLNode for each
        /// child element of the root that has a non-empty Name attribute; unnamed elements are
        /// skipped.
        /// </summary>
        private static List<PrinterXMLNode> LoadXml(string xmlPath)
        {
            if (!File.Exists(xmlPath))
                return null;

            List<PrinterXMLNode> nodesList = new List<PrinterXMLNode>();

            XmlDocument xml = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the profile file are not
            // fetched.
            xml.XmlResolver = null;
            xml.Load(xmlPath);

            foreach (XmlElement xmlElement in xml.DocumentElement.ChildNodes)
            {
                PrinterXMLNode node = new PrinterXMLNode();

                string name = "";

                if (xmlElement.HasAttribute("Name") && xmlElement.Attributes["Name"].Value != null)
                    name = xmlElement.Attributes["Name"].Value;

                if (name == "")
                    continue;

                nodesList.Add(node);
            }

            return nodesList;
        }

        /// <summary>
        /// Returns true when a Win32_Printer whose name ends with prn reports the expected
        /// DriverName, and always returns true on Unix. No match, or any exception from the WMI
        /// query, yields false.
        /// </summary>
        public static bool IsEDocPrintPro(string prn)
        {
            // Backslashes and single quotes are escaped for the WQL string literal, so Office\PDF
            // becomes Office\\PDF. The leading % in LIKE matches any name ending with it.
            string qPrinter = (prn ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
            string query = string.Format("SELECT * from Win32_Printer WHERE Name LIKE '%{0}'", qPrinter);
            // WMI is not there under Mono on Linux: the port names only printers of its own driver.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                return true;
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                foreach (ManagementObject item in searcher.Get())
                {
                    foreach(PropertyData prop in item.Properties)
                    if (prop.Name == "DriverName" && prop.Value.ToString() == "eDocPrintPro") // eDocPrintPro
                        return true;
                }
            }
            catch { ; }

            return false;
        }

        /// <summary>
        /// Writes a [Params] INI that registers this executable as a pdf plugin with a UI into the
        /// Plugins folder of each printer passing IsEDocPrintPro.
        /// </summary>
        public static void InstallPlugin(int silentPlugin, int uiLevel, string name)
        {
            List<string> errorExceptions = new List<string>();

            Port ePort = null;
            try { ePort = PortFactory.Create(); }
            catch { ; }

            if(ePort == null)
            {
                MessageBox.Show(ForeWnd.MessageOwner, Properties.Resources.invalidDriver, Properties.Resources.messageBoxTitle);
                return;
            }

            short cPrns = ePort.GetPrintersCount();

            // count of printers == 0
            if (cPrns == 0)
            {
                MessageBox.Show(ForeWnd.MessageOwner, Properties.Resources.missingEDoc, Properties.Resources.messageBoxTitle);
                return;
            }

            // building list of eDocPrintPro printers
            List<string> prnNames = new List<string>();
            for (short i = 0; i < cPrns; i++)
            {
                // Port indexes are 1-based, hence i + 1; for cPrns 3 the indexes 1, 2 and 3 are
                // read.
                string prnName = ePort.GetPrinterNameFromIndex((short)(i + 1));
                if (IsEDocPrintPro(prnName))
                    prnNames.Add(prnName);
            }
            
            // Install the plugin into eDoc(es)
            bool hasErrors = false;
            foreach (string prnName in prnNames)
            {
                List<string> ini = new List<string>();

                string sPath = GetIniPath(ePort, prnName, name);
                
                string sExePath = Application.ExecutablePath;

                ini.Add("[Params]");
                ini.Add("Description=" + eDocAutoPrint.Properties.Resources.PluginDescription);
                ini.Add("Type=exe");
                ini.Add("Path=" + sExePath);
                ini.Add("Extensions=pdf");
                ini.Add("HasUI=yes");

                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(sPath));
                    // Creating the directory first lets the write succeed where the Plugins folder
                    // does not exist yet; an existing INI of the same name is overwritten.
                    File.WriteAllLines(sPath, ini.ToArray());
                }

                catch (Exception ex)
                {
                    hasErrors = true;
                    errorExceptions.Add(ex.Message);
                }
            }

            // Show errors (if any)
            if (hasErrors)
            {
                // Only the first error is shown, even when several printers failed.
                if (errorExceptions.Count > 0)
                    MessageBox.Show(ForeWnd.MessageOwner, errorExceptions[0], Properties.Resources.messageBoxTitle);
            }
            else
            {
                // Success is also reported when no printer passed the driver check, since then
                // nothing failed. /SILENTPLUGIN=1 or /UILEVEL of at most 2 suppresses the message.
                if (silentPlugin != 1 && uiLevel > 2)
                MessageBox.Show(ForeWnd.MessageOwner, Properties.Resources.NonSilentPluginMsg, Properties.Resources.pluginTitle);
            }
        }

        /// <summary>
        /// Deletes the named INI from the Plugins folder of every matching printer. Having no
        /// printers, or a failed delete, ends quietly with no message.
        /// </summary>
        static void RemovePlugin(string name)
        {
			if (name.Length == 0)
				name = "AutoPrint";
            
            Port ePort = null;
            try { ePort = PortFactory.Create(); }
            catch { ; }

            if(ePort == null)
            {
                MessageBox.Show(ForeWnd.MessageOwner, Properties.Resources.invalidDriver, Properties.Resources.messageBoxTitle);
                return;
            }
            
            short cPrns = ePort.GetPrintersCount();
            if (cPrns == 0)
                return;
           
            // Uninstall plugin from eDoc(es)
            for (short i = 0; i < cPrns; i++)
            {
                string prnName = ePort.GetPrinterNameFromIndex((short)(i + 1));

                if (IsEDocPrintPro(prnName))
                {
                    string sPath = GetIniPath(ePort, prnName, name);
                    if (File.Exists(sPath))
                    {
                        try { File.Delete(sPath); }
                        catch { ; }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the GalviVel path next to the entry assembly, e.g. C:\App\GalviVel for an
        /// executable in C:\App.
        /// </summary>
        static string GetGalviVel()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location).TrimEnd(new char[] { '\\' }), "GalviVel");
        }

        /// <summary>
        /// For install folder C:\Drv\ and name AutoPrint, this returns
        /// C:\Drv\Plugins\AutoPrint.ini. Trailing backslashes are trimmed so the separator is not
        /// doubled, and an empty name falls back to AutoPrint, the same default Main uses.
        /// </summary>
        static string GetIniPath(Port ePort, string prnName, string name)
        {
            string folder = ePort.GetInstallFolder(prnName);

			if(name.Length == 0)
				name = "AutoPrint";
            
            return folder.TrimEnd(new char[] { '\\' }) + "\\Plugins\\" + name  + ".ini";
        }

        static string GetPath()
        {
            // Returns the local file path of the executing assembly itself, not its directory,
            // taken from its CodeBase URI.
            Uri uriCodeBase = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase);
            string strDirPath = uriCodeBase.LocalPath;
            return strDirPath;
        }

        /// <summary>
        /// Builds an m1.M1 with fixed arguments and returns true only when its V() value is 2 or 3.
        /// If construction or V() throws, v stays 0 and the result is false.
        /// </summary>
        static bool Test()
        {
            m1.M1 m = null;
            try { m = new m1.M1("2AP", 0, 4); }
            catch { ; }

            int v = 0;

            try
            {
                v = (int)m.V();
            }
            catch { ; }


            return (v == 2 || v == 3);
        }

        /// <summary>
        /// Case-insensitive prefix match. It returns null when arg does not start with param, ""
        /// when arg is exactly param, and otherwise the rest of the original arg with case kept and
        /// double quotes trimmed from both ends. For example, /printer="My PDF" against /PRINTER=
        /// gives My PDF. param must already be upper case, because only arg is upper-cased.
        /// </summary>
        static string GetParam(string arg, string param)
        {
            string uarg = arg.ToUpper();

            if (uarg.Length < param.Length || uarg.Substring(0, param.Length) != param)
                return null;
            else
            {
                if (uarg.Length == param.Length)
                    return "";

                return arg.Substring(param.Length).Trim(new char[] { '"' });
            }
        }
    }

    /// <summary>
    /// Static state shared with Main and the forms. profilesFolder must be set, as Main does from
    /// argPrinterAlt, before GetProfileXmlPath builds any path.
    /// </summary>
    public class MyUtils
    {
        /// <summary>
        /// GetProfileXmlPath trims the angle brackets, so this profile maps to Default.xml.
        /// GetProfilesNames maps a default.xml file back to this name.
        /// </summary>
        public static string defaultProfileName = "<Default>";

        public static char[] splitChars = new char[] { '|' };
        public static char[] invalidProfileChars = new char[] { '<', '>' };

        public static string argPrinter = "";
        public static string argPrinterAlt = "";

        public static string regPath = "SOFTWARE\\May Computer\\eDocPrintPro\\AutoPrint";
        public static string profilesFolder = "";

        /// <summary>
        /// Upper-cases both strings and compares them char by char after checking lengths, so
        /// AutoPrint equals AUTOPRINT but not AutoPrint2. Neither argument may be null.
        /// </summary>
        public static bool StringsAreEquals(string ps1, string ps2)
        {
            if (ps1.Length == 0 && ps2.Length == 0)
                return true;

            if (ps1.Length != ps2.Length)
                return false;

            string s1 = ps1, s2 = ps2;

            s1 = s1.ToUpper();
            s2 = s2.ToUpper();

            for (int i = 0; i < s1.Length; i++)
            {
                if (s1[i] != s2[i])
                    return false;
            }

            return true;
        }

        public static byte[] StrToByteArray(string str)
        {
            return new System.Text.UTF8Encoding().GetBytes(str);
        }
        
        public static void WriteToLog(string msg)
        {
        }
        
        /// <summary>
        /// Builds &lt;esfFolder&gt;\AutoPrint\&lt;printer&gt; from the printer's layout page and
        /// creates each level, so D:\esf and PDF give D:\esf\AutoPrint\PDF. If no port can be
        /// created, it shows the driver message and returns "". A missing layout page returns ""
        /// silently, and exceptions are swallowed.
        /// </summary>
        public static string ProfilesFolder(string printer)
        {
            string sfolder = "";
            
            Port ePort = null;
            try { ePort = PortFactory.Create(); }
            catch { ; }

            if(ePort == null)
            {
                MessageBox.Show(ForeWnd.MessageOwner, Properties.Resources.invalidDriver, Properties.Resources.messageBoxTitle);
                return "";
            }
            
            try
            {
                ePort = PortFactory.Create();
                if (ePort == null)
                    return "";
                
                LayoutPage lPage = ePort.GetLayoutPage(printer);
                if (lPage == null)
                    return "";

                // ReadSettings must run before esfFolder is read.
                lPage.ReadSettings();

                sfolder = lPage.esfFolder + "\\AutoPrint";
                if (!Directory.Exists(sfolder))
                    Directory.CreateDirectory(sfolder);

                sfolder = sfolder + "\\" + printer;
                if (!Directory.Exists(sfolder))
                    Directory.CreateDirectory(sfolder);
            }
            catch {; }

            return sfolder;
        }

        /// <summary>
        /// Lists the *.xml files directly in prfFolder as profile names, so Invoices.xml becomes
        /// Invoices. A default.xml in any letter case is put first as defaultProfileName. Returns
        /// null, not an empty list, when there are no files.
        /// </summary>
        public static List<string> GetProfilesNames(string prfFolder)
        {
            string profilesMask = "*.xml";
            
            DirectoryInfo di = new DirectoryInfo(prfFolder);
            FileInfo[] fi = di.GetFiles(profilesMask, SearchOption.TopDirectoryOnly);

            if (fi.Length == 0)
                return null;
            
            List<string> profilesList = new List<string>();
            foreach (FileInfo f in fi)
            {
                string name = f.Name;
                name = name.Remove(name.Length - 4); // removing '.xml'

                if(MyUtils.StringsAreEquals(name, "default"))
                    profilesList.Insert(0, defaultProfileName);
                else
					profilesList.Add(name);
            }

            return profilesList;
        }

        /// <summary>
        /// Only &lt; and &gt; at the ends of the name are trimmed, so &lt;Default&gt; gives
        /// &lt;profilesFolder&gt;\Default.xml. With bVerify false the path is returned even when
        /// the file is missing; with true, a missing file gives "".
        /// </summary>
        public static string GetProfileXmlPath(string prfName, bool bVerify)
        {
            string path = MyUtils.profilesFolder + "\\" + prfName.Trim(MyUtils.invalidProfileChars) + ".xml";

            if (!bVerify)
                return path;

            if (File.Exists(path))
                return path;

            return "";
        }

        /// <summary>
        /// Replaces every file-name-invalid character with '_' so the printer name can name a
        /// folder; \\srv\PDF becomes __srv_PDF. A name with no invalid characters is returned
        /// unchanged.
        /// </summary>
        public static string GetPrinterAltName(string printerName)
        {
            string result = printerName;

            // get invalid chars
            char[] invalidChars = Path.GetInvalidFileNameChars();

            if (printerName.LastIndexOfAny(invalidChars) >= 0)
            {
                // replace them by '_'
                foreach (char ch in invalidChars) // cleaning the file name
                    result = result.Replace(ch, '_');
            }

            return result;
        }

        /// <summary>
        /// Cleans the file name and the directory part separately, each with its own
        /// invalid-character set, then rejoins them with one backslash; C:\out\a*b.pdf becomes
        /// C:\out\a_b.pdf.
        /// </summary>
        public static string GetCorrectPath(string path)
        {
            string fileName = Path.GetFileName(path);

            char[] invalidFileChars = Path.GetInvalidFileNameChars();

            // replacing disallowed file symbols
            if (fileName.LastIndexOfAny(invalidFileChars) >= 0)
            {
                foreach (char ch in invalidFileChars) // cleaning the file name
                    fileName = fileName.Replace(ch, '_');
            }

            char[] invalidPathChars = Path.GetInvalidPathChars();

            string pathName;

            // replacing disallowed path symbols
            pathName = Path.GetDirectoryName(path);
            if (pathName.LastIndexOfAny(invalidPathChars) >= 0)
            {
                foreach (char ch in invalidPathChars) // cleaning the file name
                    pathName = pathName.Replace(ch, '_');
            }

            // Trimming the trailing backslash keeps a root such as C:\ from getting a doubled
            // separator, so C:\a.pdf comes back unchanged.
            pathName = pathName.TrimEnd(new char[] { '\\' });

            return pathName + "\\" + fileName;
        }
    }
}
