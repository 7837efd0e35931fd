/*
 * Sets up a first-run working area under the user's Documents folder. It creates three subfolders
 * below a BarcodeOCR directory, registers one default watcher configuration that points at them,
 * and copies a default configuration file from the application's install directory if none exists
 * yet. The folder and configuration names come from Localizer. All steps run in order inside one
 * try block, so any exception skips the remaining steps without reporting anything.
 */
using System;
using System.IO;
using BarcodeOCR.Contracts;
using BarcodeOCR.Contracts.Configuration;

namespace Licensing
{
    internal static class FolderSetup
    {
        /// <summary>
        /// Repeated calls leave existing folders alone, because each folder is created only when
        /// missing, but every call hands one more configuration with a new Guid to the store.
        /// </summary>
        internal static void Initialize()
        {
            try
            {
                // The names are translated keys: the destination folder uses "Error", the error
                // folder uses "Folder", and the configuration name uses "Watcher".
                string defaultFolderName = Localizer.Translate("Default");
                string destinationFolderName = Localizer.Translate("Error");
                string errorFolderName = Localizer.Translate("Folder");
                string configurationName = Localizer.Translate("Watcher");
                string configFileName = Localizer.Translate("Default.cfg");
                // Personal resolves to the Documents folder, and the BarcodeOCR root is appended
                // with a backslash, so these paths use Windows separators.
                string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string defaultFolderPath = Path.Combine(documentsPath + @"\BarcodeOCR", defaultFolderName);
                if (!Directory.Exists(defaultFolderPath))
                {
                    // CreateDirectory also creates the BarcodeOCR parent if it is missing, so no
                    // separate step is needed for it.
                    Directory.CreateDirectory(defaultFolderPath);
                }
                string destinationFolderPath = Path.Combine(documentsPath + @"\BarcodeOCR", destinationFolderName);
                if (!Directory.Exists(destinationFolderPath))
                {
                    Directory.CreateDirectory(destinationFolderPath);
                }
                string errorFolderPath = Path.Combine(documentsPath + @"\BarcodeOCR", errorFolderName);
                if (!Directory.Exists(errorFolderPath))
                {
                    Directory.CreateDirectory(errorFolderPath);
                }

                // These are the defaults for a new configuration, and its error and destination
                // paths are the folders just ensured above.
                ConfigurationData config = new ConfigurationData
                {
                    ConvertOutputFileToPdfA = true,
                    RemoveBlankPageThreshold = 245,
                    UseMulticore = true,
                    IntelligentMultiAnalysis = true,
                    ValidatePartialAreas = true,
                    Layout = 2,
                    BarcodeMatchFactor = 95,
                    DuplexDocumentSplit = true,
                    CertifyDocuments = false,
                    PathToCertificate = "",
                    EncryptDocuments = false,
                    CompressDocument = false,
                    NewQualityAfterCompression = 0,
                    SaveFilesAsTiff = false,
                    FilterIsRegularExpression = false,
                    Code11Checksum = false,
                    Code39Checksum = false,
                    Code93Checksum = false,
                    Inter2of5Checksum = false,
                    LongFileProcessing = false,
                    NoSplitScanCompleteDocument = false,
                    ErrorDuplicatesID = false,
                    OverwriteErrorDups = false,
                    TargetDuplicatesWithID = false,
                    OverwriteTargetDuplicates = false,
                    MoveDuplicatesFromTargetToError = false,
                    UseOriginalFileName = false,
                    StartApplication = false,
                    StartApplicationPath = "",
                    TresholdEnabled = false,
                    Treshold = 200,
                    TresholdLevel = 3,
                    TresholdCount = 2,
                    TresholdStep = 2,
                    ErrorFolderPath = errorFolderPath,
                    DestinationFolderPath = destinationFolderPath,
                    ConfigurationName = configurationName,
                    ConfigurationGuid = Guid.NewGuid(),
                    ReadThreshold = 200,
                    AdvancedSplit = false,
                    SkipBarcodePages = false,
                    NoRenaming = false,
                    AcceptIdenticalBarCodes = false,
                    ForceIdenticalBarcodes = true,
                    Prepend = false,
                    Append = false,
                    PrependTimeStamp = false,
                    AppendTimeStamp = false,
                    PrependOldFilename = false,
                    AppendOldFilename = false,
                    RenameFilesInErrorFolder = false,
                    SuccessfulProgramOutput = true,
                    ErrorProgramOutput = true,
                    MaximumWatcherTime = false,
                    IgnoreDuplicates = false,
                    PrependText = "",
                    SplitSinglePages = false,
                    ReplaceInvalidCharacters = false,
                    UseSubfolderTemplate = false,
                    SelectedTemplate = 1,
                    SubfolderTemplateParameter = "Default",
                    OCRPerformanceMode = false,
                    CreateSearchableDocuments = false,
                    OcrSpeedOrQuality = 1,
                    CreateSubFolders = false,
                    PDFRenderText = false,
                    Disabled = false
                };
                // The list-valued settings are filled after construction, and the watched folder
                // is the first path created above.
                config.OCRLanguages.Add("Deutsch");
                config.OCRLanguages.Add("English");
                config.AllowedAreas.Add(ConfigNumbers.GetInt32(12232));
                config.WatcherFolderPath.Add(defaultFolderPath);
                config.BarCodeType.Add("Code128");
                config.BarCodeType.Add("Code39");
                config.Orientation.Add("Portrait");
                config.Orientation.Add("Landscape");

                // The configuration is stored before the file copy, so a failed copy still leaves
                // it registered.
                new ConfigurationStore().AddConfiguration(config);
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // The file name is the translated "Default.cfg" key followed by the suffix from
                // StringTable.Get(59548), and the same name is used for both source and target.
                if (!File.Exists(documentsPath + @"\BarcodeOCR\" + configFileName + StringTable.Get(59548)))
                {
                    // The source is the default subfolder of the application base directory, which
                    // normally ends with a separator. A missing source throws here and is
                    // swallowed by the catch below.
                    File.Copy(baseDirectory + @"default\" + configFileName + StringTable.Get(59548), documentsPath + @"\BarcodeOCR\" + configFileName + StringTable.Get(59548));
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
