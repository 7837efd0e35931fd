/*
 * Gives names to numeric TWAIN capability identifiers as an int-backed enum, so code can pass a
 * readable name where the raw number is needed. The values fall into three bands: five low ones up
 * to 0x0103, general device ones from 0x1000 to 0x1033, and image ones from 0x1100 to 0x1153. Each
 * band has gaps.
 */
namespace IxbevelSoft.Twain
{
    /// <summary>
    /// TWAIN Capabilities
    /// </summary>
    public enum Capability
    {
        /// <summary>
        /// Every member sets its value explicitly, so moving or inserting lines changes no existing
        /// number. Only editing a literal does.
        /// </summary>
        XferCount = 0x0001,
        ICompression = 0x0100,
        IPixelType = 0x0101,
        IUnits = 0x0102,
        IXferMech = 0x0103,

        /// <summary>
        /// Values are hexadecimal. 0x1014 and 0x1015 have no member, so EndOrSer at 0x1016 follows
        /// DuplexEnabled at 0x1013. Casting 0x1014 to Capability gives an unnamed value, and
        /// Enum.IsDefined returns false for it.
        /// </summary>
        Author = 0x1000,
        Caption = 0x1001,
        FeederEnabled = 0x1002,
        FeederLoaded = 0x1003,
        TimeDate = 0x1004,
        SupportedCaps = 0x1005,
        ExtendedCaps = 0x1006,
        AutoFeed = 0x1007,
        ClearPage = 0x1008,
        FeedPage = 0x1009,
        RewindPage = 0x100a,
        Indicators = 0x100b,
        SupportedCapsExt = 0x100c,
        PaperDetectable = 0x100d,
        UIControllable = 0x100e,
        DeviceOnline = 0x100f,
        AutoScan = 0x1010,
        ThumbnailsEnabled = 0x1011,
        Duplex = 0x1012,
        DuplexEnabled = 0x1013,
        EndOrSer = 0x1016,
        JobControl = 0x1017,

        /// <summary>
        /// The numbering continues from JobControl at 0x1017 with no gap. The blank line above only
        /// groups members and changes no value.
        /// </summary>
        Alarms = 0x1018,
        AlarmVolume = 0x1019,
        AutomaticCapture = 0x101A,
        TimeBeforeFirstCapture = 0x101B,
        TimeBetweenCaptures = 0x101C,
        ClearBuffers = 0x101D,
        MaxBatchBuffers = 0x101E,
        DeviceTimeDate = 0x101F,
        PowerSupply = 0x1020,
        CameraPreviewUI = 0x1021,
        SerialNumber = 0x1024,
        Printer = 0x1026,
        PrinterEnabled = 0x1027,
        PrinterIndex = 0x1028,
        PrinterMode = 0x1029,
        PrinterString = 0x102A,
        PrinterSuffix = 0x102B,
        Language = 0x102C,
        FeederAlignment = 0x102D,
        FeederOrder = 0x102E,
        ReacquireAllowed = 0x1030,
        BatteryMinutes = 0x1032,
        BatteryPercentage = 0x1033,

        // Image Data Sources might support the following image caps
        IAutoBright = 0x1100,
        /// <summary>
        /// 0x1102 has no member, so IContrast at 0x1103 sits two above IBrightness.
        /// </summary>
        IBrightness = 0x1101,
        IContrast = 0x1103,
        ICustomHalftone = 0x1104,
        IExposureTime = 0x1105,
        IFilter = 0x1106,
        IFlashUsed = 0x1107,
        IGamma = 0x1108,
        IHalftones = 0x1109,
        IHighlight = 0x110A,
        IImageFileFormat = 0x110C,
        ILampState = 0x110D,
        ILightSource = 0x110E,
        IOrientation = 0x1110,
        IPhysicalWidth = 0x1111,
        IPhysicalHeight = 0x1112,
        IShadow = 0x1113,
        IFrames = 0x1114,
        IXNativeResolution = 0x1116,
        IYNativeResolution = 0x1117,
        IXResolution = 0x1118,
        IYResolution = 0x1119,
        IMaxFrames = 0x111A,
        ITiles = 0x111B,
        IBitOrder = 0x111C,
        ILightPath = 0x111E,
        IPixelFlavor = 0x111F,
        IPlanarChunky = 0x1120,
        IRotation = 0x1121,
        ISupportedSizes = 0x1122,
        IThreshold = 0x1123,
        IXScaling = 0x1124,
        IYScaling = 0x1125,
        IBitOrderCodes = 0x1126,
        IPixelFlavorCodes = 0x1127,
        ITimeFill = 0x112A,
        IBitDepth = 0x112B,
        IBitDepthReduction = 0x112C,
        IUndefinedImageSize = 0x112D,
        IImageDataSet = 0x112E,
        IExtImageInfo = 0x112F,
        IMinimumHeight = 0x1130,
        IMinimumWidth = 0x1131,
        IFlipRotation = 0x1136,
        IBarCodeDetectionEnabled = 0x1137,
        ISupportedBarCodeTypes = 0x1138,
        IBarCodeMaxSearchPriorities = 0x1139,
        IBarCodeSearchPriorities = 0x113A,
        IBarCodeSearchMode = 0x113B,
        IBarCodeMaxRetries = 0x113C,
        IBarCodeTimeout = 0x113D,
        IZoomFactor = 0x113E,
        IPatchCodeDetectionEnabled = 0x113F,
        ISupportedPatchCodeTypes = 0x1140,
        IPatchCodeMaxSearchPriorities = 0x1141,
        IPatchCodeSearchPriorities = 0x1142,
        IPatchCodeSearchMode = 0x1143,
        IPatchCodeMaxRetries = 0x1144,
        IPatchCodeTimeout = 0x1145,
        IFlashUsed2 = 0x1146,
        IImageFilter = 0x1147,
        INoiseFilter = 0x1148,
        IOverScan = 0x1149,
        /// <summary>
        /// The step from IOverScan at 0x1149 to 0x1150 is hexadecimal, so it skips the six values
        /// 0x114A through 0x114F rather than following on.
        /// </summary>
        IAutomaticBorderDetection = 0x1150,
        IAutomaticDeskew= 0x1151,
        IAutomaticRotate = 0x1152,
        /// <summary>
        /// This is the highest value. A member added after it needs a comma here. Without an
        /// explicit value it would get 0x1154, one more than this.
        /// </summary>
        IJpegQuality = 0x1153
    }
}
