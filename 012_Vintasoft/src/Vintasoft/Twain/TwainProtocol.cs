using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Result of a call to the Data Source Manager (TWAIN TWRC_*).
    /// </summary>
    internal enum ReturnCode : ushort
    {
        Success = 0,
        Failure = 1,
        CheckStatus = 2,
        Cancel = 3,
        DSEvent = 4,
        NotDSEvent = 5,
        XferDone = 6,
        EndOfList = 7
    }

    /// <summary>
    /// Condition of a source or of the Data Source Manager (TWAIN TWCC_*).
    /// </summary>
    internal enum ConditionCode : short
    {
        Success = 0,
        Bummer = 1,
        LowMemory = 2,
        NoDS = 3,
        MaxConnections = 4,
        OperationError = 5,
        BadCap = 6,
        BadProtocol = 9,
        BadValue = 10,
        SeqError = 11,
        BadDest = 12,
        CapUnsupported = 13,
        CapBadOperation = 14,
        CapSeqError = 15,
        FileWriteError = 22,
        Interlock = 24,
        DamagedCorner = 25,
        FocusError = 26,
        DocTooLight = 27,
        DocTooDark = 28,
        NoMedia = 29
    }

    /// <summary>
    /// Message of a TWAIN triplet (TWAIN MSG_*).
    /// </summary>
    internal enum CapabilityOperation : ushort
    {
        Get = 0x0001,
        GetCurrent = 0x0002,
        GetDefault = 0x0003,
        GetFirst = 0x0004,
        GetNext = 0x0005,
        Set = 0x0006,
        Reset = 0x0007,
        QuerySupport = 0x0008,
        OpenDSM = 0x0301,
        CloseDSM = 0x0302,
        OpenDS = 0x0401,
        CloseDS = 0x0402,
        UserSelect = 0x0403,
        DisableDS = 0x0501,
        EnableDS = 0x0502,
        EnableDSUIOnly = 0x0503,
        ProcessEvent = 0x0601,
        EndXfer = 0x0701,
        StopFeeder = 0x0702,
        RegisterCallback = 0x0902
    }

    /// <summary>
    /// Data argument type of a TWAIN triplet (TWAIN DAT_*).
    /// </summary>
    internal enum DataArgumentType : ushort
    {
        Capability = 0x0001,
        Event = 0x0002,
        Identity = 0x0003,
        Parent = 0x0004,
        PendingXfers = 0x0005,
        SetupMemXfer = 0x0006,
        SetupFileXfer = 0x0007,
        Status = 0x0008,
        UserInterface = 0x0009,
        CustomDSData = 0x000c,
        FileSystem = 0x000e,
        Callback = 0x0010,
        EntryPoint = 0x0403,
        ImageInfo = 0x0101,
        ImageLayout = 0x0102,
        ImageMemXfer = 0x0103,
        ImageNativeXfer = 0x0104,
        ImageFileXfer = 0x0105,
        Palette8 = 0x010a,
        ExtImageInfo = 0x010b
    }

    /// <summary>
    /// Data group of a TWAIN triplet (TWAIN DG_*).
    /// </summary>
    internal enum DataGroup : uint
    {
        Control = 0x0001,
        Image = 0x0002
    }

    /// <summary>
    /// Type of the items of a capability container (TWAIN TWTY_*).
    /// </summary>
    public enum TwainValueType
    {
        Int8 = 0x0000,
        Int16 = 0x0001,
        Int32 = 0x0002,
        UInt8 = 0x0003,
        UInt16 = 0x0004,
        UInt32 = 0x0005,
        Bool = 0x0006,
        Fix32 = 0x0007,
        Frame = 0x0008,
        Str32 = 0x0009,
        Str64 = 0x000a,
        Str128 = 0x000b,
        Str255 = 0x000c,
        Str1024 = 0x000d,
        Uni512 = 0x000e,
        Handle = 0x000f,
        MemRef = 0x0010,
        Undefined = 0xffff
    }

    /// <summary>
    /// Item types as they are read from a native container (the TWTY_* numbers).
    /// </summary>
    internal enum EmumUnitType
    {
        TwUnitChar = 0x0000,
        TwUnitInt16 = 0x0001,
        TwUnitInt32 = 0x0002,
        TwUnitUint8 = 0x0003,
        TwUnitUint16 = 0x0004,
        TwUnitUint32 = 0x0005,
        TwUnitBool = 0x0006,
        TwUnitFixed32 = 0x0007,
        TwUnitFrame = 0x0008,
        TwUnitString32 = 0x0009,
        TwUnitString64 = 0x000a,
        TwUnitString128 = 0x000b,
        TwUnitString255 = 0x000c,
        TwUnitString1024 = 0x000d,
        TwUnitUnicode512 = 0x000e,
        TwUnitPopupReferenceType = 0x000f,
        TwUnitCapabilityAssist = 0x0010
    }

    /// <summary>
    /// Kind of a capability container (TWAIN TWON_*).
    /// </summary>
    public enum TwainValueContainerType
    {
        Undefined = 0,
        Array = 3,
        Enum = 4,
        OneValue = 5,
        Range = 6
    }

    /// <summary>
    /// Operations a device supports for a capability (TWAIN TWQC_*).
    /// </summary>
    [Flags]
    public enum DeviceCapabilityUsageMode
    {
        Undefined = 0,
        Get = 0x0001,
        Set = 0x0002,
        GetDefault = 0x0004,
        GetCurrent = 0x0008,
        Reset = 0x0010
    }

    /// <summary>
    /// Capability identifiers (TWAIN CAP_* and ICAP_*).
    /// </summary>
    public enum DeviceCapabilityId
    {
        XferCount = 0x0001,
        ICompression = 0x0100,
        IPixelType = 0x0101,
        IUnits = 0x0102,
        IXferMech = 0x0103,
        FeederEnabled = 0x1002,
        CapabilitySupportedCaps = 0x1005,
        Indicators = 0x100b,
        DeviceOnline = 0x100f,
        AutoScan = 0x1010,
        EnableDsUiOnly = 0x1014,
        CustomDsData = 0x1015,
        JobControl = 0x1017,
        ClearBuffers = 0x101d,
        MaxBatchBuffers = 0x101e,
        IAutoBright = 0x1100,
        IBrightness = 0x1101,
        IContrast = 0x1103,
        IFilter = 0x1106,
        IHalftones = 0x1109,
        IImageFileFormat = 0x110c,
        ILampState = 0x110d,
        ILightSource = 0x110e,
        IOrientation = 0x1110,
        IXResolution = 0x1118,
        IYResolution = 0x1119,
        ILightPath = 0x111e,
        IPixelFlavor = 0x111f,
        ISupportedSizes = 0x1122,
        IThreshold = 0x1123,
        IBitDepth = 0x112b,
        IBitDepthReduction = 0x112c,
        INoiseFilter = 0x1148,
        IJpegQuality = 0x1153,
        IAutoSize = 0x1156
    }

    /// <summary>
    /// State of a device (TWAIN states 4 to 7 after Closed).
    /// </summary>
    public enum DeviceState
    {
        Closed,
        Opened,
        Enabled,
        TransferReady,
        Transferring
    }

    /// <summary>
    /// State of the device manager (TWAIN states 1 to 3).
    /// </summary>
    public enum DeviceManagerState
    {
        Closed,
        Loaded,
        Opened
    }

    /// <summary>
    /// State of a synchronous acquisition.
    /// </summary>
    public enum AcquireModalState
    {
        None,
        ImageAcquiring,
        ImageAcquired,
        ScanCompleted,
        ScanCanceled,
        ScanFailed,
        UserInterfaceClosed
    }

    /// <summary>
    /// Image transfer mechanism (TWAIN TWSX_*).
    /// </summary>
    public enum TransferMode
    {
        Native = 0,
        File = 1,
        Memory = 2
    }

    /// <summary>
    /// Sense of the pixel values (TWAIN TWPF_*).
    /// </summary>
    public enum PixelFlavor
    {
        Chocolate = 0,
        Vanilla = 1
    }

    /// <summary>
    /// File formats of a file transfer (TWAIN TWFF_*).
    /// </summary>
    public enum TwainImageFileFormat
    {
        Tiff = 0,
        Pict = 1,
        Bmp = 2
    }

    /// <summary>
    /// Language of the strings of a device (TWAIN TWLG_*).
    /// </summary>
    public enum LanguageType
    {
        EnglishUsa = 13
    }

    /// <summary>
    /// Page sizes (TWAIN TWSS_*).
    /// </summary>
    public enum PageSize
    {
        None = 0,
        A4 = 1,
        UsLetter = 3
    }

    /// <summary>
    /// Page orientations (TWAIN TWOR_*).
    /// </summary>
    public enum PageOrientation
    {
        Rot0 = 0
    }

    /// <summary>
    /// Bit depth reduction modes (TWAIN TWBR_*).
    /// </summary>
    public enum BitDepthReductionMode
    {
        Threshold = 0
    }

    /// <summary>
    /// Image filters (TWAIN TWFT_*).
    /// </summary>
    public enum ImageFilter
    {
        Red = 0
    }

    /// <summary>
    /// Noise filters (TWAIN TWNF_*).
    /// </summary>
    public enum NoiseFilter
    {
        None = 0
    }

    /// <summary>
    /// Light paths (TWAIN TWLP_*).
    /// </summary>
    public enum LightPath
    {
        Reflective = 0
    }

    /// <summary>
    /// Light sources (TWAIN TWLS_*).
    /// </summary>
    public enum LightSource
    {
        Red = 0
    }

    /// <summary>
    /// Buffer clearing modes (TWAIN TWCB_*).
    /// </summary>
    public enum ClearBufferMode
    {
        Auto = 0
    }

    /// <summary>
    /// Job control modes (TWAIN TWJC_*).
    /// </summary>
    public enum JobControl
    {
        None = 0
    }

    /// <summary>
    /// Duplex modes (TWAIN TWDX_*).
    /// </summary>
    public enum DuplexMode
    {
        None = 0
    }

    /// <summary>
    /// Automatic page size modes (TWAIN TWAS_*).
    /// </summary>
    public enum PageAutoSize
    {
        None = 0
    }

    /// <summary>
    /// Part of the library that writes a trace message.
    /// </summary>
    internal enum DebugSource
    {
        TwainDevice,
        TwainDeviceCapability,
        TwainDeviceManager,
        TwainInvalidState
    }

    /// <summary>
    /// Compression values of the transferred image data.
    /// </summary>
    internal static class CompressionType
    {
        internal const TwainImageCompression UNCOMPRESSED = TwainImageCompression.None;
    }

    /// <summary>
    /// Names of the Data Source Manager libraries and the default application name.
    /// </summary>
    internal static class TwainConstants
    {
        internal const string AppProductName = "TWAIN Application";
        internal const string Twain19Name = "TWAIN_32.DLL";
        internal const string Twain2_64Name = "TWAINDSM.DLL";
    }
}
