/*
 * Keeps a list of ConfigurationData records in a single XML file. Each add, remove or update reads
 * the whole list through LoadConfigurations, changes it in memory, serializes it with
 * SerializeToXml, parses the result into an XmlDocument and saves it over configFilePath.
 * LoadConfigurations never throws: a missing or unreadable file yields an empty list, and a read
 * failure is kept in loadError, which only AddConfiguration checks. Records are matched by
 * ConfigurationGuid, which AddConfiguration assigns. The static ConfigDataList property is not
 * read or written by the file operations here.
 */
using BarcodeOCR.Contracts.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Licensing
{
    internal class ConfigurationStore
    {
        /// <summary>
        /// Per-instance file location built from a special folder plus a suffix. Only
        /// AddConfiguration creates configFolderPath before saving here.
        /// </summary>
        internal string configFilePath = string.Concat(Environment.GetFolderPath((Environment.SpecialFolder)ConfigNumbers.GetNumber(11980)), StringTable.GetString(90579));
        /// <summary>
        /// Static, so one list is shared by every instance through ConfigDataList.
        /// </summary>
        private static List<ConfigurationData> configDataList;
        /// <summary>
        /// Cleared at the start of each LoadConfigurations call, so it only describes the most
        /// recent load.
        /// </summary>
        private Exception loadError;
        internal static string configFolderPath = string.Concat(Environment.GetFolderPath((Environment.SpecialFolder)ConfigNumbers.GetNumber(11984)), StringTable.GetString(14204));

        internal static List<ConfigurationData> ConfigDataList
        {
            get
            {
                return configDataList;
            }
            set
            {
                configDataList = value;
            }
        }

        /// <summary>
        /// Serializes through a MemoryStream and reads the stream back to get a string rather than
        /// raw bytes.
        /// </summary>
        private static string SerializeToXml<T>(T obj)
        {
            string result = string.Empty;
            MemoryStream memoryStream = null;
            XmlReader xmlReader = null;
            try
            {
                memoryStream = new MemoryStream();
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.NewLineHandling = (NewLineHandling)ConfigNumbers.GetNumber(11968);
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                using (XmlWriter xmlWriter = XmlWriter.Create(memoryStream, xmlWriterSettings))
                {
                    xmlSerializer.Serialize(xmlWriter, obj);
                }
                memoryStream.Position = ConfigNumbers.GetNumber(11972);
                xmlReader = XmlReader.Create(memoryStream);
                // MoveToContent skips the XML declaration and leading whitespace. ReadOuterXml
                // then returns only the root element's markup, so the returned string has no
                // declaration.
                xmlReader.MoveToContent();
                result = xmlReader.ReadOuterXml();
            }
            finally
            {
                if (memoryStream != null)
                {
                    memoryStream.Close();
                }
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Exceptions from Deserialize are not caught here. They reach the caller, and
        /// LoadConfigurations turns them into loadError.
        /// </summary>
        private static T DeserializeFromXml<T>(XmlReader reader)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            T result;
            try
            {
                result = (T)xmlSerializer.Deserialize(reader);
            }
            finally
            {
                xmlSerializer = null;
            }
            return result;
        }

        /// <summary>
        /// Validation runs before the file is read. A load failure is rethrown here, so an
        /// unreadable file is not replaced by a list that holds only the new record.
        /// </summary>
        internal void AddConfiguration(ConfigurationData configuration)
        {
            ValidateConfiguration(configuration);
            List<ConfigurationData> list = LoadConfigurations();
            if (loadError != null)
            {
                throw new ApplicationException(loadError.Message, loadError);
            }
            // Any ConfigurationGuid set by the caller is overwritten, so callers must read the new
            // id back from the object they passed.
            configuration.ConfigurationGuid = Guid.NewGuid();
            list.Add(configuration);
            string data = SerializeToXml<List<ConfigurationData>>(list);
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(data);
            if (!Directory.Exists(configFolderPath))
            {
                Directory.CreateDirectory(configFolderPath);
            }
            xmlDocument.Save(configFilePath);
        }

        /// <summary>
        /// loadError is not checked here. This is still harmless, because an unreadable file loads
        /// as an empty list, the lookup fails, and the not-found exception is thrown before
        /// anything is saved.
        /// </summary>
        internal void RemoveConfiguration(Guid targetGuid)
        {
            if (targetGuid == Guid.Empty)
            {
                throw new ApplicationException(StringTable.GetString(89819));
            }
            List<ConfigurationData> list = LoadConfigurations();
            // Find returns only the first match. If two records share a Guid, one call removes
            // just one of them.
            ConfigurationData item = list.Find(c => c.ConfigurationGuid == targetGuid);
            if (item != null)
            {
                list.Remove(item);
            }
            else
            {
                ApplicationException ex = new ApplicationException(StringTable.GetString(89892));
                throw ex;
            }
            string data = SerializeToXml<List<ConfigurationData>>(list);
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(data);
            xmlDocument.Save(configFilePath);
        }

        /// <summary>
        /// The replacement keeps the old record's list position. LoadConfigurations sorts by name,
        /// so a renamed record stays out of name order in the file until the next load sorts it
        /// again.
        /// </summary>
        internal void UpdateConfiguration(ConfigurationData configuration)
        {
            if (configuration.ConfigurationGuid == Guid.Empty)
            {
                throw new ApplicationException(StringTable.GetString(89819));
            }
            ValidateConfiguration(configuration);
            List<ConfigurationData> list = LoadConfigurations();
            // The incoming object replaces the stored one as a whole. Fields the caller leaves
            // unset are saved unset rather than merged.
            ConfigurationData item = list.Find(c => c.ConfigurationGuid == configuration.ConfigurationGuid);
            if (item != null)
            {
                int index = list.IndexOf(item);
                list.Remove(item);
                list.Insert(index, configuration);
            }
            else
            {
                ApplicationException ex = new ApplicationException(StringTable.GetString(89975));
                throw ex;
            }
            string data = SerializeToXml<List<ConfigurationData>>(list);
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(data);
            xmlDocument.Save(configFilePath);
        }

        /// <summary>
        /// Returns records ordered by ConfigurationName. A missing file gives an empty list without
        /// setting loadError, so "no file yet" and "bad file" can be told apart only through
        /// loadError.
        /// </summary>
        internal List<ConfigurationData> LoadConfigurations()
        {
            XmlReader xmlReader = null;
            loadError = null;
            List<ConfigurationData> result;
            try
            {
                ConfigUpdater.LogInfo(StringTable.GetString(90054) + configFilePath + StringTable.GetString(12864));
                if (!File.Exists(configFilePath))
                {
                    result = new List<ConfigurationData>();
                    return result;
                }
                ConfigUpdater.LogInfo(StringTable.GetString(90105));
                xmlReader = XmlReader.Create(configFilePath);
                List<ConfigurationData> list = DeserializeFromXml<List<ConfigurationData>>(xmlReader);
                // A null result from the deserializer is treated as an empty list, so the sort
                // below never sees null.
                if (list == null)
                {
                    list = new List<ConfigurationData>();
                }
                // OrderBy is a stable sort, so records with equal names keep their file order.
                list = (from data in list
                        orderby data.ConfigurationName
                        select data).ToList<ConfigurationData>();
                result = list;
            }
            catch (Exception ex)
            {
                // The exception is kept instead of rethrown, and callers get an empty list.
                // Callers that must not save over a bad file have to check loadError.
                loadError = ex;
                ConfigUpdater.LogInfo(StringTable.GetString(90160));
                result = new List<ConfigurationData>();
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Throws on the first failed rule: a null record, a watcher-folder list that is null or
        /// shorter than the configured minimum, or an empty destination or error folder path.
        /// </summary>
        internal void ValidateConfiguration(ConfigurationData configuration)
        {
            if (configuration == null)
            {
                throw new ApplicationException(StringTable.GetString(90235));
            }
            if (configuration.WatcherFolderPath == null || configuration.WatcherFolderPath.Count < ConfigNumbers.GetNumber(11976))
            {
                throw new ApplicationException(StringTable.GetString(90314));
            }
            if (string.IsNullOrEmpty(configuration.DestinationFolderPath))
            {
                throw new ApplicationException(StringTable.GetString(90401));
            }
            if (string.IsNullOrEmpty(configuration.ErrorFolderPath))
            {
                throw new ApplicationException(StringTable.GetString(90496));
            }
        }
    }
}
