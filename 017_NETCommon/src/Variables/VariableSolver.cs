/*
 * Fills a template by replacing %NAME% placeholders with values from a name/value table.
 * Constructors can seed standard entries: machine name, user name, current date and time, and
 * well-known folder paths. The folder names are also recorded in dictFolders. Each Solve refreshes
 * DATE and TIME and replaces every known name, optionally cleaning each value for use in file
 * names, then blanks any names listed in the static SolveToEmpty. ReplaceMissingVariables is a
 * separate step that swaps whatever %...% spans remain for a given string.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;

namespace NETCommon.Variables
{
    public class VariableSolver
    {
        NameValueCollection vars;
        /// <summary>
        /// Static, so the list is shared by every instance. Its names become "" only where a
        /// variable pass has left them in the text.
        /// </summary>
        public static string[] SolveToEmpty { get; set; }
        /// <summary>
        /// Marks which variables hold folder paths. For those, Solve passes false instead of
        /// isFileName to ReplaceNotAllowed.
        /// </summary>
        Dictionary<string, string> dictFolders = new Dictionary<string, string>();

        /// <summary>
        /// Uses the "DateFormat" value from the AppDomain data when one is set, and falls back to
        /// yyyy/MM/dd if it is missing or reading it fails. The invariant culture keeps the output
        /// the same on every machine.
        /// </summary>
        public string FormatDate(DateTime date)
        {
            string format = "yyyy/MM/dd";

            try
            {
                Object objDateFormat = AppDomain.CurrentDomain.GetData("DateFormat");
                if (objDateFormat != null)
                {
                    format = objDateFormat.ToString();
                }

            }
            catch
            {
            }

            return date.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same scheme as FormatDate with "TimeFormat"; the default HH gives 24-hour time.
        /// </summary>
        public string FormatTime(DateTime time)
        {
            string format = "HH:mm:ss";

            try
            {
                Object objTimeFormat = AppDomain.CurrentDomain.GetData("TimeFormat");
                if (objTimeFormat != null)
                {
                    format = objTimeFormat.ToString();
                }

            }
            catch
            {
            }

            return time.ToString(format, CultureInfo.InvariantCulture);
        }

        public VariableSolver()
        {
            // The invariant-culture comparer is case-sensitive, so "date" and "DATE" are separate
            // variables.
            vars = new NameValueCollection(StringComparer.InvariantCulture);
        }

        public VariableSolver(bool addStandardVariables)
            : this()
        {
            if (addStandardVariables)
            {
                // Add is safe here because the table is new; later changes go through Set, which
                // replaces the value.
                vars.Add("WSNAME", System.Environment.MachineName);
                vars.Add("NTUSER", System.Environment.UserName);

                DateTime now = DateTime.Now;
                vars.Add("DATE", FormatDate(now));
                vars.Add("TIME", FormatTime(now));

            }
        }

        public VariableSolver(bool addStandardVariables, bool addStandardFolderVariables)
            : this(addStandardVariables)
        {
            if (addStandardFolderVariables)
            {
                // Each path is stored both as a variable and in dictFolders, under the same
                // upper-case name that Solve looks up.
                dictFolders["PROCESS_FOLDER"] = this["PROCESS_FOLDER"] = Shell.Folders.GetCurrentProcessFolder();
                dictFolders["USER_APPDATA_FOLDER"] = this["USER_APPDATA_FOLDER"] = Shell.Folders.GetAppDataFolder();
                dictFolders["COMMON_APPDATA_FOLDER"] = this["COMMON_APPDATA_FOLDER"] = Shell.Folders.GetCommonAppDataFolder();
                dictFolders["MYDOCUMENTS_FOLDER"] = this["MYDOCUMENTS_FOLDER"] = Shell.Folders.GetMyDocumentsFolder();
                dictFolders["DESKTOP_FOLDER"] = this["DESKTOP_FOLDER"] = Shell.Folders.GetDesktopFolder();
                dictFolders["MAYCOMPUTER_FOLDER"] = this["MAYCOMPUTER_FOLDER"] = Shell.Folders.GetMAYComputerFolder();
                dictFolders["TEMP_FOLDER"] = this["TEMP_FOLDER"] = Shell.Folders.GetTempFolder();
                dictFolders["PROGRAM_FILES_FOLDER"] = this["PROGRAM_FILES_FOLDER"] = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
            }
        }

        /// <summary>
        /// Finds the first '%', then the next '%' after it, and replaces the whole span, delimiters
        /// included. It repeats until fewer than two '%' remain. For example, "a%X%b%Y%c" with "_"
        /// becomes "a_b%Y%c", then "a_b_c", and a single leftover '%' stays.
        /// </summary>
        public static string ReplaceMissingVariables(string template, string with)
        {
            int begin = -1;
            int end = -1;

            while (true)
            {

                begin = template.IndexOf('%');
                if (begin < 0) break;

                end = template.IndexOf('%', begin + 1);
                if (end < 0) break;

                template = template.Substring(0, begin) + @with + template.Substring(end + 1);
            }

            return template;
        }

        string varEncloseBegin = "%";
        string varEncloseEnd = "%";

        public string Solve(string template, string replaceWith, bool replaceInvalidFileNameChars)
        {
            return Solve(template, true, replaceWith, true);
        }

        public string Solve(string template, bool replaceInvalidFileNameChars, string replacement, bool isFileName)
        {
            // DATE and TIME are refreshed on every call, so they give the time of solving rather
            // than of construction, and they are added if the constructor skipped them.
            DateTime now = DateTime.Now;
            this["DATE"] = FormatDate(now);
            this["TIME"] = FormatTime(now);

            string text = template;

            // Keys are replaced in the order they were added. A value holding %NAME% of a later
            // key is expanded too, but one naming an earlier key is left as it is.
            foreach (string k in vars.AllKeys)
            {
                string v = vars[k];

                if (replaceInvalidFileNameChars)
                    v = NETCommon.Shell.FileName.ReplaceNotAllowed(v, replacement, dictFolders.ContainsKey(k.ToUpper()) ? false : isFileName);

                // Replace is case-sensitive, so %date% is not filled by DATE.
                text = text.Replace(varEncloseBegin + k + varEncloseEnd, v);

            }

            // This runs after all variables, so a listed name that also has a value keeps that
            // value; only leftovers are blanked.
            if (SolveToEmpty != null && SolveToEmpty.Length > 0)
            {
                foreach (string s in SolveToEmpty)
                {
                    text = text.Replace(varEncloseBegin + s + varEncloseEnd, "");
                }
            }



            return text;
        }

        public string Solve(string template)
        {
            // No file-name cleaning is done; values are inserted as they are.
            return Solve(template, false, "", true);
        }

        public void SetVariable(string name, string value)
        {
            // Set replaces any existing value, so a name never holds more than one value through
            // this path.
            vars.Set(name, value);
        }

        public string this[string name]
        {
            get { return vars[name]; }
            set { SetVariable(name, value); }
        }

        public System.Collections.Specialized.NameValueCollection NameValues { get { return vars; } }
        public void SetVariables(System.Collections.Specialized.NameValueCollection variables)
        {
            // The indexer returns a key that holds several values as one comma-joined string, and
            // that string is stored as a single value.
            foreach (string s in variables.AllKeys)
                SetVariable(s, variables[s]);
        }

    }
}
