/*
 * Extends FileSystemWatcher and System.Timers.Timer so that each instance can carry a
 * ConfigurationData object, and the timer also a status string; neither adds behaviour beyond
 * storing these values.
 */
using BarcodeOCR.Contracts.Configuration;
using System.IO;
using System.Timers;


namespace Licensing
{
    internal class ConfigurationWatcher : FileSystemWatcher
    {
        private ConfigurationData settings;
        internal ConfigurationData Settings { get { return settings; } set { settings = value; } }
    }

    internal class ConfigurationTimer : Timer
    {
        private ConfigurationData settings;
        private string status;
        internal ConfigurationData Settings { get { return settings; } set { settings = value; } }
        /// <summary>
        /// A plain string with no checks, null until something assigns it.
        /// </summary>
        internal string Status { get { return status; } set { status = value; } }
    }
}
