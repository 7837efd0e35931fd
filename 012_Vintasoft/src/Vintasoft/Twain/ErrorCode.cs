using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Contains the list of possible error codes.
    /// </summary>
    public enum ErrorCode
        : int
    {
        /// <summary>
        /// Operation has been completed with success.
        /// </summary>
        None,


        /// <summary>
        /// End-user try to call the UnloadTwain or StopSession method, but StartDevice method was not called before.
        /// </summary>
        NeedToRunStartDeviceMethod,

        /// <summary>
        /// End-user try to call the FinishLibrary or SelectSource methods, but the InitLibrary method was not called.
        /// </summary>
        TwainLibraryIsNotInitialized,

        /// <summary>
        /// Vintasoft.Twain.dll was able to create Twain Manager Object, but TwainDsm.dll is absent in specified path.
        /// </summary>
        TwainLibraryIsNotFound,

        /// <summary>
        /// Error was occuring while Data Source Manager was opening.
        /// </summary>
        ErrorAtOpeningDsm,

        /// <summary>
        /// Data Source Manager is closed when trying to perform inconsistent action
        /// </summary>
        DsmIsNotOpen,

        /// <summary>
        /// Error was occuring while Data Source Manager was closing.
        /// </summary>
        ErrorAtClosingDsm,

        /// <summary>
        /// Error was occuring while Data Source was opening.
        /// </summary>
        ErrorAtOpeningDs,



        /// <summary>
        /// Wrong return code was got after calling of DS_Entry function.
        /// </summary>
        UnknownRetCode,

        /// <summary>
        /// Data Source is closed when trying to perform inconsistent action.
        /// </summary>
        DsIsNotOpen,

        /// <summary>
        /// Try to close non-opened Data Source.
        /// </summary>
        DsIsNotOpenedCannotClose,

        /// <summary>
        /// End-user try to close enabled Data Source.
        /// </summary>
        DsEnabledCannotClose,

        /// <summary>
        /// Error was occuring while Data Source was closing.
        /// </summary>
        ErrorAtClosingDs,

        /// <summary>
        /// End-user try to enable already enabled Data Source.
        /// </summary>
        DsEnabledCannotEnable,

        /// <summary>
        /// Error was occuring while Data Source was enabling.
        /// </summary>
        ErrorAtEnablingDs,

        /// <summary>
        /// Error was occuring while Data Source was disabling.
        /// </summary>
        ErrorAtDisablingDs,

        /// <summary>
        /// Error was occuring while Data Source was selecting.
        /// </summary>
        ErrorAtSelectingDs,

        /// <summary>
        /// Error was occuring while Data Source was selecting default Data Source.
        /// </summary>
        ErrorAtSelectingDefaultDS,

        /// <summary>
        /// End-user try to get Data Source Identity Property (DAT_IDENTITY message + MSG_OPENDS method).
        /// </summary>
        SourceIsCurrentlyOpen,

        /// <summary>
        /// End-user try to disable Data Source that is not enabled.
        /// </summary>
        ErrorAtDisablingDsNotEnabled,



        /// <summary>
        /// Too big buffer is given.
        /// </summary>
        TooBigSizeOfImagesBuffer,

        /// <summary>
        /// Parent forms was not specified in DS settings.
        /// </summary>
        NoParentWindow,


        /// <summary>
        /// Error was occuring while image acquiring was initializing.
        /// </summary>
        ErrorAtInitializingImageTransfer,


        /// <summary>
        /// Specified image index is wrong.
        /// </summary>
        WrongImageIndex,

        /// <summary>
        /// Images buffer is full.
        /// </summary>
        ImagesBufferIsFull,

        /// <summary>
        /// Error with allocating memory.
        /// </summary>
        ErrorAtAllocatingMemory,

        /// <summary>
        /// Error with allocating memory for image.
        /// </summary>
        ErrorAtAllocatingMemoryForImage,

        /// <summary>
        /// Error with locking the container memory block.
        /// </summary>
        ErrorAtLockingMemory,


        /// <summary>
        /// Error at saving image to the file.
        /// </summary>
        ErrorAtSavingImage,



        /// <summary>
        /// Specified Data Source index is wrong.
        /// </summary>
        WrongSourceIndex,


        /// <summary>
        /// Specified device has not the specified capability (e-g hasn't duplex capability when it's need.)
        /// </summary>
        CapabilityIsNotSupported,
        /// <summary>
        /// Error at getting CAP_XXXXX value.
        /// </summary>
        ErrorAtGettingCapValue,
        /// <summary>
        /// Error at setting CAP_XXXXX value.
        /// </summary>
        ErrorAtSettingCapValue,
        /// <summary>
        /// Error at getting container with data.
        /// </summary>
        BadArray,



        /// <summary>
        /// Error at getting image layout (parameters of how the image is transferred).
        /// </summary>
        ErrorAtGettingImageLayout,
        /// <summary>
        /// Error at setting image layout.
        /// </summary>
        ErrorAtSettingImageLayout,


        /// <summary>
        /// Error at sending message DAT_IMAGEINFO (MSG_GET) to DS to get image information
        /// </summary>
        ImageReceivedInWrongState,
        /// <summary>
        /// DS sets this status to request that you register to use its window 
        /// (set Modal to true and return; TWAIN 2.0 Applications 
        /// cannot use Modeless DS windows 
        /// at all).
        /// </summary>
        NeedRegister,
        /// <summary>
        /// Feeder problem occurred.
        /// </summary>
        FeederProblem,
        /// <summary>
        /// Ran out of memory. 
        /// Causes the Source to close.
        /// </summary>
        LowMemory,
        /// <summary>
        /// Application is trying to open more then 
        /// one TWAIN session (Code can exist only before TWAINdsm.DLL v 1.6).
        /// </summary>
        MaxConnections,

        /// <summary>
        /// Transfer failed.
        /// </summary>
        TransferFailed,



        /// <summary>
        /// Error at getting image information.
        /// </summary>
        ErrorAtGettingImageInfo,

        /// <summary>
        /// Called from SaveImage function. 
        /// This function calls CreateDIBitmap, if it failed - this error appears.
        /// </summary>
        BadBitmap,


        /// <summary>
        /// Error at createing bitmap for saving image to the file.
        /// </summary>
        ErrorAtCreatingBitmap,


        /// <summary>
        /// Specified image save format is wrong.
        /// </summary>
        WrongImageFormat,


        /// <summary>
        /// Specified background color is not found.
        /// </summary>
        BackgroundColorIsNotFound,


        /// <summary>
        /// Specified border color is not found.
        /// </summary>
        BorderColorIsNotFound,


        /// <summary>
        /// Device do not have DLG to setup this device.
        /// </summary>
        DeviceDoesNotHaveSetupDlg,


        /// <summary>
        /// File cannot be created.
        /// </summary>
        FileCannotBeCreated,


        /// <summary>
        /// The operation is canceled by user.
        /// </summary>
        ActionCanceledByUser,


        /// <summary>
        /// You cannot acquire images from images buffer because Images Buffer is being procesed now.
        /// </summary>
        ImageIsProcessingNow,


        /// <summary>
        /// End-user tried to start Session when another session is working now.
        /// </summary>
        SelectDialogEnabledCannotStartScanSession,


        /// <summary>
        /// Error at getting extended image information.
        /// </summary>
        ErrorAtGettingExtImageInfo,


        /// <summary>
        /// End-user tried to get Device Status when session is not working.
        /// </summary>
        DeviceSettingsAreNotAccessibleInThisState,


        /// <summary>
        /// DS doesn't support this capability TWAIN 1.9 and higher.
        /// </summary>
        DeviceSettingsAreNotSupported,


        /// <summary>
        /// Error at device settings saving to the XML file.
        /// </summary>
        ErrorAtSavingDeviceSettings,


        /// <summary>
        /// Error at device settings loading from the XML file.
        /// </summary>
        ErrorAtLoadingDeviceSettings,


        /// <summary>
        /// DS is interlocked, so the application shouldn't move the imprinter/endorser 
        /// or stop imaging until the condition clears.
        /// The Application application should wait for a physical user input.
        /// Already Scanned images can be transfered.
        /// </summary>
        Interlock,

        /// <summary>
        /// DS reports size of the document Application ICAP_FRAMES/ICAP_AUTOSIZE.
        /// </summary>
        DamagedCorner,

        /// <summary>
        /// Can't auto-detect page orientation.
        /// DS reports this during e-g MSG_XFERREADY when ICAP_AUTOMATICROTATE is enabled 
        /// and the DS is automatically rotating the data.
        /// </summary>
        FocusError,


        /// <summary>
        /// Document was scanned is too light.
        /// </summary>
        DocTooLight,

        /// <summary>
        /// Document was scanned is too dark.
        /// </summary>
        DocTooDark,


        /// <summary>
        /// Indicates that datasource is not able to show UI during image acquiring.
        /// </summary>
        DataSourceDoesNotSupportUI,

        /// <summary>
        /// UI cannot be disabled.
        /// </summary>
        UICannotBeDisabled,

        /// <summary>
        /// Data source does not support transfer mode.
        /// </summary>
        TransferModeIsNotSupported,
    };
}
