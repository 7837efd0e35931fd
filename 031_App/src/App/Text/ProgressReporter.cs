using System;

using Vintasoft.Imaging;

namespace App.Text
{
    /// <summary>
    /// Keeps the handler passed in at construction and a cancellation flag.
    /// </summary>
    class ProgressReporter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressReporter" /> class.
        /// </summary>
        /// <param name="progressHandler">The progress handler.</param>
        internal ProgressReporter(EventHandler<ProgressEventArgs> progressHandler)
        {
            this.progressHandler = progressHandler;
        }
        
        #region Fields
        
        EventHandler<ProgressEventArgs> progressHandler;
        
        /// <summary>
        /// Defaults to false; nothing in this class sets it.
        /// </summary>
        bool isCanceled;
        #endregion
    }
}
