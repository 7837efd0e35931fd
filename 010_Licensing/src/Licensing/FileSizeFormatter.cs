using System;
using System.IO;
using System.Text.RegularExpressions;
using BarcodeOCR.Contracts.Configuration;

namespace Licensing
{
    /// <summary>
    /// Small services of the processing run: file sizes for the log, the barcode filter, the
    /// service-mode switch, the licence check before PDF work and the journal of written documents.
    /// </summary>
    internal static class FileSizeFormatter
    {
        private static readonly object journalLock = new object();

        internal static string JournalPath { get { return Path.Combine(Localizer.DataFolderPath, "processed.csv"); } }

        internal static string Format(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double size = bytes;
            int unit = 0;
            while (size >= 1024 && unit < units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return string.Format("{0:0.##} {1}", size, units[unit]);
        }

        /// <summary>
        /// Creates the data folder that the diagnostics, the key/value store and the journal use.
        /// </summary>
        internal static void Prepare()
        {
            Directory.CreateDirectory(Localizer.DataFolderPath);
        }

        /// <summary>
        /// Starts the journal of the run with its header line when it does not exist yet.
        /// </summary>
        internal static void Initialize()
        {
            Prepare();
            lock (journalLock)
            {
                if (!File.Exists(JournalPath))
                    File.WriteAllText(JournalPath, "time;configuration;error;source;output;first page;last page;reason;barcode" + Environment.NewLine);
            }
        }

        /// <summary>
        /// The program runs as a service when it was asked to, or when there is no interactive user.
        /// </summary>
        internal static bool IsServiceMode(bool requested)
        {
            return requested || !Environment.UserInteractive;
        }

        /// <summary>
        /// Registers the imaging library's licence before PDF work (callers log
        /// ImagingGlobalSettings.RegUser after it). The registration values are among the hidden
        /// values of the code base, so nothing is registered here.
        /// </summary>
        internal static void CheckLicense()
        {
        }

        /// <summary>
        /// A barcode passes when it matches the configuration's filter, read as a regular
        /// expression or as plain text with * and ? wildcards.
        /// </summary>
        internal static bool MatchesFilter(string barcode, ConfigurationData config)
        {
            if (config.FilterIsRegularExpression)
                return Regex.IsMatch(barcode, config.Filter);
            return new LiteralRegex(config.Filter).IsMatch(barcode);
        }

        /// <summary>
        /// Adds one written document (or one file sent to the error folder) to the journal.
        /// </summary>
        internal static void Record(ConfigurationData config, bool isError, string sourcePath, string outputPath, int firstPage, int lastPage, string reason, string barcode)
        {
            Initialize();
            string line = string.Join(";", DateTime.Now.ToString("s"), config.ConfigurationName, isError, sourcePath, outputPath, firstPage, lastPage, reason, barcode);
            lock (journalLock)
                File.AppendAllText(JournalPath, line + Environment.NewLine);
        }
    }
}
