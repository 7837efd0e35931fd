using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Identity (Source Type).
    /// </summary>
    public struct DataSourceInfo
    {
        /// <summary>
        /// Manufacturer.
        /// </summary>
        public string/*max 32*/ Manufacturer;

        /// <summary>
        /// ProductFamily.
        /// </summary>
        public string/*max 32*/ ProductFamily;

        /// <summary>
        /// ProductName.
        /// </summary>
        public string/*max 32*/ ProductName;

        /// <summary>
        /// Version number.
        /// </summary>
        public string TwainVersion;

        /// <summary>
        /// Defines whether DataSource supports TWAIN 2.0 or not.
        /// </summary>
        public bool IsTwain2Compatible;
    }
}
