namespace Vintasoft.Twain
{
    /// <summary>
    /// Trace and exception texts of the device manager.
    /// </summary>
    internal static class DebugMessages
    {
        internal const string TwainDeviceManager_AlreadyDisposed = "Device manager is disposed.";
        internal const string TwainDeviceManager_CloseFailed = "Device manager: close failed.";
        internal const string TwainDeviceManager_Closed = "Device manager closed.";
        internal const string TwainDeviceManager_Closing = "Device manager closing.";
        /// <summary>
        /// The entries with {0} or {1} need string.Format; without it the braces appear as written.
        /// </summary>
        internal const string TwainDeviceManager_CommandSent = "Command sent, result {0}.";
        internal const string TwainDeviceManager_DeviceInfo = "Device: {0}";
        internal const string TwainDeviceManager_EX_DLLLoadFailed = "The Data Source Manager library cannot be loaded.";
        internal const string TwainDeviceManager_EX_DMIsNotOpen = "Device manager is not open.";
        /// <summary>
        /// This and DllDosntExistsFinish go on either side of the file path; the spaces they carry
        /// are part of the text.
        /// </summary>
        internal const string TwainDeviceManager_EX_DllDosntExistsStart = "File ";
        internal const string TwainDeviceManager_EX_DllDosntExistsFinish = " does not exist.";
        internal const string TwainDeviceManager_EX_DllIsNotLibrary = "File is not a library.";
        internal const string TwainDeviceManager_EX_DllPathNull = "Library path is null.";
        internal const string TwainDeviceManager_EX_TWAIN2Missing = "The TWAIN 2.0 Data Source Manager is missing.";
        internal const string TwainDeviceManager_EX_TWAINMissing = "The TWAIN Data Source Manager is missing.";
        internal const string TwainDeviceManager_OpenFailed = "Device manager: open failed.";
        internal const string TwainDeviceManager_Opened = "Device manager opened.";
        internal const string TwainDeviceManager_Opening = "Device manager opening: {0}";
        internal const string TwainDeviceManager_SendingCapabilityCommand = "Sending capability command {0}.";
        internal const string TwainDeviceManager_SendingControlCommand = "Sending event command.";
        internal const string TwainDeviceManager_SendingCustomDataCommand = "Sending custom data command {0}.";
        internal const string TwainDeviceManager_SendingExtImageInfoCommand = "Sending extended image info command.";
        internal const string TwainDeviceManager_SendingFileSystemCommand = "Sending file system command {0}.";
        internal const string TwainDeviceManager_SendingIdentityCommand = "Sending identity command {0}.";
        internal const string TwainDeviceManager_SendingImageInfoCommand = "Sending image info command.";
        internal const string TwainDeviceManager_SendingImageLayoutCommand = "Sending image layout command {0}.";
        internal const string TwainDeviceManager_SendingImageNativeXferCommand = "Sending native transfer command.";
        internal const string TwainDeviceManager_SendingImageTransferCommand = "Sending image transfer command {0}.";
        internal const string TwainDeviceManager_SendingPalette8Command = "Sending palette command.";
        internal const string TwainDeviceManager_SendingParentCommand = "Sending parent command {0}.";
        internal const string TwainDeviceManager_SendingPendingXfersCommand = "Sending pending transfers command {0}.";
        internal const string TwainDeviceManager_SendingRegisterCallbackCommand = "Sending register callback command.";
        internal const string TwainDeviceManager_SendingSetupFileXferCommand = "Sending setup file transfer command.";
        internal const string TwainDeviceManager_SendingSetupMemoryXferCommand = "Sending setup memory transfer command.";
        internal const string TwainDeviceManager_SendingStatusCommand = "Sending status command.";
        internal const string TwainDeviceManager_SendingUserInterfaceCommand = "Sending user interface command {0}.";
        /// <summary>
        /// {0} is the old state and {1} the new one; swapping the arguments reverses the arrow.
        /// </summary>
        internal const string TwainDeviceManager_SettingState = "Device manager state: {0} -> {1}.";
        internal const string TwainDeviceManager_ShowDefaultDeviceSelectionDialogFailed = "Device selection dialog failed.";
        internal const string TwainDeviceManager_ShowDefaultDeviceSelectionDialogNotProccessed = "Device selection dialog returned {0}.";
        /// <summary>
        /// This takes two arguments: {0} is the return code and {1} the condition code.
        /// </summary>
        internal const string TwainDeviceManager_StatusCommandSent = "Status command sent, result {0}, condition {1}.";
    }

    /// <summary>
    /// Error texts of capability and device operations.
    /// </summary>
    internal static class CapabilityError
    {
        /// <summary>
        /// Each error constant here is fixed text with no placeholders, so it can be shown without
        /// formatting.
        /// </summary>
        internal const string NoError = "";
        internal const string CapabilityResetError = "Capability cannot be reset.";
        internal const string DeviceCannotLoadData = "Device cannot load the data.";
        internal const string DeviceCannotWriteData = "Device cannot write the data.";
        internal const string DeviceCapabilityNotSupported = "Capability is not supported by the device.";
        internal const string GetCapabilityError = "Capability value cannot be read.";
        internal const string InvalidValueContainer = "Value container is not valid.";
        internal const string SetCapabilityError = "Capability value cannot be set.";
        internal const string SourceDidNotProvideData = "Source did not provide the image data.";
        internal const string UnsupportedTypeOfCapability = "Type of the capability is not supported.";
        internal const string WrongState = "Device is in a wrong state.";
    }
}
