/*
 * Keeps application settings in one XML document whose root holds one element per section, and
 * each section holds one element per property. A derived class declares its sections in InitConfig
 * through AddSection. Load then swaps in the document read from disk and rebinds each declared
 * section to its element, importing the current values for any section the file lacks. After
 * loading, %appdata%, %allusersprofile%, %homepath% and environment-variable tokens in values are
 * expanded in place, and the original text is remembered so Save can write the placeholders back.
 * Save writes through a temporary file and keeps the previous file as a backup, which Load falls
 * back to when the main file cannot be parsed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace AppConfig
{
    public class ConfigFile : System.Collections.IEnumerable
    {
        /// <summary>
        /// Sections in the order AddSection created them; this order, not the file's, drives
        /// enumeration, the int indexer and ReadFromXml.
        /// </summary>
        List<ConfigSection> _Sections = new List<ConfigSection>();
        /// <summary>
        /// Name lookup for the same section objects, kept in step with _Sections by AddSection and
        /// RemoveSection.
        /// </summary>
        Dictionary<string, ConfigSection> _SectionMap = new Dictionary<string, ConfigSection>();
        /// <summary>
        /// The live document; section and property elements belong to it, and Load replaces it with
        /// the document read from disk.
        /// </summary>
        XmlDocument _XmlDoc = new XmlDocument();

        /// <summary>
        /// Text before and after expansion, keyed by the Value attribute object that
        /// RecursiveSolveVars changed; XmlNode uses reference equality, so RecursiveUnsolve matches
        /// only those exact node objects.
        /// </summary>
        Dictionary<XmlAttribute, Value> dictAttr = new Dictionary<XmlAttribute, Value>();
        /// <summary>
        /// The same record for leaf elements whose inner text was expanded.
        /// </summary>
        Dictionary<XmlNode, Value> dictNodes = new Dictionary<XmlNode, Value>();
        /// <summary>
        /// Raised by Load and Save; exceptions thrown by handlers are caught and ignored.
        /// </summary>
        public event EventHandler Saving, Saved, Loading, Loaded;

        /// <summary>
        /// One expansion: OldValue is the text with placeholders, SolvedValue is the text that
        /// replaced it.
        /// </summary>
        class Value
        {
            public string OldValue = "";
            public string SolvedValue = "";
        }

        /// <summary>
        /// Sections found in the loaded element are re-read from it; sections absent from the file
        /// are copied into it with their current properties so they survive the swap of documents.
        /// </summary>
        void ReadFromXml(XmlElement e)
        {
            // Declared sections with no element in the file; they are collected during the scan
            // and handled after it.
            List<ConfigSection> los = new List<ConfigSection>();
            foreach (ConfigSection s in _Sections)
            {
                // The indexer finds the first child element with the section's name. File elements
                // that match no declared section stay in the document and are saved again, but
                // they are not exposed as sections.
                if (e[s.Name] != null)
                {
                    s.ReadFromXml(e[s.Name]);
                }
                else
                {
                    los.Add(s);
                }
            }
            // A missing section keeps its object, which derived classes hold, and moves with its
            // attributes and current values into the loaded element's document.
            while (los.Count > 0)
            {
                ConfigSection s = los[0];
                // ImportNode makes a deep copy owned by e's document, which is then appended to e;
                // ReadFromXml rebinds the section and its properties to the copy, so later changes
                // land in the document that Save writes.
                s.ReadFromXml((XmlElement)e.AppendChild(e.OwnerDocument.ImportNode(s.XmlElement, true)));
                los.RemoveAt(0);
            }
        }

        /// <summary>
        /// Override to add sections with AddSection. The base constructor calls this method, so an
        /// override runs before the derived class's constructor body.
        /// </summary>
        protected virtual void InitConfig()
        {
        }

        /// <summary>
        /// An unknown name does nothing; otherwise the element leaves the document and the section
        /// leaves both collections.
        /// </summary>
        protected void RemoveSection(string sectionName)
        {
            ConfigSection section;
            if (!_SectionMap.TryGetValue(sectionName, out section)) return;
            if (section == null) return;
            _XmlDoc.DocumentElement.RemoveChild(section.XmlElement);
            _Sections.Remove(section);
            _SectionMap.Remove(section.Name);
        }

        /// <summary>
        /// Appends a new section element under the root and registers it; a name already in the map
        /// makes Dictionary.Add throw ArgumentException. The flag and description are stored as
        /// attributes on the element, so they are saved with it.
        /// </summary>
        protected ConfigSection AddSection(string sectionName, bool machineDependent, string description)
        {
            XmlElement e = _XmlDoc.CreateElement(sectionName);
            _XmlDoc.DocumentElement.AppendChild(e);
            ConfigSection ret = new ConfigSection(e);
            _Sections.Add(ret);
            _SectionMap.Add(sectionName, ret);
            ret.IsMachineDependent = machineDependent;
            ret.Description = description;
            return ret;
        }

        protected ConfigSection AddSection(string sectionName)
        {
            return AddSection(sectionName, false, "");
        }

        /// <summary>
        /// Must be overridden with a non-empty name for the AppData methods; it also forms the
        /// default file name, e.g. "MyApp" gives "MyApp.exe.xml".
        /// </summary>
        protected virtual string ApplicationName { get { return ""; } }

        /// <summary>
        /// ConfigFile constructor
        /// </summary>
        public ConfigFile()
        {
            // The root element must exist before InitConfig runs, since AddSection appends to
            // DocumentElement.
            _XmlDoc.LoadXml("<Config />");
            InitConfig();
        }

        /// <summary>
        /// Count of the config Sections
        /// </summary>
        public int Count
        {
            get
            {
                return _Sections.Count;
            }
        }

        /// <summary>
        /// Returns a ConfigSection by its name
        /// </summary>
        /// <param name="sectionName">The section name</param>
        /// <returns>the section</returns>
        public ConfigSection this[string sectionName]
        {
            // Throws KeyNotFoundException for a name with no section.
            get
            {
                return _SectionMap[sectionName];
            }
        }

        /// <summary>
        /// Return a ConfigSection by its index
        /// </summary>
        /// <param name="index">Index of the section</param>
        /// <returns>The section</returns>
        public ConfigSection this[int index]
        {
            get
            {
                return _Sections[index];
            }
        }

        /// <summary>
        /// The machine name, which is saved to the configuratioin file.
        /// We use this to prevent machine dependent settings being applied to the wrong machine.
        /// </summary>
        public string MachineName
        {
            // Stored as an attribute on the root element, so it is saved with the file; reads as
            // empty when the attribute is absent.
            get
            {
                if (!_XmlDoc.DocumentElement.HasAttribute("MachineName")) return "";
                return _XmlDoc.DocumentElement.Attributes["MachineName"].Value;
            }
            set
            {
                if (_XmlDoc.DocumentElement.HasAttribute("MachineName"))
                {
                    _XmlDoc.DocumentElement.Attributes["MachineName"].Value = value;
                }
                else
                {
                    XmlAttribute attr = _XmlDoc.CreateAttribute("MachineName");
                    attr.Value = value;
                    _XmlDoc.DocumentElement.Attributes.Append(attr);
                }
            }
        }

        public bool HasMachineDependentSections
        {
            get
            {
                return this.GetMachineDependentSections().Length != 0;
            }
        }

        /// <summary>
        /// Filters _Sections by each section's IsMachineDependent attribute and keeps declaration
        /// order.
        /// </summary>
        public ConfigSection[] GetMachineDependentSections()
        {
            List<ConfigSection> sections = new List<ConfigSection>();
            foreach (ConfigSection section in _Sections)
            {
                if (section.IsMachineDependent) sections.Add(section);
            }
            return sections.ToArray();
        }

        /// <summary>
        /// True when any child node is an element; text, comments and whitespace don't count.
        /// </summary>
        bool hasChildElements(XmlElement el)
        {
            foreach (object ob in el.ChildNodes)
            {
                if (ob is XmlElement) return true;
            }
            return false;
        }

        /// <summary>
        /// Reverts variables to the unsolved state. This is what should be written when saving the file
        /// </summary>
        void RecursiveUnsolve(XmlElement el)
        {
            // Mirrors RecursiveSolveVars: it handles a Value attribute first, otherwise a leaf
            // element's text, and then visits every child element.
            if (el.Attributes["Value"] != null)
            {
                XmlAttribute attr = el.Attributes["Value"];
                string value = attr.Value;
                Value v;
                if (dictAttr.TryGetValue(attr, out v))
                {
                    // Only a value still equal to its expansion is reverted, so a value the
                    // program changed since solving is written as it now stands. Example:
                    // "%appdata%\App", expanded to the roaming folder path plus "\App", goes back
                    // to "%appdata%\App" unless it was reassigned.
                    if (value == v.SolvedValue)
                    {
                        attr.Value = v.OldValue;
                    }
                }
            }
            else if (!hasChildElements(el))
            {
                string value = el.InnerText;
                Value v;
                if (dictNodes.TryGetValue(el, out v))
                {
                    if (value == v.SolvedValue)
                    {
                        el.InnerText = v.OldValue;
                    }
                }
            }
            foreach (object ob in el.ChildNodes)
            {
                if (ob is XmlElement) RecursiveUnsolve(ob as XmlElement);
            }
        }

        /// <summary>
        /// Solves variables so that attribute values contain their final resolved value
        /// </summary>
        void RecursiveSolveVars(XmlElement el)
        {
            if (el.Attributes["Value"] != null)
            {
                string value = el.Attributes["Value"].Value;
                Value v = new Value();
                v.OldValue = value;
                // TrimEnd drops a trailing backslash, so "%appdata%\App" does not become a path
                // with a doubled separator.
                string allusersprofile = NETCommon.Shell.Folders.GetCommonAppDataFolder().TrimEnd('\\');
                string appdata = NETCommon.Shell.Folders.GetAppDataFolder().TrimEnd('\\');
                string homepath = NETCommon.Shell.Folders.GetMyDocumentsFolder().TrimEnd('\\');
                // These case-sensitive replacements run before ExpandEnvironmentVariables, so
                // "%homepath%" gets the My Documents folder rather than the environment variable
                // of that name. Any remaining %NAME% tokens are then expanded from the
                // environment.
                value = value.Replace("%appdata%", appdata).Replace("%allusersprofile%", allusersprofile).Replace("%homepath%", homepath);
                value = Environment.ExpandEnvironmentVariables(value);
                v.SolvedValue = value;
                // Keyed by the attribute object itself; solving the same node again overwrites its
                // entry.
                dictAttr[el.Attributes["Value"]] = v;
                el.Attributes["Value"].Value = value;
            }
            else if (!hasChildElements(el))
            {
                string value = el.InnerText;
                string allusersprofile = NETCommon.Shell.Folders.GetCommonAppDataFolder().TrimEnd('\\');
                string appdata = NETCommon.Shell.Folders.GetAppDataFolder().TrimEnd('\\');
                string homepath = NETCommon.Shell.Folders.GetMyDocumentsFolder().TrimEnd('\\');
                Value v = new Value();
                v.OldValue = value;
                value = value.Replace("%appdata%", appdata).Replace("%allusersprofile%", allusersprofile).Replace("%homepath%", homepath);
                value = Environment.ExpandEnvironmentVariables(value);
                v.SolvedValue = value;
                el.InnerText = value;
                dictNodes[el] = v;
            }

            // Recursion also continues under elements that have a Value attribute.
            foreach (XmlNode node in el.ChildNodes)
            {
                if (node is XmlElement) RecursiveSolveVars(node as XmlElement);
            }
        }

        public virtual void Load(string filePath)
        {
            // The outer catch swallows every exception, so this Load never throws; a failure
            // leaves the instance in whatever state it had reached.
            try
            {
                try
                {
                    if (Loading != null)
                    {
                        Loading(this, new EventArgs());
                    }
                }
                catch
                {
                }
                XmlDocument doc = new XmlDocument();
                // For "C:\Cfg\MyApp.exe.xml" the backup is "C:\Cfg\MyApp.exe_back.xml", the file
                // into which Save's File.Replace moves the previous version.
                string backfile = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + "_back" + Path.GetExtension(filePath));
                if (File.Exists(filePath))
                {
                    try
                    {
                        doc.Load(filePath);
                    }
                    catch
                    {
                        // A main file that fails to parse falls back to the backup. If the backup
                        // fails too, the outer catch ends the load with the in-memory document
                        // unchanged and Loaded not raised.
                        doc.Load(backfile);
                    }
                    try
                    {
                        // A failed expansion is ignored, and the partly expanded document is still
                        // used.
                        RecursiveSolveVars(doc.DocumentElement);
                    }
                    catch
                    { }
                    // _XmlDoc is replaced before ReadFromXml runs, so sections it rebuilds are
                    // appended to the loaded document.
                    _XmlDoc = doc;
                    ReadFromXml(doc.DocumentElement);
                }
                else if (File.Exists(backfile))
                {
                    // When only the backup exists, it is first restored as the main file and then
                    // loaded. When neither file exists, the sections declared by InitConfig stay
                    // as they are.
                    File.Copy(backfile, filePath, true);
                    doc.Load(filePath);
                    try
                    {
                        RecursiveSolveVars(doc.DocumentElement);
                    }
                    catch
                    { }
                    _XmlDoc = doc;
                    ReadFromXml(doc.DocumentElement);
                }
                // A file without a MachineName attribute, or a configuration that was never saved,
                // gets the current machine's name.
                if (MachineName == "") MachineName = Environment.MachineName;
                try
                {
                    if (Loaded != null)
                    {
                        Loaded(this, new EventArgs());
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reports whether the file parses as XML; Save uses it to check the temporary file before
        /// it replaces the real one.
        /// </summary>
        private bool TestLoad(string filePath)
        {
            try
            {
                XmlDocument d = new XmlDocument();
                d.Load(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }


        public virtual void Save(string filePath)
        {
            try
            {
                if (Saving != null)
                {
                    Saving(this, new EventArgs());
                }
            }
            catch
            {
            }
            try
            {
                // Set on the live document, so the name is written with it.
                if (MachineName == "") MachineName = Environment.MachineName;
                // Placeholders are restored in the live document for writing; they are expanded
                // again once the save attempt is over.
                RecursiveUnsolve(_XmlDoc.DocumentElement);
                string newfile = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + "_tmp" + Path.GetExtension(filePath));
                string backfile = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + "_back" + Path.GetExtension(filePath));
                // Writing first to "MyApp.exe_tmp.xml" next to the target means a failed write
                // leaves the existing file untouched.
                _XmlDoc.Save(newfile);
                if (TestLoad(newfile))
                {
                    // File.Replace needs an existing destination, so a first save copies the
                    // temporary file into place before the replace.
                    if (!File.Exists(filePath))
                    {
                        File.Copy(newfile, filePath, true);
                    }
                    // Moves the temporary file onto the target and keeps the target's previous
                    // content as the backup that Load falls back to.
                    File.Replace(newfile, filePath, backfile, true);
                }
            }
            catch
            {
            }
            try
            {
                // Runs whether or not the write succeeded, so the values the program reads are
                // expanded again.
                RecursiveSolveVars(_XmlDoc.DocumentElement);
            }
            catch
            { }
            try
            {
                if (Saved != null)
                {
                    Saved(this, new EventArgs());
                }
            }
            catch
            {
            }
        }

        public static string AppData
        {
            get 
            {
                // The base folder used by the AppData load and save methods when commonAppData is
                // false.
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
        }

        public static string CommonAppData
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
        }

        public void LoadFromAppData(bool commonAppData, string filename)
        {
            // Throws before touching the file system when ApplicationName has not been overridden.
            if (ApplicationName == "")
                throw new Exception("Please override the ApplicationName property");

            string appdata = commonAppData ? CommonAppData.TrimEnd('\\') : AppData.TrimEnd('\\');
            string directory = Path.Combine(appdata, ApplicationName);
            // Creates the per-application folder so that Save can write its temporary file; on
            // Load it is created even when no file exists yet.
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
            string filePath = Path.Combine(directory, filename);
            Load(filePath);
        }

        public void SaveToAppData(bool commonAppData, string filename)
        {
            if (ApplicationName == "")
                throw new Exception("Please override the ApplicationName property");

            string appdata = commonAppData ? CommonAppData.TrimEnd('\\') : AppData.TrimEnd('\\');
            string directory = Path.Combine(appdata, ApplicationName);
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
            string filePath = Path.Combine(directory, filename);
            Save(filePath);
        }

        public void LoadFromAppData()
        {
            // The default file is the application name plus ".exe.xml", placed under the per-user
            // folder.
            LoadFromAppData(false, ApplicationName + ".exe.xml");
        }

        public void SaveToAppData()
        {
            SaveToAppData(false, ApplicationName + ".exe.xml");
        }

        public void LoadFromAppDirectory()
        {
            // Uses the running process's folder and does not check ApplicationName.
            string path = Path.Combine(NETCommon.Shell.Folders.GetCurrentProcessFolder(), ApplicationName + ".exe.xml");
            Load(path);
        }

        public void SaveToAppDirectory()
        {
            string path = Path.Combine(NETCommon.Shell.Folders.GetCurrentProcessFolder(), ApplicationName + ".exe.xml");
            Save(path);
        }
        #region IEnumerable Members

        /// <summary>
        /// Yields the sections in declaration order.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _Sections.GetEnumerator();
        }

        #endregion
    }
}
