using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using BarcodeOCR.Contracts.Configuration;
using NLog;

namespace BarcodeOCR.Contracts.Models
{
    /// <summary>
    /// This class saves the most important information for a specific convert process.
    /// It contains the file path and the configuration data for this file.
    /// It implements an IComparable interface, so that priorities can be assigned for processing the images.
    /// This way prioritized and faster tasks can be achieved.
    /// </summary>
    public class QueueData : IComparable<QueueData>
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The null checks always succeed in a constructor; they guarantee every collection and
        /// ConfigData is non-null for new instances.
        /// </summary>
        public QueueData()
        {
            if (this.PageSizeInformations == null)
            {
                this.PageSizeInformations = new Collection<PageSizeInformations>();
            }

            if (ConfigData == null)
            {
                ConfigData = new ConfigurationData();
            }

            if (RecognitionResultsTotal == null)
            {
                RecognitionResultsTotal = new List<CustomBarcode>();
            }

            if (RecognizedTextOnPages == null)
            {
                RecognizedTextOnPages = new Dictionary<int, string>();
            }
        }

        public DateTime FileCreatedTime { get; set; }
        public DateTime FileLastWriteTime { get; set; }
        /// <summary>
        /// Tie-breaker for equal priorities; whoever fills the queue must set it, otherwise all
        /// entries share DateTime.MinValue and compare as equal.
        /// </summary>
        public DateTime CompareAbleDate { get; set; }
        /// <summary>
        /// Sorts higher Priority first, then earlier CompareAbleDate first. Example: priorities 5
        /// and 2 give -1 for the 5 entry; equal priorities with ticks 100 and 200 put the 100 entry
        /// first. other must not be null, and other.ConfigData must not be null.
        /// </summary>
        public int CompareTo(QueueData other)
        {
            // Reversed compare: a larger Priority number yields -1, so it sorts ahead.
            if (other.ConfigData.Priority < ConfigData.Priority)
            {
                Logger.Trace("Compare " + System.IO.Path.GetFileName(FilePath) + " with " +
                                      System.IO.Path.GetFileName(other.FilePath) + " with result: Higher Prio");
                return -1; //This object is a lower number than the other
            }
            else if (ConfigData.Priority < other.ConfigData.Priority)
            {
                Logger.Trace("Compare " + System.IO.Path.GetFileName(FilePath) + " with " +
                                      System.IO.Path.GetFileName(other.FilePath) + " with result: Lower Prio");
                return 1; //This Object is a higher number than the other
            }
            else
            {
                //They are the same priority number, compare ticks
                if (other.CompareAbleDate.Ticks > CompareAbleDate.Ticks)
                {
                    // The tick values are logged crosswise, other's ticks beside this file's name.
                    Logger.Trace("  Compare " + Path.GetFileName(FilePath) + "(" + other.CompareAbleDate.Ticks + ") with " + Path.GetFileName(other.FilePath) + "(" + CompareAbleDate.Ticks + ") with result: Before");
                    return -1; //other date is after this one, so this one is first
                }
                else if (other.CompareAbleDate.Ticks < CompareAbleDate.Ticks)
                {
                    Logger.Trace("  Compare " + Path.GetFileName(FilePath) + "(" + other.CompareAbleDate.Ticks + ") with " + Path.GetFileName(other.FilePath) + "(" + CompareAbleDate.Ticks + ") with result: After");
                    return 1; //other date is before this one, so the other one is first
                }

                Logger.Trace("  Compare " + Path.GetFileName(FilePath) + "(" + other.CompareAbleDate.Ticks + ") with " + Path.GetFileName(other.FilePath) + "(" + CompareAbleDate.Ticks + ") with result: Same");
                // 0 only when priority and ticks both match; sorting then gives no fixed order
                // between the two.
                return 0; //Equal priority and ticks
            }
        }
        /// <summary>
        /// This variable saves all barcodes found for a specified file.
        /// </summary>
        public List<CustomBarcode> RecognitionResultsTotal { get; set; }

        /// <summary>
        /// This variable saves the sizes of all pages saved in the image.
        /// </summary>
        public Collection<PageSizeInformations> PageSizeInformations { get; set; }

        /// <summary>
        /// Saves all recofnized text on the pages
        /// </summary>
        public Dictionary<int, string> RecognizedTextOnPages { get; set; }

        /// <summary>
        /// A boolean that represents, if a page was initially loaded as multi tiff or a a pdf.
        /// </summary>
        public bool ImageIsMultiPageTiffFile { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public StatusInformation CurrentStatus { get; set; }

        public string FullBackupPath { get; set; }

        private string _filePath;
        /// <summary>
        /// This variable saves the path to the respective file.
        /// </summary>
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
            }
        }
        private ConfigurationData _configData;

        /// <summary>
        /// This variable saves the configuration data for the respective file.
        /// </summary>
        public ConfigurationData ConfigData
        {
            get
            {
                return _configData;
            }
            set
            {
                _configData = value;
            }
        }
        private DateTime _fileProcessStartTime;
        /// <summary>
        /// Saves the DateTime when the whole process for this file started.
        /// </summary>
        public DateTime FileProcessStartTime
        {
            get
            {
                return _fileProcessStartTime;
            }
            set
            {
                _fileProcessStartTime = value;
            }
        }
    }
}
