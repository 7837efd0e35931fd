using System;

namespace IxbevelSoft.Twain
{
    /// <summary>
    /// Contains arguments for PostScan event of IxbevelSoftTwain class.
    /// </summary>
    public sealed class PostScanEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and read-only afterwards, so every handler of the same event
        /// sees the same value.
        /// </summary>
        bool bValue;   
        
        /// <summary>
        /// Initializes a new instance of the PostScanEventArgs class with the specified value.
        /// </summary>
        /// <param name="flag">The value of the event.</param>
        public PostScanEventArgs(bool flag)
        {
            bValue = flag;
        }


        /// <summary>
        /// Gets value for event
        /// </summary>
        public bool Flag
        {
            // There is no setter, so handlers cannot change the result they report.
            get
            {
                return bValue;
            }
        }
    }
}
