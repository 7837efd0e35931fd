using System;
using System.IO;
using System.Globalization;

namespace Vintasoft.Twain
{

    /// <summary>
    /// Specifies the logger that writes messages to a log file.
    /// </summary>
    public sealed class DeviceManagerLogger
    {
        #region Fields

        /// <summary>
        /// Specidies is logger enabled.
        /// </summary>
        private bool enabled = false;

        /// <summary>
        /// Specifies the log file name.
        /// </summary>
        private string filename = AssemblyVersion.czQ();

        /// <summary>
        /// Specifies the levele of information, which was written to log-file.
        /// </summary>
        private LogInfoLevel logInfoLevel;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManagerLogger"/> class.
        /// </summary>
        public DeviceManagerLogger()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManagerLogger"/> class.
        /// </summary>
        /// <param name="filename">The file name.</param>
        public DeviceManagerLogger(string filename)
        {
            // Only the file name changes here; the logger stays disabled and no file is opened
            // until Enabled is set.
            this.filename = filename;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManagerLogger"/> class.
        /// </summary>
        /// <param name="filename">The file name.</param>
        /// <param name="enabled">Specifies is logger enabled.</param>
        public DeviceManagerLogger(string filename, bool enabled)
        {
            // Unlike the Enabled setter, this does not open the file, so an unusable path is first
            // handled at the first Write.
            this.enabled = enabled;
            this.filename = filename;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the logger is enabled.
        /// </summary>
        /// <value>
        /// Boolean value that indicates whether the logger is enabled:
        /// </value>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                // Enabling probes the file at once: GetLogFileStream opens or creates it and
                // closes it again, which may move filename to the temp folder.
                if (enabled)
                    GetLogFileStream(true);
            }
        }


        /// <summary>
        /// Gets or sets log file name.
        /// </summary>
        /// <value>Log file name.</value>
        /// <remarks>
        /// The log file can have absolutely or relatively path.
        /// </remarks>
        public string Filename
        {
            get
            {
                return filename;
            }
            set
            {
                filename = value;
                // The file is probed even while the logger is disabled, so a path that cannot be
                // opened is replaced with the temp-folder path straight away.
                GetLogFileStream(true);
            }
        }


        /// <summary>
        /// Gets or sets a value indicating the level of information,
        /// which will be written to the log file.
        /// </summary>
        /// <value>
        /// <see cref="LogInfoLevel"/> value that indicates the level of information,
        /// which will be written to the log file.
        /// </value>
        public LogInfoLevel LogInfoLevel
        {
            get
            {
                return logInfoLevel;
            }
            set
            {
                logInfoLevel = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Write message to log file.
        /// </summary>
        /// <param name="message">The message.</param>
        internal void Write(string message)
        {
            if (enabled == false)
                return;

            // The file is opened anew for each message and closed afterwards, so no handle is held
            // between writes.
            FileStream fileStream = GetLogFileStream(false);
            if (fileStream != null)
            {
                // OpenOrCreate puts the position at the start; seeking to the end makes the new
                // line append instead of overwrite.
                fileStream.Seek(0, SeekOrigin.End);
                StreamWriter logStreamWriter = new StreamWriter(fileStream);
                // Each line carries the current time and the process working set, formatted with
                // the invariant culture.
                logStreamWriter.WriteLine(string.Format(AssemblyVersion.czR(), DateTime.Now, System.Environment.WorkingSet.ToString(AssemblyVersion.czS(), CultureInfo.InvariantCulture), message));
                logStreamWriter.Flush();
                // Closing the writer also closes the underlying stream; the following Close has no
                // further effect.
                logStreamWriter.Close();
                fileStream.Close();
            }
        }

        /// <summary>
        /// Creates a new log file and open the stream to the log file.
        /// </summary>
        /// <param name="closeStream">Opened log filre stream should be closed.</param>
        /// <returns>Log file stream.</returns>
        private FileStream GetLogFileStream(bool closeStream)
        {
            FileStream fileStream = null;
           
            // try to open log file
            try
            {
                // OpenOrCreate keeps existing content and creates the file if it is missing.
                fileStream = new System.IO.FileStream(filename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
            }
            catch
            {
                // could not open log file
                // set the logger file path
                try
                {
                    // The fallback path replaces filename for good, so later calls and Filename
                    // readers see the temp-folder path.
                    filename = System.IO.Path.GetTempPath() + AssemblyVersion.czT();
                    // try to open log file in the temp directory
                    fileStream = new System.IO.FileStream(filename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
                }
                catch
                {
                    // skip this exception
                }
            }

            // When both attempts fail, null is returned and Write drops the message without an
            // error.
            if (fileStream != null)
                if (closeStream)
                    fileStream.Close();

            return fileStream;
        }

        #endregion

    }
}
