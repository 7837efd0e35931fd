/*
 * Defines the service configuration on top of AppConfig.ConfigFile, in two parts: a General
 * section of typed values with defaults, and a Folders section holding the watched folders as
 * nested XML. InitConfig registers the keys, and the typed properties read and write them by key.
 * Load and Save move the folder list between the Folders collection and the section's XML element.
 * Folder and FoldersCollection supply that XML form, one Folder element per watched folder inside
 * a Folders wrapper.
 */
using AppConfig;
using NETCommon;
using NETCommon.Shell;
using System;
using System.IO;
using System.Xml;

namespace PrintServer.Core
{
    public class AppSettings : AppConfig.ConfigFile
    {
        // Global settings

        public const string AppName = "PDF2Printer";

        /// <summary>
        /// Created by InitConfig. Every General property below indexes it by key, so each key must
        /// be registered there before its property is used.
        /// </summary>
        public AppConfig.ConfigSection GeneralSection
        {
            get;
            private set;
        }
        public AppConfig.ConfigSection FoldersSection
        {
            get;
            private set;
        }

        /// <summary>
        /// Null until Load runs; Save skips the folder section while it is null.
        /// </summary>
        public FoldersCollection Folders
        {
            get;
            private set;
        }


        // General section

        public string ArchiveFolder
        {
            // Empty by default. App replaces an empty or missing folder with its own Archive
            // subfolder.
            get
            {
                return GeneralSection["ArchiveFolder"].StringValue;
            }

            set
            {
                GeneralSection["ArchiveFolder"].StringValue = value;
            }
        }

        public string ErrorFolder
        {
            get
            {
                return GeneralSection["ErrorFolder"].StringValue;
            }

            set
            {
                GeneralSection["ErrorFolder"].StringValue = value;
            }
        }


        public string LogFilePath
        {
            get
            {
                return GeneralSection["LogFilePath"].StringValue;
            }

            set
            {
                GeneralSection["LogFilePath"].StringValue = value;
            }
        }

        /// <summary>
        /// Stored under the key ViewLog, not WriteLog. App reads it to decide whether per-file
        /// reports are logged.
        /// </summary>
        public bool WriteLog
        {
            get
            {
                return GeneralSection["ViewLog"].BoolValue;
            }
            set
            {
                GeneralSection["ViewLog"].BoolValue = value;
            }
        }


        /// <summary>
        /// App reads this both to build the printer table at start and to write printers.pnames
        /// into each folder.
        /// </summary>
        public bool CreatePrintersListAtStart
        {
            get
            {
                return GeneralSection["CreatePrintersListAtStart"].BoolValue;
            }
            set
            {
                GeneralSection["CreatePrintersListAtStart"].BoolValue = value;
            }
        }

        public int PrintMode
        {
            get
            {
                return GeneralSection["PrintMode"].IntValue;
            }
            set
            {
                GeneralSection["PrintMode"].IntValue = value;
            }
        }

        public int Scale
        {
            get
            {
                return GeneralSection["Scale"].IntValue;
            }
            set
            {
                GeneralSection["Scale"].IntValue = value;
            }
        }

        public int Orientation
        {
            get
            {
                return GeneralSection["Orientation"].IntValue;
            }
            set
            {
                GeneralSection["Orientation"].IntValue = value;
            }
        }

        public int MaxDPI
        {
            get
            {
                return GeneralSection["MaxDPI"].IntValue;
            }
            set
            {
                GeneralSection["MaxDPI"].IntValue = value;
            }
        }

        public int Timeout
        {
            get { return GeneralSection["Timeout"].IntValue; }
            set { GeneralSection["Timeout"].IntValue = value; }
        }

        /// <summary>
        /// App casts this value to PrintEngine; the registered default is 2.
        /// </summary>
        public int PrintEngine
        {
            get { return GeneralSection["PrintEngine"].IntValue; }
            set { GeneralSection["PrintEngine"].IntValue = value; }
        }

        /// <summary>
        /// Defaults to -1 with an empty name. App passes these as the tray whenever a file has no
        /// valid tray of its own.
        /// </summary>
        public int PaperSourceKind
        {
            get { return GeneralSection["PaperSourceKind"].IntValue; }
            set { GeneralSection["PaperSourceKind"].IntValue = value; }
        }

        public string PaperSourceName
        {
            get { return GeneralSection["PaperSourceName"].StringValue; }
            set { GeneralSection["PaperSourceName"].StringValue = value; }
        }

        /// <summary>
        /// Applies to plain PDFs; control-file lines carry their own count.
        /// </summary>
        public int NrCopies
        {
            get { return GeneralSection["NrCopies"].IntValue; }
            set { GeneralSection["NrCopies"].IntValue = value; }
        }

        public bool GrayscalePrinting
        {
            get { return GeneralSection["GrayscalePrinting"].BoolValue; }
            set { GeneralSection["GrayscalePrinting"].BoolValue = value; }
        }

        public string PageRange
        {
            get { return GeneralSection["PageRange"].StringValue; }
            set { GeneralSection["PageRange"].StringValue = value; }
        }

        /// <summary>
        /// Folders stays null until Load; the sections are created in InitConfig.
        /// </summary>
        public AppSettings()
        {
            Folders = null;
        }

