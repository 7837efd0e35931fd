/*
 * Builds two encoded text reports for licensing: one about the machine (name plus domain, entry
 * assembly version, configuration entry count, screen size, company) and one about the licence
 * (serial, hardware id, edition, user name, OS version, licence level). Each method gathers its
 * values, keeps most of them in private properties, puts them into an object array whose length
 * and slot indices come from ConfigNumbers, formats them with the same StringTable format string
 * and passes the text to SecretDecryptor.Encode. The two methods set different fields, so they can
 * run in either order.
 */
namespace Licensing
{
    using System;
    using System.Net.NetworkInformation;
    using System.Reflection;

    internal class SystemInfoReporter
    {
        // Collects machine, version, configuration, screen and company details into an encoded report.
        internal string GetSystemReport()
        {
            
            var text = IPGlobalProperties.GetIPGlobalProperties().DomainName;

            // When the machine has no domain, the identity still gets a fixed StringTable suffix.
            if (string.IsNullOrEmpty(text))
            {
                text = StringTable.GetString(24686);
            }

            this.MachineIdentity = Environment.MachineName + StringTable.GetString(12864) + text;
            // The version text is cut from a start index read from ConfigNumbers; an index past
            // the string's length throws ArgumentOutOfRangeException.
            this.ProductVersion = Assembly.GetEntryAssembly().GetName().Version.ToString().Substring(ConfigNumbers.GetNumber(5368));
            
            if (ConfigurationStore.ConfigDataList != null)
            {
                this.ConfigCount = ConfigurationStore.ConfigDataList.Count;
            }
            else
            {
                // When no configuration list is loaded, the count comes from ConfigNumbers.
                this.ConfigCount = ConfigNumbers.GetNumber(5372);
            }
          
            var screenWidth = ConfigNumbers.GetNumber(5376);
            var screenHeight = ConfigNumbers.GetNumber(5380);

            // Because these are out arguments, GetScreenSize must assign both locals, so the
            // values read just above do not reach the report.
            SystemInfo.GetScreenSize(out screenHeight, out screenWidth);
            
            this.ScreenHeight = screenHeight;
            this.ScreenWidth = screenWidth;
            
            this.Company = LicenceManager.Company;
            
            var format = StringTable.GetString(24697);
            // Every slot index must be below the array length or the assignment throws
            // IndexOutOfRangeException. A format placeholder past the array end makes
            // string.Format throw FormatException.
            var args = new object[ConfigNumbers.GetNumber(5384)];
            args[ConfigNumbers.GetNumber(5388)] = this.MachineIdentity;
            args[ConfigNumbers.GetNumber(5392)] = this.ProductVersion;
            args[ConfigNumbers.GetNumber(5396)] = this.ConfigCount;
            args[ConfigNumbers.GetNumber(5400)] = this.ScreenHeight;
            args[ConfigNumbers.GetNumber(5404)] = this.ScreenWidth;
            args[ConfigNumbers.GetNumber(5408)] = this.Company;
            
            return SecretDecryptor.Encode(string.Format(format, args));
        }

        // Collects serial number, hardware id, edition, user, OS version and licence level into an encoded report.
        internal string GetLicenseReport()
        {
            if (!string.IsNullOrEmpty(LicenceManager.SerialNumber))
            {
                this.SerialNumber = LicenceManager.SerialNumber;
            }
            else
            {
                // An empty or null serial is replaced by a fixed StringTable string, so the report
                // never carries a blank serial.
                this.SerialNumber = StringTable.GetString(24744);
            }

            this.HardwareId = SystemInfo.GetHardwareId();
            this.Edition = LicenceManager.Edition;
            
            var userName = Environment.UserName;
            var version = Environment.OSVersion.Version;
            var level = LicenceManager.GetLicenseLevel();
            var format = StringTable.GetString(24697);
            
            var args = new object[ConfigNumbers.GetNumber(5412)];
            args[ConfigNumbers.GetNumber(5416)] = this.SerialNumber;
            args[ConfigNumbers.GetNumber(5420)] = this.HardwareId;
            args[ConfigNumbers.GetNumber(5424)] = this.Edition;
            args[ConfigNumbers.GetNumber(5428)] = userName;
            // The System.Version object is stored as is; string.Format turns it into text through
            // its ToString.
            args[ConfigNumbers.GetNumber(5432)] = version;
            args[ConfigNumbers.GetNumber(5436)] = level;
            
            return SecretDecryptor.Encode(string.Format(format, args));
        }

        private string MachineIdentity {
            get { return this.machineIdentity; }
            set { this.machineIdentity = value; }
        }

        private string SerialNumber {
            get { return this.serialNumber; }
            set { this.serialNumber = value; }
        }

        private string ProductVersion {
            get { return this.productVersion; }
            set { this.productVersion = value; }
        }

        private int ConfigCount {
            get { return this.configCount; }
            set { this.configCount = value; }
        }

        private int ScreenHeight {
            get { return this.screenHeight; }
            set { this.screenHeight = value; }
        }

        private int ScreenWidth {
            get { return this.screenWidth; }
            set { this.screenWidth = value; }
        }

        private string HardwareId {
            get { return this.hardwareId; }
            set { this.hardwareId = value; }
        }

        private string Company {
            get { return this.company; }
            set { this.company = value; }
        }

        private string Edition {
            get { return this.edition; }
            set { this.edition = value; }
        }

        /// <summary>
        /// These fields keep the values from the last report call. They stay null or zero until the
        /// method that sets them has run.
        /// </summary>
        private string machineIdentity;

        private string serialNumber;

        private string productVersion;

        private int configCount;

        private int screenHeight;

        private int screenWidth;

        private string hardwareId;

        private string company;

        private string edition;
    }

}
