/*
 * Holds every setting of one configuration as a flat set of settable properties, marked
 * [Serializable] for the runtime serializer. The constructor creates empty collections for the
 * folder paths, barcode types, orientations, file name replacements, allowed areas and OCR
 * languages, and sets BackupFolderPath to an empty string. Every other string stays null, and
 * every number and flag starts at its type default. Only NewQualityAfterCompression adds logic,
 * returning 75 when its stored value is below 1. All other properties, whether auto-implemented or
 * backed by explicit fields, store and return values unchanged, with no validation and no
 * cross-checks between related settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using BarcodeOCR.Contracts.Models;

namespace BarcodeOCR.Contracts.Configuration
{
    /// <summary>
    /// This is the class that saves all configuration data for the configuration file.
    /// </summary>
    [Serializable]
    public class ConfigurationData
    {
        /// <summary>
        /// Gives each collection property an empty instance, so callers can Add to a new
        /// configuration without null checks; setters can still replace any of them with null
        /// later.
        /// </summary>
        public ConfigurationData()
        {
            // The four StringCollection properties are set through their backing fields, and the
            // getters return these same instances, so adding to WatcherFolderPath changes this
            // object directly.
            _watcherFolderPath = new StringCollection();
            _splitDocumentsFolderPath = new StringCollection();
            _barCodeType = new StringCollection();
            _orientation = new StringCollection();

            // FileNameReplacements and AllowedAreas start empty rather than null, so readers that
            // iterate them on a new configuration simply see no entries.
            FileNameReplacements = new List<Replacement>();
            AllowedAreas = new List<int>();

            // No initializer sets BackupFolderPath, so it is null here and this branch always
            // assigns the empty string; a new configuration therefore reads BackupFolderPath as ""
            // while every other string property reads null.
            if (this.BackupFolderPath == null)
                this.BackupFolderPath = string.Empty;

            // OCRLanguages starts as an empty list, and no default entry is added.
            OCRLanguages = new List<string>();
        }
        public bool IntelligentMultiAnalysis { get; set; }
        public bool DeactivateInputFilePasswordCheck { get; set; }

        /// <summary>
        /// UseLoadBalancing, LoadBalancingPath and the two load balancing counts are independent
        /// values; nothing in this class keeps LoadBalancingFileCounter within
        /// LoadBalancingNumberOfFiles or resets it.
        /// </summary>
        public bool UseLoadBalancing { get; set; }
        public string LoadBalancingPath { get; set; }

        public int LoadBalancingNumberOfFiles { get; set; }
        public int LoadBalancingFileCounter { get; set; }

        public bool CustomOCRFont { get; set; }
        public string PdfAStandard { get; set; }

        /// <summary>
        /// Each PowerShell option pairs a flag with a path string, here and again at
        /// PowerShellScriptPath and LaunchPowerShellScript; this class never checks that the path
        /// is set when its flag is true.
        /// </summary>
        public string PathToPreLaunchPowerShellScripts { get; set; }
        public bool PreLaunchPowerShellScript { get; set; }

        public bool PostDetectionPowerShellEnabled { get; set; }
        public string PostDetectionPowerShellPath { get; set; }
        public int ScoreToRotatePage { get; set; }

        public bool AddTextFromBarcodeToPage { get; set; }

        /// <summary>
        /// The hash provider and time-stamping values are plain strings kept exactly as assigned,
        /// all null on a new instance.
        /// </summary>
        public string FileSigningHashProvider { get; set; }
        public string CertificateTimeStampingUsername { get; set; }
        public string CertificateTimeStampingHash { get; set; }
        public string CertificateTimeStampingPassword { get; set; }
        public string CertificateTimeStampingServer { get; set; }

        public bool KeepVectorizedPages { get; set; }

        /// <summary>
        /// Three separate flags; nothing here makes the success and error flags depend on
        /// SendFilesViaMail.
        /// </summary>
        public bool SendFilesViaMail { get; set; }
        public bool SendErrorFilesViaMail { get; set; }
        public bool SendSuccessFilesViaMail { get; set; }
        /// <summary>
        /// SendMailServer defaults to null and SendMailPort to 0, so a new configuration names no
        /// mail server until both are assigned.
        /// </summary>
        public string SendMailServer { get; set; }
        /// <summary>
        /// Port of smtp server
        /// </summary>
        public int SendMailPort { get; set; }
        public string SendMailUser { get; set; }
        /// <summary>
        /// Password encryoted with windows data protection library
        /// </summary>
        public string SendMailPassEncrypted { get; set; }
        public bool SendMailUseSSL { get; set; }
        public bool SendMailIgnoreCertificateErrors { get; set; }

        /// <summary>
        /// Success and error mails have parallel sets of settings (sender, receiver, subject,
        /// message, HTML flag, delete-after flag); the class stores each set on its own and never
        /// copies values from one set to the other.
        /// </summary>
        public string SendMailSuccessSender { get; set; }
        public string SendMailSuccessReceiver { get; set; }
        public string SendMailSuccessSubject { get; set; }
        public string SendMailSuccessMessage { get; set; }
        public bool SendMailSuccessUseHTML { get; set; }
        public bool SendMailSuccessDeleteAfter { get; set; }

        public string SendMailErrorSender { get; set; }
        public string SendMailErrorReceiver { get; set; }
        public string SendMailErrorSubject { get; set; }
        public string SendMailErrorMessage { get; set; }
        public bool SendMailErrorUseHTML { get; set; }
        public bool SendMailErrorDeleteAfter { get; set; }

        /// <summary>
        /// RemoveBlankPageThreshold and the later BlankPageThreshold are separate doubles next to
        /// RemoveBlankPages; both start at 0.0, and no range is enforced.
        /// </summary>
        public double RemoveBlankPageThreshold { get; set; }

        public bool MoveZugpferd { get; set; }
        public string ZugpferdDirectory { get; set; }

        public bool Disabled { get; set; }
        public bool DoNotSearchForBarcodes { get; set; }

        /// <summary>
        /// Nine independent optimization flags, all false on a new instance; this class does not
        /// exclude combinations such as OptimizationConvertToGrey together with
        /// OptimizationConvertToBw.
        /// </summary>
        public bool OptimizationRerender { get; set; }
        public bool OptimizationFixInverted { get; set; }
        public bool OptimizationRemoveColourNoise { get; set; }
        public bool OptimizationDespecle { get; set; }
        public bool OptimizationRemoveHoles { get; set; }
        public bool OptimizationDocumentBorder { get; set; }
        public bool OptimizationDeskewPages { get; set; }
        public bool OptimizationConvertToGrey { get; set; }
        public bool OptimizationConvertToBw { get; set; }

        public List<string> OCRLanguages { get; set; }

        /// <summary>
        /// Colour, grey and black-and-white compression each use an enable flag plus a To and a
        /// LargerThan int; all start at false and 0, and the class checks no relation between the
        /// two numbers.
        /// </summary>
        public bool CompressionChangeColor { get; set; }
        public int CompressionChangeColorTo { get; set; }
        public int CompressionChangeColorLargerThan { get; set; }
        public bool CompressionChangeGrey { get; set; }
        public int CompressionChangeGreyTo { get; set; }
        public int CompressionChangeGreyLargerThan { get; set; }
        public bool CompressionChangeBw { get; set; }
        public int CompressionChangeBwTo { get; set; }
        public int CompressionChangeBwLargerThan { get; set; }

        public bool AppendPagesToExistingFile { get; set; }
        /// <summary>
        /// QueueData.CompareTo reads Priority first, and the item whose configuration has the
        /// larger Priority sorts earlier: with 5 against 2, the item with 5 comes first. Equal
        /// priorities fall back to comparing QueueData.CompareAbleDate.
        /// </summary>
        public int Priority { get; set; }

        public bool AddTextWatermark { get; set; }
        public string TextWatermarkContent { get; set; }
        /// <summary>
        /// The horizontal Position of Watermark
        /// -1 means left
        /// 0 means middle
        /// 1 means right
        /// </summary>
        public int HorizontalWatermarkPosition { get; set; }
        /// <summary>
        /// The vertical position of Watermark
        /// -1 means bottom
        /// 0 means middle
        /// 1 means top
        /// </summary>
        public int VerticalWatermarkPosition { get; set; }
        /// <summary>
        /// Color is a struct, so both watermark colours start as Color.Empty rather than null, and
        /// readers can test IsEmpty to find an unset colour. The two watermark position ints above
        /// start at 0, which their comments define as middle.
        /// </summary>
        public Color TextWatermarkForegroundColor { get; set; }
        public Color TextWatermarkBackgroundColor { get; set; }

        /// <summary>
        /// Defines if multiple split into one group should be split into subfolder
        /// </summary>
        public bool SplitIntoNStacks { get; set; }
        /// <summary>
        /// SplitIntoNStacksStackSize starts at 0 and accepts any int, including 0 or negatives; the
        /// code reading it decides what such values mean.
        /// </summary>
        public int SplitIntoNStacksStackSize { get; set; }

        public bool ConvertImagesToPdf { get; set; }

        /// <summary>
        /// State if script or template defines subfolders
        /// </summary>
        public bool UseSubfolderScript { get; set; }

        /// <summary>
        /// UseSubfolderTemplate, SubfolderScriptPath, SelectedTemplate and
        /// SubfolderTemplateParameter are stored independently of UseSubfolderScript and
        /// CreateSubFolders; nothing here stops both Use flags from being true at once.
        /// </summary>
        public bool UseSubfolderTemplate { get; set; }
        public string SubfolderScriptPath { get; set; }

        /// <summary>
        /// Defines if barcode group should be put in a subfolder
        /// </summary>
        public bool CreateSubFolders { get; set; }

        public int SelectedTemplate { get; set; }

        public string SubfolderTemplateParameter { get; set; }

        public bool OCRPerformanceMode { get; set; }
        public bool UseAlternativeRecognition { get; set; }

        /// <summary>
        /// ConvertToPdfFormatVersion and, further down, NewDPIResolution are strings rather than
        /// numbers, so any parsing and its failure handling happen where they are read; both
        /// default to null.
        /// </summary>
        public string ConvertToPdfFormatVersion { get; set; }
        public double BlankPageThreshold { get; set; }
        public bool RemoveBlankPages { get; set; }
        public string PowerShellScriptPath { get; set; }
        public bool LaunchPowerShellScript { get; set; }


        /// <summary>
        /// FileNameReplacements keeps Replacement pairs in list order; this class neither removes
        /// duplicate Source values nor applies the replacements.
        /// </summary>
        public List<Replacement> FileNameReplacements { get; set; }
        public string CallApplicationOncePerInputFile { get; set; }
        public bool CreateSearchableDocuments { get; set; }
        /// <summary>
        /// OcrSpeedOrQuality is a bare int defaulting to 0; this class gives its values no names or
        /// range.
        /// </summary>
        public int OcrSpeedOrQuality { get; set; }
        public string OcrAllowedCharacters { get; set; }
        public string OcrIgnoreCharacters { get; set; }
        public bool RotatePages { get; set; }
        public bool ChangeResolution { get; set; }
        public string NewDPIResolution { get; set; }
        public bool ConvertToBlackAndWhite { get; set; }
        public bool ProcessEachValidBarcode { get; set; }
        public bool RepairDocument { get; set; }
        public bool SignDocuments { get; set; }
        public bool DoNotLimitProcessTime { get; set; }

        public string FolderSeperatorBarcodeType { get; set; }
        public string BackupFolderPath { get; set; }
        public bool WriteInfoFile { get; set; }
        public string BarcodeEncoder { get; set; }

        /// <summary>
        /// Despite the Encrypted suffix, this class only stores these strings and performs no
        /// encryption or decryption itself, so values arrive and leave in whatever form the caller
        /// uses.
        /// </summary>
        public string ViewPasswordEncrypted { get; set; }
        public string EditPasswordEncrypted { get; set; }

        public string PassForCertificateEncrypted { get; set; }
        public bool ConvertOutputFileToPdfA { get; set; }
        public bool UseMulticore { get; set; }
        public bool ValidatePartialAreas { get; set; }

        /// <summary>
        /// AllowedAreas starts as the empty int list created by the constructor;
        /// ValidatePartialAreas is a separate flag, and the class does not tie the two together.
        /// </summary>
        public List<int> AllowedAreas { get; set; }

        public int Layout { get; set; }
        public int BarcodeMatchFactor { get; set; }
        public string AreaPagePreviewImagePath { get; set; }

        public bool DuplexDocumentSplit { get; set; }

        public bool CertifyDocuments { get; set; }
        public string PathToCertificate { get; set; }
        public bool EncryptDocuments { get; set; }

        public bool CompressDocument { get; set; }
        /// <summary>
        /// Backing field for NewQualityAfterCompression; it stays 0 until set, and the getter below
        /// overwrites it whenever it holds a value under 1.
        /// </summary>
        private int _newQualityAfterCompression;
        public int NewQualityAfterCompression
        {
            get
            {
                // Any stored value below 1 (0 on a new instance, or a negative number) is replaced
                // by 75 and written back, so this read returns 75 and later reads see 75 too.
                // Values of 1 or more, including ones above 100, pass through unchanged.
                if (_newQualityAfterCompression < 1)
                {
                    _newQualityAfterCompression = 75;
                }
                return _newQualityAfterCompression;
            }
            set
            {
                // The setter stores the value as given, so an assigned 0 or -5 lasts only until
                // the next read turns it into 75.
                _newQualityAfterCompression = value;
            }
        }

        public bool SaveFilesAsTiff { get; set; }
        public bool FilterIsRegularExpression { get; set; }

        /// <summary>
        /// Checksum flags for four symbologies, all false by default; they are plain flags with no
        /// link to the entries in BarCodeType.
        /// </summary>
        public bool Code11Checksum { get; set; }
        public bool Code39Checksum { get; set; }
        public bool Code93Checksum { get; set; }
        public bool Inter2of5Checksum { get; set; }

        /// <summary>
        /// From here on, properties use explicit backing fields, but each getter and setter only
        /// reads and writes its field, so they behave like the auto-properties above.
        /// </summary>
        private bool _longFileProcessing;
        public bool LongFileProcessing
        {
            get
            {
                return _longFileProcessing;
            }
            set
            {
                _longFileProcessing = value;
            }
        }
        private bool _noSplitScanCompleteDocument;
        public bool NoSplitScanCompleteDocument
        {
            get
            {
                return _noSplitScanCompleteDocument;
            }
            set
            {
                _noSplitScanCompleteDocument = value;
            }
        }
        /// <summary>
        /// Backing field names do not always match their properties: _renameErrorId backs
        /// ErrorDuplicatesID, _overwriteError backs OverwriteErrorDups and, further down,
        /// _tagetDupError backs MoveDuplicatesFromTargetToError; search by property name when
        /// tracing a setting.
        /// </summary>
        private bool _renameErrorId;
        public bool ErrorDuplicatesID
        {
            get
            {
                return _renameErrorId;
            }
            set
            {
                _renameErrorId = value;
            }
        }
        private bool _overwriteError;
        public bool OverwriteErrorDups
        {
            get
            {
                return _overwriteError;
            }
            set
            {
                _overwriteError = value;
            }
        }

        /// <summary>
        /// The three target-duplicate flags are independent; nothing here prevents
        /// OverwriteTargetDuplicates and MoveDuplicatesFromTargetToError from both being true.
        /// </summary>
        private bool _targetDupID;
        public bool TargetDuplicatesWithID
        {
            get
            {
                return _targetDupID;
            }
            set
            {
                _targetDupID = value;
            }
        }
        private bool _overwriteTargetDup;
        public bool OverwriteTargetDuplicates
        {
            get
            {
                return _overwriteTargetDup;
            }
            set
            {
                _overwriteTargetDup = value;
            }
        }
        private bool _tagetDupError;
        public bool MoveDuplicatesFromTargetToError
        {
            get
            {
                return _tagetDupError;
            }
            set
            {
                _tagetDupError = value;
            }
        }
        private bool _UseOriginalFileName;
        public bool UseOriginalFileName
        {
            get
            {
                return _UseOriginalFileName;
            }
            set
            {
                _UseOriginalFileName = value;
            }
        }
        /// <summary>
        /// _appPath backs StartApplicationPath and _startApp backs StartApplication; the path may
        /// be null while the flag is true.
        /// </summary>
        private string _appPath;
        public string StartApplicationPath
        {
            get
            {
                return _appPath;
            }
            set
            {
                _appPath = value;
            }
        }
        private bool _startApp;
        public bool StartApplication
        {
            get
            {
                return _startApp;
            }
            set
            {
                _startApp = value;
            }
        }
        /// <summary>
        /// The five Treshold values (enabled flag, Treshold, level, count, step) are stored
        /// separately and start at false and 0; no ordering or range between them is enforced here.
        /// </summary>
        private bool _tresholdEnabled;
        public bool TresholdEnabled
        {
            get
            {
                return _tresholdEnabled;
            }
            set
            {
                _tresholdEnabled = value;
            }
        }
        private int _treshold;
        public int Treshold
        {
            get
            {
                return _treshold;
            }
            set
            {
                _treshold = value;
            }
        }
        private int _tresholdLevel;
        public int TresholdLevel
        {
            get
            {
                return _tresholdLevel;
            }
            set
            {
                _tresholdLevel = value;
            }
        }

        private int _tresholdCount;
        public int TresholdCount
        {
            get
            {
                return _tresholdCount;
            }
            set
            {
                _tresholdCount = value;
            }
        }

        private int _tresholdStep;
        public int TresholdStep
        {
            get
            {
                return _tresholdStep;
            }
            set
            {
                _tresholdStep = value;
            }
        }

        /// <summary>
        /// The constructor puts an empty StringCollection in each of these four fields; the setters
        /// accept any value, including null, which the getters then return unchanged.
        /// </summary>
        private StringCollection _watcherFolderPath;
        public StringCollection WatcherFolderPath
        {
            get
            {
                return _watcherFolderPath;
            }
            set
            {
                _watcherFolderPath = value;
            }
        }
        private StringCollection _splitDocumentsFolderPath;
        public StringCollection SplitDocumentsFolderPath
        {
            get
            {
                return _splitDocumentsFolderPath;
            }
            set
            {
                _splitDocumentsFolderPath = value;
            }
        }
        private StringCollection _barCodeType;
        public StringCollection BarCodeType
        {
            get
            {
                return _barCodeType;
            }
            set
            {
                _barCodeType = value;
            }
        }
        private StringCollection _orientation;
        public StringCollection Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                _orientation = value;
            }
        }
        private string _errorFolderPath;
        public string ErrorFolderPath
        {
            get
            {
                return _errorFolderPath;
            }
            set
            {
                _errorFolderPath = value;
            }
        }
        private string _destinationFolderPath;
        public string DestinationFolderPath
        {
            get
            {
                return _destinationFolderPath;
            }
            set
            {
                _destinationFolderPath = value;
            }
        }
        /// <summary>
        /// ReadQuietzone is held as a string, unlike the int ReadThreshold below.
        /// </summary>
        private string _readquietzone;
        public string ReadQuietzone
        {
            get
            {
                return _readquietzone;
            }
            set
            {
                _readquietzone = value;
            }
        }
        private string _configname;
        public string ConfigurationName
        {
            get
            {
                return _configname;
            }
            set
            {
                _configname = value;
            }
        }
        /// <summary>
        /// Guid is a value type, so ConfigurationGuid is Guid.Empty until assigned; the constructor
        /// does not generate one.
        /// </summary>
        private Guid _configGuid;
        public Guid ConfigurationGuid
        {
            get
            {
                return _configGuid;
            }
            set
            {
                _configGuid = value;
            }
        }
        private int _readthreshold;
        public int ReadThreshold
        {
            get
            {
                return _readthreshold;
            }
            set
            {
                _readthreshold = value;
            }
        }

        private bool _advancedSplit;
        public bool AdvancedSplit
        {
            get
            {
                return _advancedSplit;
            }
            set
            {
                _advancedSplit = value;
            }
        }

        private bool _skipBarcodePages;
        public bool SkipBarcodePages
        {
            get
            {
                return _skipBarcodePages;
            }
            set
            {
                _skipBarcodePages = value;
            }
        }

        private bool _noRenaming;
        public bool NoRenaming
        {
            get
            {
                return _noRenaming;
            }
            set
            {
                _noRenaming = value;
            }
        }

        /// <summary>
        /// AcceptIdenticalBarCodes and ForceIdenticalBarcodes are separate flags with no mutual
        /// check, so both can be true at once.
        /// </summary>
        private bool _acceptIdenticalBarCodes;

        public bool AcceptIdenticalBarCodes
        {
            get
            {
                return _acceptIdenticalBarCodes;
            }
            set
            {
                _acceptIdenticalBarCodes = value;
            }
        }
        
        private bool _forceIdenticalBarcodes;

        public bool ForceIdenticalBarcodes
        {
            get
            {
                return _forceIdenticalBarcodes;
            }
            set
            {
                _forceIdenticalBarcodes = value;
            }
        }

        /// <summary>
        /// The prepend and append options (plain, time stamp, old file name) come in independent
        /// pairs with PrependText and AppendText further down; any combination, including prepend
        /// and append together, can be stored.
        /// </summary>
        private bool _prepend;
        public bool Prepend
        {
            get
            {
                return _prepend;
            }
            set
            {
                _prepend = value;
            }
        }
        private bool _append;
        public bool Append
        {
            get
            {
                return _append;
            }
            set
            {
                _append = value;
            }
        }

        private bool _prependTimeStamp;
        public bool PrependTimeStamp
        {
            get
            {
                return _prependTimeStamp;
            }
            set
            {
                _prependTimeStamp = value;
            }
        }
        private bool _appendTimeStamp;
        public bool AppendTimeStamp
        {
            get
            {
                return _appendTimeStamp;
            }
            set
            {
                _appendTimeStamp = value;
            }
        }
        private bool _prependOldFileName;
        public bool PrependOldFilename
        {
            get
            {
                return _prependOldFileName;
            }
            set
            {
                _prependOldFileName = value;
            }
        }
        private bool _appendOldFileName;
        public bool AppendOldFilename
        {
            get
            {
                return _appendOldFileName;
            }
            set
            {
                _appendOldFileName = value;
            }
        }
        private bool _renameFiles;
        public bool RenameFilesInErrorFolder
        {
            get
            {
                return _renameFiles;
            }
            set
            {
                _renameFiles = value;
            }
        }
        private bool _successfulProgramOutput;
        public bool SuccessfulProgramOutput
        {
            get
            {
                return _successfulProgramOutput;
            }
            set
            {
                _successfulProgramOutput = value;
            }
        }
        private bool _errorProgramOutput;
        public bool ErrorProgramOutput
        {
            get
            {
                return _errorProgramOutput;
            }
            set
            {
                _errorProgramOutput = value;
            }
        }
        /// <summary>
        /// _maxwatcherTime is a bool, so MaximumWatcherTime is an on/off flag rather than a
        /// duration.
        /// </summary>
        private bool _maxwatcherTime;
        public bool MaximumWatcherTime
        {
            get
            {
                return _maxwatcherTime;
            }
            set
            {
                _maxwatcherTime = value;
            }
        }
        private bool _ignoreDuplicates;
        public bool IgnoreDuplicates
        {
            get
            {
                return _ignoreDuplicates;
            }
            set
            {
                _ignoreDuplicates = value;
            }
        }
        /// <summary>
        /// Filter is stored as a plain string next to the separate FilterIsRegularExpression flag;
        /// this class never compiles or checks it as a pattern.
        /// </summary>
        private string _filter;
        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;
            }
        }
        private string _prependText;
        public string PrependText
        {
            get
            {
                return _prependText;
            }
            set
            {
                _prependText = value;
            }
        }
        private string _appendText;
        public string AppendText
        {
            get
            {
                return _appendText;
            }
            set
            {
                _appendText = value;
            }
        }
        private string _successText;
        public string SuccessText
        {
            get
            {
                return _successText;
            }
            set
            {
                _successText = value;
            }
        }
        private string _errorText;
        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                _errorText = value;
            }
        }
        private bool _splitSinglepages;
        public bool SplitSinglePages
        {
            get
            {
                return _splitSinglepages;
            }
            set
            {
                _splitSinglepages = value;
            }
        }

        //if true, barcode-separated names may contain PathInvalidCharacters and will be replaced
        private bool _replaceInvalidCharacters;
        public bool ReplaceInvalidCharacters
        {
            get
            {
                return _replaceInvalidCharacters;
            }
            set
            {
                _replaceInvalidCharacters = value;
            }
        }

        /// <summary>
        /// ReplaceText is stored independently of ReplaceInvalidCharacters and defaults to null.
        /// </summary>
        private string _replaceText;
        public string ReplaceText
        {
            get
            {
                return _replaceText;
            }
            set
            {
                _replaceText = value;
            }
        }

        private int _fileProcessStartTime; //gets turned into datetime later

        /// <summary>
        /// This int property differs from QueueData.FileProcessStartTime, which is a DateTime, so
        /// moving a value between the two needs an explicit conversion.
        /// </summary>
        public int FileProcessStartTime
        {
            get
            {
                return _fileProcessStartTime;
            }
            set
            {
                _fileProcessStartTime = value;
            }
        }

        private bool _pdfRenderText;
        public bool PDFRenderText
        {
            get
            {
                return _pdfRenderText;
            }
            set
            {
                _pdfRenderText = value;
            }
        }
    }
}