        /// <summary>
        /// Registers both sections and every General key with its type and default. The defaults
        /// apply when the file lacks a key, for example Scale 100, MaxDPI 300, Timeout 120, ViewLog
        /// true.
        /// </summary>
        protected override void InitConfig()
        {
            base.InitConfig();

            GeneralSection = base.AddSection("General", false, "");
            FoldersSection = base.AddSection("Folders", true, "");

            GeneralSection.AddProperty("ArchiveFolder", typeof(String), "");
            GeneralSection.AddProperty("ErrorFolder", typeof(String), "");
            GeneralSection.AddProperty("LogFilePath", typeof(String), "");
            GeneralSection.AddProperty("ViewLog", typeof(bool), true);
            GeneralSection.AddProperty("CreatePrintersListAtStart", typeof(bool), true);
            GeneralSection.AddProperty("PrintMode", typeof(int), 0);
            GeneralSection.AddProperty("Scale", typeof(int), 100);
            GeneralSection.AddProperty("Orientation", typeof(int), 0);
            GeneralSection.AddProperty("MaxDPI", typeof(int), 300);

            GeneralSection.AddProperty("PrintAsImage", typeof(bool), false);
            GeneralSection.AddProperty("Timeout", typeof(int), 120);
            GeneralSection.AddProperty("AdvancedPrinting", typeof(bool), false);
            GeneralSection.AddProperty("PrintEngine", typeof(int), 2);

            GeneralSection.AddProperty("PaperSourceName", typeof(string), "");
            GeneralSection.AddProperty("PaperSourceKind", typeof(int), -1);
            GeneralSection.AddProperty("NrCopies", typeof(int), 1);
            GeneralSection.AddProperty("GrayscalePrinting", typeof(bool), false);
            GeneralSection.AddProperty("PageRange", typeof(string), "");

        }

        /// <summary>
        /// Loads the base file, then rebuilds Folders from the Folders element inside the section.
        /// A missing element or any read error leaves an empty collection, which
        /// App.CreateDefaultFolders then fills with a Default folder.
        /// </summary>
        public override void Load(string filePath)
        {
            base.Load(filePath);

            Folders = new FoldersCollection();

            try
            {
                if (FoldersSection.XmlElement != null &&
                    FoldersSection.XmlElement["Folders"] != null)
                {
                    Folders.ReadFromXml(FoldersSection.XmlElement["Folders"]);
                }
            }
            catch { }
        }

        /// <summary>
        /// Serializes Folders into the section element before the base save writes the file. The
        /// collection's XML includes its own Folders wrapper, which matches the element Load looks
        /// for.
        /// </summary>
        public override void Save(string filePath)
        {
            if (Folders != null)
            {
                FoldersSection.XmlElement.InnerXml = Folders.ToXml(ConformanceLevel.Auto, true);
            }

            base.Save(filePath);
        }

        protected override string ApplicationName
        {
            get
            {
                return AppName;
            }
        }
    }

    /// <summary>
    /// One watched folder. In App, a SuccessAction or ErrorAction of 0 moves the file to the
    /// archive or error folder, and any other value deletes it.
    /// </summary>
    public class Folder : XmlDataObject
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public bool Subfolders { get; set; }
        public bool PrintFit { get; set; }
        public float PrintOffsetX { get; set; }
        public float PrintOffsetY { get; set; }
        public string PrintPrinterName { get; set; }
        public int SuccessAction { get; set; }
        public int ErrorAction { get; set; }

        public override void ReadFromXml(System.Xml.XmlElement el)
        {
            // A missing PrintPrinterName, SuccessAction or ErrorAction falls back to an empty
            // string or 0.
            ElementRW rw = new ElementRW(el);

            Name = rw.GetString("Name");
            Path = rw.GetString("Path");
            Subfolders = rw.GetBool("Subfolders");
            PrintFit = rw.GetBool("PrintFit");
            PrintOffsetX = rw.GetFloat("PrintOffsetX");
            PrintOffsetY = rw.GetFloat("PrintOffsetY");
            PrintPrinterName = rw.GetString("PrintPrinterName", "");
            SuccessAction = rw.GetInt32("SuccessAction", 0);
            ErrorAction = rw.GetInt32("ErrorAction", 0);

            rw.Dispose();
        }

        public override void WriteToXml(XmlWriter writer, bool writeElement)
        {
            using (ElementRW rw = new ElementRW(writer, "Folder"))
            {
                rw.WriteString("Name", Name);
                rw.WriteString("Path", Path);
                rw.WriteBool("Subfolders", Subfolders);
                rw.WriteBool("PrintFit", PrintFit);
                rw.WriteFloat("PrintOffsetX", PrintOffsetX);
                rw.WriteFloat("PrintOffsetY", PrintOffsetY);
                rw.WriteString("PrintPrinterName", PrintPrinterName);
                rw.WriteInt32("SuccessAction", SuccessAction);
                rw.WriteInt32("ErrorAction", ErrorAction);
            }
        }


        /// <summary>
        /// Strings start empty rather than null, and App's IsNullOrEmpty checks treat empty as
        /// unset.
        /// </summary>
        public Folder()
        {
            Name = "";
            Path = "";
            PrintPrinterName = "";
        }

    }

    public class FoldersCollection : XmlDataObjectCollection<Folder>
    {

        /// <summary>
        /// Clears first, so reloading replaces the list. Only child elements named Folder are read,
        /// and an exception stops reading but keeps the folders added so far.
        /// </summary>
        public override void ReadFromXml(System.Xml.XmlElement el)
        {
            this.Clear();
            try
            {
                foreach (XmlNode n in el.ChildNodes)
                {
                    if (n.NodeType == XmlNodeType.Element &&
                        n.Name == "Folder")
                    {
                        Folder f = new Folder();
                        f.ReadFromXml(n as XmlElement);
                        this.Add(f);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes a Folders wrapper with one Folder element per entry, the same shape
        /// AppSettings.Load reads back.
        /// </summary>
        public override void WriteToXml(XmlWriter writer, bool writeElement)
        {
            writer.WriteStartElement("Folders");

            foreach (Folder f in this)
            {
                f.WriteToXml(writer, true);
            }

            writer.WriteEndElement();
        }
    }
}
