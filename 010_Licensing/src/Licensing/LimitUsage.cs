/*
 * Holds a 64-bit reset stamp, a 32-bit page count and a serial number as plain properties with no
 * checks. Being internal, it is visible only to code in the same assembly.
 */
using System;

namespace Licensing
{
    internal class LimitUsage
    {
        private Int64 lastResetOfLimit;
        /// <summary>
        /// As an Int32, the count tops out at 2,147,483,647, and the setter also accepts negative
        /// values.
        /// </summary>
        private Int32 lastPageCountOfLimit;
        private String serialNumber;

        public LimitUsage()
        {
        }

        public Int64 LastResetOfLimit
        {
            get
            {
                return lastResetOfLimit;
            }
            set
            {
                lastResetOfLimit = value;
            }
        }

        public Int32 LastPageCountOfLimit
        {
            get
            {
                return lastPageCountOfLimit;
            }
            set
            {
                lastPageCountOfLimit = value;
            }
        }

        public String SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                serialNumber = value;
            }
        }
    }
}
