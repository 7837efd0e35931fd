/*
 * Starts the application after a license check and records the machine and license state for
 * diagnostics. Start configures logging and validates the license. On success it writes a text
 * report of license, environment and WMI data into the data folder and traces the same values
 * through NLog. On failure it logs and returns early. It then checks the edition against virtual
 * machine detection and, in service mode, verifies network folders, exiting the process if they
 * are gone. InitFolders fills the shared ConfigurationStore.ConfigDataList, starts the folder
 * watchers and probes each configured folder by writing and deleting a test file.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;

namespace Licensing
{
    class Bootstrapper
    {
        /// <summary>
        /// One NLog logger shared by every method of the class; GetCurrentClassLogger names it
        /// after this class.
        /// </summary>
        internal static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Writes one fixed warning taken from the string table; nothing in this class calls it.
        /// </summary>
        internal static void LogWarning()
        {
            Logger.Warn(StringTable.Get(8715));
        }
        /// <summary>
        /// Any failure to validate the license returns before the activation cleanup, service
        /// checks and folder setup, so none of those run.
        /// </summary>
        internal static void Start()
        {

            // Any nonzero configured value turns trace logging on; it is assigned before
            // ConfigureLogging is first called.
            ConfigUpdater.EnableTraceLogging = ConfigNumbers.Get(2688) != 0;  // set verbose
            ConfigUpdater.ConfigureLogging();

            Logger.Info(StringTable.Get(8766));

            // The flag passed in is again a configured number compared with zero.
            if (LicenceManager.ValidateLicense(ConfigNumbers.Get(2692) != 0))
            {
                Logger.Info(StringTable.Get(8825));

                // The report is built in memory and only written to disk at the end of the try, so
                // an exception anywhere before that drops the whole report.
                System.IO.StringWriter writer = new System.IO.StringWriter();
                try
                {
                    // The configured value is kept as the count if the enumeration below throws,
                    // and it is what the report then shows.
                    int numTempFiles = ConfigNumbers.Get(2696);
                    try
                    {
                        // Counts temp-folder files matching a string table pattern; the configured
                        // number is cast straight to SearchOption, where 0 is TopDirectoryOnly and
                        // 1 is AllDirectories.
                        numTempFiles = System.IO.Directory.EnumerateFiles(System.IO.Path.GetTempPath(), StringTable.Get(8894), (System.IO.SearchOption)ConfigNumbers.Get(2700)).Count();
                        // GetTempFileName creates a zero-byte file and throws IOException if it
                        // cannot create a unique name; writing and deleting it checks that the
                        // temp folder is usable.
                        string tmpFile = System.IO.Path.GetTempFileName();
                        System.IO.File.WriteAllText(tmpFile, StringTable.Get(8897));
                        System.IO.File.Delete(tmpFile);
                        // Reaching the configured threshold logs the same two messages the
                        // IOException path logs, but only as info.
                        if (numTempFiles >= ConfigNumbers.Get(2704))
                        {
                            ConfigUpdater.LogInfo(null, StringTable.Get(8906));
                            ConfigUpdater.LogInfo(null, StringTable.Get(9048));
                        }
                    }
                    catch (System.IO.IOException)
                    {
                        // On IOException the messages are logged both as info and as errors;
                        // numTempFiles keeps the enumerated count if only the probe failed, else
                        // the configured default.
                        ConfigUpdater.LogInfo(null, StringTable.Get(8906));
                        ConfigUpdater.LogInfo(null, StringTable.Get(9048));

                        ConfigUpdater.LogError(null, StringTable.Get(8906), "");
                        ConfigUpdater.LogError(null, StringTable.Get(9048), "");
                    }

                    // The repeated entry 9190 is written between groups of lines: license state,
                    // licensee details, then machine details.
                    writer.WriteLine(StringTable.Get(9190));
                    writer.WriteLine(StringTable.Get(9229) + Application.ProductVersion);
                    writer.WriteLine(StringTable.Get(9272));
                    writer.WriteLine(StringTable.Get(9313) + LicenceManager.IsTrial.ToString());
                    writer.WriteLine(StringTable.Get(9356) + LicenceManager.IsExpired.ToString());
                    writer.WriteLine(StringTable.Get(9399) + LicenceManager.IsEnabled.ToString());
                    writer.WriteLine(StringTable.Get(9442) + LicenceManager.RemainingTrialDays.ToString());
                    writer.WriteLine(StringTable.Get(9485) + LicenceManager.Edition);
                    writer.WriteLine(StringTable.Get(9190));
                    writer.WriteLine(StringTable.Get(9528));
                    writer.WriteLine(StringTable.Get(9190));
                    writer.WriteLine(StringTable.Get(9569) + LicenceManager.Company);
                    writer.WriteLine(StringTable.Get(9612) + LicenceManager.SerialNumber);
                    writer.WriteLine(StringTable.Get(9655) + LicenceManager.MaintenaceUntil.ToString());
                    writer.WriteLine(StringTable.Get(9698) + LicenceManager.PagesPerMonths.ToString());
                    writer.WriteLine(StringTable.Get(9190));
                    writer.WriteLine(StringTable.Get(9741));
                    writer.WriteLine(StringTable.Get(9190));
                    writer.WriteLine(StringTable.Get(9782) + System.Environment.MachineName);
                    writer.WriteLine(StringTable.Get(9825) + System.Environment.UserName);
                    writer.WriteLine(StringTable.Get(9868) + System.Environment.OSVersion?.ToString());
                    writer.WriteLine(StringTable.Get(9911) + System.Environment.Is64BitOperatingSystem.ToString());
                    writer.WriteLine(StringTable.Get(9954) + Localizer.IsServerOperatingSystem().ToString());
                    writer.WriteLine(StringTable.Get(9997) + System.Environment.UserDomainName.ToString());
                    writer.WriteLine(StringTable.Get(10040) + numTempFiles.ToString());
                    writer.WriteLine(StringTable.Get(10083) + LicenseChecker.GetHardwareId());
                    writer.WriteLine(StringTable.Get(10126) + SystemInfo.GetHardwareId());
                    // Sums one property over every object the WMI query returns, starting from a
                    // configured value; for example, a start of 0 and two objects reporting 4 each
                    // gives 8.
                    int availableSocketCount = ConfigNumbers.Get(2708);
                    // Any WMI or parse failure is swallowed here; lines already written stay and
                    // the closing separator below is still written.
                    try
                    {
                        foreach (ManagementObject processorId in (new ManagementObjectSearcher((StringTable.Get(10169)))).Get())
                        {
                            // int.Parse throws on a null or non-numeric value, which skips the
                            // socket line and the second query.
                            availableSocketCount += int.Parse(processorId[(StringTable.Get(10228))].ToString());
                        }
                        writer.WriteLine(StringTable.Get(10255) + availableSocketCount.ToString());

                        foreach (ManagementObject mo in (new ManagementObjectSearcher((StringTable.Get(10298)))).Get())
                        {
                            // A missing property yields null through ?., so the line holds only
                            // its prefix.
                            writer.WriteLine(StringTable.Get(10367) + mo[StringTable.Get(10410)]?.ToString());
                        }
                    }
                    catch (Exception)
                    {
                    }
                    writer.WriteLine(StringTable.Get(9190));

                    // The folder path and file name are concatenated as is, with no separator
                    // inserted; WriteAllText overwrites any earlier report.
                    System.IO.File.WriteAllText(Localizer.DataFolderPath + StringTable.Get(10461), writer.ToString());

                    // Prepare runs only if the report was written; the empty catch below lets
                    // Start continue silently either way.
                    FileSizeFormatter.Prepare();
                }
                catch (Exception)
                {
                }

                // Logs the same data again through NLog in its own try, so a failed report does
                // not stop it; IsValid appears here but not in the report.
                try
                {
                    Logger.Debug(StringTable.Get(10492) + Application.ProductVersion);
                    Logger.Trace(StringTable.Get(10537) + LicenceManager.IsTrial.ToString());
                    Logger.Trace(StringTable.Get(10582) + LicenceManager.IsExpired.ToString());
                    Logger.Trace(StringTable.Get(10627) + LicenceManager.IsEnabled.ToString());
                    Logger.Trace(StringTable.Get(10672) + LicenceManager.RemainingTrialDays.ToString());
                    Logger.Trace(StringTable.Get(10717) + LicenceManager.Edition);
                    Logger.Trace(StringTable.Get(10762) + LicenceManager.SerialNumber);
                    Logger.Trace(StringTable.Get(10807) + LicenceManager.IsValid.ToString());
                    Logger.Trace(StringTable.Get(10852) + LicenceManager.Company);
                    Logger.Trace(StringTable.Get(10897) + LicenceManager.MaintenaceUntil.ToString());
                    Logger.Trace(StringTable.Get(10942) + LicenceManager.PagesPerMonths.ToString());
                    Logger.Trace(StringTable.Get(10987) + System.Environment.MachineName);
                    Logger.Trace(StringTable.Get(11032) + System.Environment.UserDomainName.ToString());
                    Logger.Trace(StringTable.Get(11077) + System.Environment.UserName);
                    Logger.Trace(StringTable.Get(11122) + System.Environment.OSVersion?.ToString());
                    Logger.Trace(StringTable.Get(11167) + System.Environment.Is64BitOperatingSystem.ToString());
                    Logger.Trace(StringTable.Get(11212) + Localizer.IsServerOperatingSystem().ToString());
                    Logger.Trace(StringTable.Get(11257) + LicenseChecker.GetHardwareId());
                    Logger.Trace(StringTable.Get(11302) + SystemInfo.GetHardwareId());
                    // Starts from its own configured value, separate from the one used for the
                    // report.
                    int availableSocketCount = ConfigNumbers.Get(2712);
                    try
                    {
                        foreach (ManagementObject processorId in (new ManagementObjectSearcher((StringTable.Get(10169)))).Get())
                        {
                            availableSocketCount += int.Parse(processorId[(StringTable.Get(10228))].ToString());
                        }
                        Logger.Trace(StringTable.Get(11347) + availableSocketCount.ToString());

                        foreach (ManagementObject mo in (new ManagementObjectSearcher(StringTable.Get(10298))).Get())
                        {
                            Logger.Trace(StringTable.Get(11392) + mo[StringTable.Get(10410)]?.ToString());
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // On an invalid license only a trace and an error are logged before returning.
                Localizer.LogTrace(StringTable.Get(11437));
                ConfigUpdater.LogError(null, null, StringTable.Get(11486));
                return;
            }

            ActivationCleaner.Clean();

            // The edition is lowercased before comparison. Application.Exit returns to the caller,
            // so the steps below still run within this call.
            if (LicenceManager.Edition.ToLower() == StringTable.Get(11541) && VirtualMachineDetector.IsVirtualMachine())
            {
                ConfigUpdater.LogError(null, "", StringTable.Get(11550));
                Application.Exit();
            }

            // Logging is configured a second time, after the license work.
            ConfigUpdater.ConfigureLogging();

            ConfigUpdater.LogInfo(null, StringTable.Get(11661));

            // Service mode is decided by FileSizeFormatter.IsServiceMode from a configured flag.
            bool runAsService = FileSizeFormatter.IsServiceMode(ConfigNumbers.Get(2716) != 0);
            Localizer.LogDebug(StringTable.Get(11716) + runAsService.ToString());
            if (runAsService)
            {
                // GetConfigurations throws when too few configurations load; nothing in Start
                // catches it, so the exception reaches Start's caller.
                ConfigurationStore.ConfigDataList = GetConfigurations();

                if (!new BarcodeOCR.Core.SplitDocuments().ValidateIfAllNetworkFoldersStillExist(ConfigNumbers.Get(2720) != 0))
                {
                    ConfigUpdater.LogError(null, "", StringTable.Get(11819));
                    ConfigUpdater.LogError(null, "", StringTable.Get(11908));
                    ConfigUpdater.LogError(null, "", StringTable.Get(11989));
                    Localizer.LogDebug(StringTable.Get(12062));
                    // Waits the configured number of milliseconds before Environment.Exit ends the
                    // process with a configured exit code; nothing after it runs.
                    Thread.Sleep(ConfigNumbers.Get(2724));
                    Localizer.LogDebug(StringTable.Get(12252));
                    System.Environment.Exit(ConfigNumbers.Get(2728));
                }

            }


            Localizer.LogDebug(StringTable.Get(12371));
            // InitFolders loads the configurations again, replacing the list set in service mode.
            InitFolders(); // init folders
            SystemInfo.Initialize();

            FileSizeFormatter.Initialize();

            Localizer.LogDebug(StringTable.Get(12438));
        }

        /// <summary>
        /// Returns the loaded list, or throws ApplicationException when it is null or its count
        /// does not exceed the configured minimum; with a minimum of 0, an empty list throws and
        /// one entry passes.
        /// </summary>
        private static List<BarcodeOCR.Contracts.Configuration.ConfigurationData> GetConfigurations()
        {
            var viewModel = new ConfigurationStore();
            var configData = viewModel.LoadConfigurations();
            if (configData == null || configData.Count <= ConfigNumbers.Get(2732))
            {
                throw new ApplicationException(StringTable.Get(12471));
            }
            return configData;
        }
        /// <summary>
        /// Catches every error and only logs it, so Start carries on even when no configuration
        /// loads.
        /// </summary>
        private static void InitFolders()
        {
            try
            {
                // A throw here skips the watcher setup and all folder probes.
                ConfigurationStore.ConfigDataList = GetConfigurations();
                ConfigUpdater.LogInfo(null, ConfigurationStore.ConfigDataList.Count.ToString() + StringTable.Get(12560));

                var splitDocuments = new BarcodeOCR.Core.SplitDocuments();
                // Watchers are set up before any folder is probed.
                splitDocuments.InitSplitDirectoriesFsw(); // init FileSystemWatcher
                foreach (var cfg in ConfigurationStore.ConfigDataList)
                {
                    // d tracks the path being touched, so the error message names the folder that
                    // failed; it is reset for each configuration.
                    var d = "";
                    try
                    {
                        // for up to date network shares, create test files
                        d = cfg.DestinationFolderPath;
                        // The probe file name is appended to the folder path without a separator;
                        // WriteAllText creates or overwrites it.
                        System.IO.File.WriteAllText(d + StringTable.Get(12631), StringTable.Get(12650));
                        d = cfg.ErrorFolderPath;
                        System.IO.File.WriteAllText(d + StringTable.Get(12631), StringTable.Get(12650));
                        // Each watched folder of the configuration gets its own probe file.
                        foreach (var w in cfg.WatcherFolderPath)
                        {
                            System.IO.File.WriteAllText((d = w) + StringTable.Get(12631), StringTable.Get(12650));
                        }
                        // Deletes run only after every write succeeded; a failed write leaves the
                        // probe files already written in place.
                        d = cfg.DestinationFolderPath;
                        System.IO.File.Delete(cfg.DestinationFolderPath + StringTable.Get(12631));
                        d = cfg.ErrorFolderPath;
                        System.IO.File.Delete(cfg.ErrorFolderPath + StringTable.Get(12631));
                        foreach (var w in cfg.WatcherFolderPath)
                        {
                            System.IO.File.Delete((d = w) + StringTable.Get(12631));
                        }
                    }
                    catch (Exception)
                    {
                        // A failure is logged with the last path held in d, and the loop moves on
                        // to the next configuration.
                        ConfigUpdater.LogError(null, string.Empty, StringTable.Get(12689) + d);
                        continue;
                    }
                }
            }
            catch (Exception ex2)
            {
                // Failures outside the per-folder probes, such as loading configurations or
                // setting up watchers, end InitFolders with only the message logged.
                ConfigUpdater.LogError(null, string.Empty, ex2.Message);
            }

        }


    }
}
