/*
 * Runs user-configured PowerShell scripts at several points of document processing and feeds their
 * output back into the queue item. Each runner checks some of a configuration flag, a licence
 * feature and the script file's existence, then opens a fresh runspace, passes one named
 * parameter, invokes the script and closes the runspace. The subfolder and pre-launch runners read
 * Hashtable outputs by key, either to set the split command's subfolder and file name or to switch
 * configuration and request a skip. The post-detection runner rebuilds the barcode array from its
 * outputs. FillDocumentModel builds the Document that the other three runners pass in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using BarcodeOCR.Contracts.Configuration;
using BarcodeOCR.Contracts.Models;
using BarcodeOCR.PowerShellModels;
using NLog;
using Document = BarcodeOCR.PowerShellModels.Document;
using Page = BarcodeOCR.PowerShellModels.Page;

namespace Licensing
{
    /// <summary>
    /// Stateless apart from the logger: every call builds and disposes its own runspace, so calls
    /// share nothing but the queue data and split command handed to them.
    /// </summary>
    internal static class ScriptRunner
    {
        /// <summary>
        /// NLog logger named after this class, used by the pre-launch and post-detection runners
        /// alongside the Localizer and ConfigUpdater logging.
        /// </summary>
        internal static Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Asks the subfolder script where a split document should go and writes the answer into
        /// splitCommand, which is passed by ref so the caller sees the new subfolder and file name.
        /// Failures never escape; they are logged and the subfolder is cleared.
        /// </summary>
        internal static void RunSubfolderScript(QueueData queueData,
            CustomBarcode[] barcodes,
            ref SplitCommandTableModel splitCommand)
        {
            try
            {
                Localizer.LogDebug(
                    StringTable.Get(61879));
                // Both a disabled setting and a missing script file take the same quiet path, so a
                // wrong script path is only visible in debug logs.
                if (!queueData.ConfigData.UseSubfolderScript ||
                    !File.Exists(queueData.ConfigData.SubfolderScriptPath))
                {
                    Localizer.LogDebug(
                        StringTable.Get(62017));
                    // Clears any subfolder already set on the split command before returning;
                    // FileNameWithExtension is left untouched on this path.
                    splitCommand.OutputSubFolder = "";
                    return;
                }

                ConfigUpdater.LogInfo(
                    queueData.ConfigData,
                    StringTable.Get(62209));
                Localizer.LogDebug(
                    StringTable.Get(62302));
                var document = new Document();
                // The full branch of FillDocumentModel is used here because both barcodes and
                // splitCommand are passed; if either is null the script receives only the short
                // document.
                FillDocumentModel(ref document, barcodes,
                    splitCommand, queueData);
                // A new runspace per call keeps script state from leaking between documents; it is
                // closed right after Invoke, before the output is read.
                Runspace runspace = RunspaceFactory.CreateRunspace(RunspaceConfiguration.Create());
                runspace.Open();
                Pipeline pipeline = runspace.CreatePipeline();
                // The script path itself is the command, and the document goes in as one named
                // parameter, so the script must declare a parameter with that name.
                Command command =
                    new Command(queueData.ConfigData.SubfolderScriptPath);
                CommandParameter commandParameter =
                    new CommandParameter(
                        StringTable.Get(62448),
                        document);
                command.Parameters.Add(commandParameter);
                pipeline.Commands.Add(command);
                Localizer.LogDebug(
                    StringTable.Get(62473));
                // Invoke returns every object the script writes to the pipeline; all of them are
                // read below, not just the last.
                var collection = pipeline.Invoke();
                runspace.Close();
                var subFolder = "";
                var fileName = "";
                foreach (var result in collection)
                {
                    // Every output object must wrap a Hashtable; any other output makes this cast
                    // throw, which lands in the catch block and clears the subfolder.
                    foreach (DictionaryEntry entry in (Hashtable) result.BaseObject)
                    {
                        var key = (string) entry.Key;
                        // A null value in the table throws here, which also ends in the catch
                        // block.
                        var value = entry.Value.ToString();
                        Localizer.LogDebug(
                            StringTable.Get(62562) +
                            key + StringTable.Get(62629) +
                            value);
                        // Only two keys are used; others are logged and ignored. When several
                        // outputs or entries carry the same key, the last one read wins.
                        if (key == StringTable.Get(62638))
                        {
                            subFolder = value.ToString();
                        }

                        if (key == StringTable.Get(62667))
                        {
                            fileName = value.ToString();
                        }
                    }
                }

                Localizer.LogDebug(
                    StringTable.Get(62686));
                // Both fields are written only after all output has been read, so a failure while
                // reading leaves them as they were apart from the cleared subfolder. A script that
                // returns neither key sets both to empty strings.
                splitCommand.FileNameWithExtension = fileName;
                splitCommand.OutputSubFolder = subFolder;
                ConfigUpdater.LogInfo(
                    queueData.ConfigData,
                    StringTable.Get(62779) + subFolder);
                ConfigUpdater.LogInfo(
                    queueData.ConfigData,
                    StringTable.Get(62852) + fileName);
            }
            catch (Exception ex)
            {
                Localizer.LogDebug(
                    StringTable.Get(62923) + ex);
                ConfigUpdater.LogError(
                    queueData.ConfigData, "",
                    StringTable.Get(63048) + ex.Message);
                // Only the subfolder is reset on failure; a file name set by an earlier step stays
                // on the split command.
                splitCommand.OutputSubFolder = "";
            }
        }

        /// <summary>
        /// Runs the general post-processing script for a finished document. Its pipeline output is
        /// ignored and splitCommand is only read. Unlike the other runners, this one rethrows after
        /// logging, so callers must handle script failures.
        /// </summary>
        internal static void RunPowerShellScript(QueueData queueData,
            CustomBarcode[] barcodes, SplitCommandTableModel splitCommand)
        {
            try
            {
                Localizer.LogDebug(
                    StringTable.Get(63131));
                // The licence feature is checked before the configuration flag, so an unlicensed
                // installation skips the script even when it is enabled.
                if (!LicenceManager.IsFeatureEnabled(
                        StringTable.Get(33761)))
                {
                    Localizer.LogDebug(
                        StringTable.Get(63224));
                    return;
                }

                if (!queueData.ConfigData.LaunchPowerShellScript ||
                    !File.Exists(queueData.ConfigData.PowerShellScriptPath))
                {
                    Localizer.LogDebug(
                        StringTable.Get(63368));
                    return;
                }

                ConfigUpdater.LogInfo(
                    queueData.ConfigData,
                    StringTable.Get(63506));
                Localizer.LogDebug(
                    StringTable.Get(63567));
                // The document is built the same way as for the subfolder script, so both scripts
                // see the same fields for a given split command.
                var document = new Document();
                FillDocumentModel(ref document, barcodes,
                    splitCommand, queueData);
                Runspace runspace = RunspaceFactory.CreateRunspace(RunspaceConfiguration.Create());
                runspace.Open();
                Pipeline pipeline = runspace.CreatePipeline();
                Command command =
                    new Command(queueData.ConfigData.PowerShellScriptPath);
                CommandParameter commandParameter =
                    new CommandParameter(
                        StringTable.Get(62448),
                        document);
                command.Parameters.Add(commandParameter);
                pipeline.Commands.Add(command);
                Localizer.LogDebug(
                    StringTable.Get(62473));
                pipeline.Invoke();
                runspace.Close();
                ConfigUpdater.LogInfo(
                    queueData.ConfigData,
                    StringTable.Get(63668));
            }
            catch (Exception ex)
            {
                Localizer.LogDebug(
                    StringTable.Get(63737) + ex);
                // Rethrowing with a bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Runs the pre-launch script before a file is processed. The script may rename the
        /// configuration to use, which replaces queueData.ConfigData, and may ask for the file to
        /// be skipped through the out flag.
        /// </summary>
        internal static void RunPreLaunchScripts(QueueData queueData,
            out bool skipFile)
        {
            try
            {
                ConfigNameFilter nameFilter =
                    new ConfigNameFilter();
                // The out parameter is given its default before any early return, because the
                // compiler requires it to be set on every path; the default comes from a
                // configured number compared with zero.
                skipFile =
                    ConfigNumbers.Get(9633) != 0;
                // No configuration flag is checked here: with the feature licensed, the script
                // runs whenever the file at the configured path exists.
                if (!LicenceManager.IsFeatureEnabled(
                        StringTable.Get(33761)))
                {
                    return;
                }

                if (!File.Exists(queueData.ConfigData.PathToPreLaunchPowerShellScripts))
                {
                    Log.Error(
                        StringTable.Get(63818));
                    return;
                }

                ConfigUpdater.LogInfo(
                    queueData.ConfigData,
                    StringTable.Get(63887));
                var document = new Document();
                // Passing null for barcodes and split command selects the short branch of
                // FillDocumentModel: only source path and configuration identity are filled, since
                // no split has happened yet.
                FillDocumentModel(ref document, null, null, queueData);
                Runspace runspace = RunspaceFactory.CreateRunspace(RunspaceConfiguration.Create());
                runspace.Open();
                Pipeline pipeline = runspace.CreatePipeline();
                Command command =
                    new Command(queueData.ConfigData.PathToPreLaunchPowerShellScripts);
                CommandParameter commandParameter =
                    new CommandParameter(
                        StringTable.Get(62448),
                        document);
                command.Parameters.Add(commandParameter);
                pipeline.Commands.Add(command);
                Localizer.LogDebug(
                    StringTable.Get(63978));
                var collection = pipeline.Invoke();
                runspace.Close();
                // The lookup name starts empty, so a script that returns no name leaves the
                // configuration unchanged in the check below.
                nameFilter.ConfigurationLookupName = "";
                var skipValue = "";
                foreach (var result in collection)
                {
                    foreach (DictionaryEntry entry in (Hashtable) result.BaseObject)
                    {
                        var key = (string) entry.Key;
                        var value = entry.Value.ToString();
                        Localizer.LogDebug(
                            StringTable.Get(62562) + key +
                            StringTable.Get(62629) + value);
                        // The script answers through two keys, a configuration name and a skip
                        // value. Later entries overwrite earlier ones, as in the subfolder runner.
                        if (key == StringTable.Get(64043))
                        {
                            nameFilter.ConfigurationLookupName =
                                value.ToString();
                        }

                        if (key == StringTable.Get(64076))
                        {
                            skipValue = value.ToString();
                        }
                    }
                }

                ConfigUpdater.LogInfo(
                    queueData.ConfigData,
                    StringTable.Get(64105));
                // A configuration name returned by the script switches the whole document to the
                // first configuration in ConfigurationStore.ConfigDataList whose name matches
                // case-insensitively. An unknown name is logged and the current configuration is
                // kept.
                if (!string.IsNullOrEmpty(nameFilter.ConfigurationLookupName))
                {
                    ConfigurationData configuration = ConfigurationStore.ConfigDataList
                        .FirstOrDefault<ConfigurationData>(
                            nameFilter.MatchesConfigurationName);
                    if (configuration != null)
                    {
                        // This message is logged against the old configuration because the switch
                        // happens on the next line.
                        ConfigUpdater.LogInfo(
                            queueData.ConfigData, StringTable.
                                Get(64182) + configuration.
                                ConfigurationName);
                        queueData.ConfigData = configuration;
                    }
                    else
                    {
                        ConfigUpdater.LogInfo(
                            queueData.ConfigData,
                            StringTable.Get(64249) +
                            nameFilter.ConfigurationLookupName.ToLower() +
                            StringTable.Get(64274));
                    }
                }

                // The skip value is compared in lower case, so the script may return it in any
                // case; any other value keeps the default set at the start.
                if (!string.IsNullOrEmpty(skipValue) && skipValue.ToLower() ==
                    StringTable.Get(12855))
                {
                    ConfigUpdater.LogInfo(
                        queueData.ConfigData,
                        StringTable.Get(64305));
                    skipFile =
                        ConfigNumbers.Get(9637) != 0;
                }
            }
            catch (Exception ex)
            {
                Localizer.LogDebug(
                    StringTable.Get(63737) + ex);
                // Any failure, including a non-Hashtable output or a bad configuration lookup,
                // sets the flag from a separate configured number instead of rethrowing. A
                // configuration switch made before the failure stays in place.
                skipFile =
                    ConfigNumbers.Get(9641) != 0;
            }
        }

        /// <summary>
        /// Lets a script filter or rewrite the barcodes found on a file. The script's output
        /// replaces the detected set completely. On every early exit and on any outer failure the
        /// original array is returned unchanged.
        /// </summary>
        internal static CustomBarcode[] RunPostDetectionScript(QueueData queueData,
            CustomBarcode[] detected)
        {
            try
            {
                if (!queueData.ConfigData.PostDetectionPowerShellEnabled)
                {
                    return detected;
                }

                if (!LicenceManager.IsFeatureEnabled(
                        StringTable.Get(33761)))
                {
                    Log.Warn(
                        StringTable.Get(64378));
                    return detected;
                }

                // Checking for an empty path first avoids calling File.Exists on it, and lets the
                // warning show the configured path in both cases.
                if (string.IsNullOrEmpty(queueData.ConfigData.PostDetectionPowerShellPath) ||
                    !File.Exists(queueData.ConfigData.PostDetectionPowerShellPath))
                {
                    Log.Warn(
                        StringTable.Get(64556),
                        queueData.ConfigData.PostDetectionPowerShellPath);
                    return detected;
                }

                Log.Trace(
                    StringTable.Get(64724));
                ConfigUpdater.LogInfo(
                    queueData.ConfigData,
                    StringTable.Get(64856));
                // Only page, text and type are handed to the script; position and other source
                // details on CustomBarcode are not passed, so they are missing from the returned
                // barcodes.
                var detectedBarcodes = new List<DetectedBarcode>();
                if (detected != null)
                {
                    var source = detected;
                    // Start index and step both come from configured numbers, so the barcodes
                    // copied depend on those values rather than always being every element.
                    for (var i = ConfigNumbers.Get(9645);
                        i < source.Length;
                        i += ConfigNumbers.Get(9649))
                    {
                        var customBarcode = source[i];
                        detectedBarcodes.Add(new DetectedBarcode
                        {
                            Page = customBarcode.Page,
                            BarcodeText = customBarcode.BarcodeString,
                            Type = customBarcode.Type
                        });
                    }
                }

                Log.Trace(
                    StringTable.Get(64945),
                    detectedBarcodes.Count);
                Runspace runspace = RunspaceFactory.CreateRunspace(RunspaceConfiguration.Create());
                runspace.Open();
                Pipeline pipeline = runspace.CreatePipeline();
                var command =
                    new Command(queueData.ConfigData.PostDetectionPowerShellPath);
                // The list goes in under a separate parameter name from the document used by the
                // other scripts.
                command.Parameters.Add(
                    new CommandParameter(
                        StringTable.Get(65060),
                        detectedBarcodes));
                pipeline.Commands.Add(command);
                var collection = pipeline.Invoke();
                runspace.Close();
                Log.Trace(
                    StringTable.Get(65077),
                    collection.Count);
                // Output objects are converted one at a time, so one bad object is logged and
                // dropped while the rest are kept; output with no usable objects yields an empty
                // array, not the original.
                var processedBarcodes = new List<CustomBarcode>();
                foreach (var result in collection)
                {
                    try
                    {
                        var hashtable = (Hashtable) result.BaseObject;
                        var processedBarcode = new CustomBarcode
                        {
                            Page = Convert.ToInt32(hashtable[
                                StringTable.Get(61192)]),
                            BarcodeString = hashtable[
                                StringTable.Get(65186)]
                                ?.ToString() ?? string.Empty,
                            Type = hashtable[
                                StringTable.Get(61340)]
                                ?.ToString() ?? string.Empty
                        };
                        processedBarcodes.Add(processedBarcode);
                        Log.Trace(
                            StringTable.Get(65209),
                            processedBarcode.BarcodeString, processedBarcode.Page,
                            processedBarcode.Type);
                    }
                    catch (Exception ex)
                    {
                        Log.Warn(
                            StringTable.Get(65351), ex.Message);
                    }
                }

                // The before and after counts show how many barcodes the script removed or added;
                // with no input array a configured number stands in for the input count.
                ConfigUpdater.LogInfo(
                    queueData.ConfigData,
                    string.Format(
                        StringTable.Get(65507),
                        (detected != null ? detected.Length : ConfigNumbers.Get(9653)),
                        processedBarcodes.Count));
                Log.Trace(
                    StringTable.Get(65659),
                    (detected != null ? detected.Length : ConfigNumbers.Get(9657)),
                    processedBarcodes.Count);
                return processedBarcodes.ToArray();
            }
            catch (Exception ex)
            {
                Log.Error(
                    StringTable.Get(65780),
                    ex.Message);
                ConfigUpdater.LogError(
                    queueData.ConfigData, "",
                    StringTable.Get(66002) +
                    ex.Message);
                // Returning the input on failure means a broken script never loses detections, but
                // also never filters them.
                return detected;
            }
        }

        /// <summary>
        /// Fills the Document handed to the scripts. With both barcodes and splitCommand present it
        /// describes one split output, with pages and their barcodes. Otherwise only file and
        /// configuration identity are set. Exceptions are logged and swallowed, so the caller may
        /// get a partly filled document.
        /// </summary>
        internal static void FillDocumentModel(ref Document document,
            CustomBarcode[] barcodes,
            SplitCommandTableModel splitCommand, QueueData queueData)
        {
            try
            {
                Localizer.LogDebug(
                    StringTable.Get(66087));
                // Only the null checks choose the branch; the barcodes array itself is never read,
                // and page barcodes come from queueData.RecognitionResultsTotal instead.
                if (barcodes == null || splitCommand == null)
                {
                    document.SourceFilePath = queueData.FilePath;
                    document.ConfigurationGuid =
                        queueData.ConfigData.ConfigurationGuid.ToString();
                    document.ConfigurationName =
                        queueData.ConfigData.ConfigurationName;
                    // The configuration file path is the store folder plus a fixed name from the
                    // string table, the same in both branches.
                    document.ConfigurationFilePath =
                        ConfigurationStore.configFolderPath +
                        StringTable.Get(66146);
                }
                else
                {
                    document.BackupFilePath = queueData.FullBackupPath;
                    document.Subfolder = splitCommand.OutputSubFolder;
                    document.ProcessingStartTime =
                        queueData.FileProcessStartTime;
                    document.ConfigurationGuid = queueData
                        .ConfigData.
                        ConfigurationGuid.
                        ToString();
                    document.ConfigurationName =
                        queueData.ConfigData.ConfigurationName;
                    document.DestinationFilePath =
                        splitCommand.FullOutputPath;
                    // Page count excludes removed pages: five page numbers with two removed gives
                    // 3.
                    document.NumberOfPages = splitCommand.PageNumbers
                                                 .Count -
                                             splitCommand
                                                 .CountOfRemovedPages;
                    document.NumberOfRemovedPages =
                        splitCommand.CountOfRemovedPages;
                    document.SourceFilePath = queueData.FilePath;
                    document.ConfigurationFilePath =
                        ConfigurationStore.configFolderPath +
                        StringTable.Get(66146);
                    document.UsedBarcode = splitCommand.BarcodeText;
                    document.ErrorReason =
                        splitCommand.ErrorReason.ToString();
                    // The error flag is turned into 1 or 0 and compared with a configured number,
                    // so which state counts as a true result depends on that value.
                    document.Result = (splitCommand.IsErrorDocument ? 1 : 0) ==
                        ConfigNumbers.Get(9661);
                    // An empty PageNumbers list makes Min throw; the catch below then leaves the
                    // document without pages or end page.
                    document.StartPage = splitCommand.PageNumbers.Min();
                    document.EndPage = splitCommand.PageNumbers.Max();
                    document.Pages = new List<Page>();
                    Localizer.LogDebug(
                        StringTable.Get(66183) +
                        document.StartPage +
                        StringTable.Get(58834) +
                        document.EndPage +
                        StringTable.Get(18444));
                    // Walks every number from the lowest to the highest page by a configured step,
                    // whether or not it appears in PageNumbers, so gaps in the split still get
                    // Page entries.
                    for (var pageNumber = splitCommand.PageNumbers
                        .Min();
                        pageNumber <=
                        splitCommand.PageNumbers.Max();
                        pageNumber +=
                        ConfigNumbers.Get(9689))
                    {
                        Localizer.LogDebug(
                            StringTable.Get(66268) +
                            pageNumber +
                            StringTable.Get(18444));
                        Localizer.LogDebug(
                            StringTable.Get(66331) +
                            queueData.RecognizedTextOnPages?.Count +
                            StringTable.Get(18444));
                        var page = new Page
                        {
                            Number = pageNumber
                        };
                        // The ContainsKey check comes first so pages without recognised text get
                        // an empty string rather than a default value from the lookup.
                        if (queueData.RecognizedTextOnPages != null &&
                            queueData.RecognizedTextOnPages.ContainsKey(
                                pageNumber))
                        {
                            Localizer.LogDebug(
                                StringTable.Get(66404) +
                                pageNumber);
                            page.RecognizedText = queueData.RecognizedTextOnPages
                                .SingleOrDefault(entry =>
                                    entry.Key ==
                                    pageNumber).Value;
                        }
                        else
                        {
                            page.RecognizedText = "";
                        }

                        if (queueData.RecognitionResultsTotal != null)
                        {
                            // Every detected barcode for the whole file is scanned for each page,
                            // keeping only those whose page matches; position comes from the
                            // barcode's source left and top.
                            foreach (var customBarcode in queueData.RecognitionResultsTotal)
                            {
                                if (customBarcode.Page == pageNumber)
                                {
                                    var item = new Barcode
                                    {
                                        Text = customBarcode.BarcodeString,
                                        Type = customBarcode.SourceInformation.TypeString,
                                        X = customBarcode.SourceInformation.Left,
                                        Y = customBarcode.SourceInformation.Top
                                    };
                                    page.Barcodes.Add(item);
                                }
                            }
                        }

                        document.Pages.Add(page);
                    }
                }
            }
            catch (Exception ex)
            {
                Localizer.LogDebug(
                    StringTable.Get(66479) + ex.Message);
            }
        }

        /// <summary>
        /// Holds the configuration name returned by the pre-launch script and supplies the
        /// predicate used to find a matching configuration.
        /// </summary>
        private sealed class ConfigNameFilter
        {
            internal bool MatchesConfigurationName(ConfigurationData configuration)
            {
                // Both sides are lower-cased, so the match ignores case; a null configuration name
                // throws, which the pre-launch runner's catch handles.
                return configuration.ConfigurationName.ToLower() == this.ConfigurationLookupName.ToLower();
            }

            public string ConfigurationLookupName;
        }
    }
}
