namespace Vintasoft.Imaging.Media
{
    /// <summary>
    /// The table of the texts of the library: messages, names of the device properties it reads,
    /// and the names of the elements and attributes of the camera settings XML. The texts are
    /// hidden; these members carry none (they return an empty string).
    /// </summary>
    internal static class ImagingMediaStrings
    {
        internal static string CannotParseCameraSettingsMessage() { return string.Empty; }
        internal static string CaptureGraphNotNullErorMessage() { return string.Empty; }
        internal static string DSCameraNotFound() { return string.Empty; }
        internal static string DeviceDevicePathDoesNotMatchMessage() { return string.Empty; }
        internal static string DeviceFriendlyNameDoesNotMatchMessage() { return string.Empty; }
        internal static string DeviceHasBeenStoppedErrorMessage() { return string.Empty; }
        internal static string DevicePath() { return string.Empty; }
        internal static string DirectShowCameraControlPropertiesElement() { return string.Empty; }
        internal static string DirectShowCameraControlPropertyAutoElement() { return string.Empty; }
        internal static string DirectShowCameraControlPropertyExposureElement() { return string.Empty; }
        internal static string DirectShowCameraControlPropertyFocusElement() { return string.Empty; }
        internal static string DirectShowCameraControlPropertyIrisElement() { return string.Empty; }
        internal static string DirectShowCameraControlPropertyPanElement() { return string.Empty; }
        internal static string DirectShowCameraControlPropertyRollElement() { return string.Empty; }
        internal static string DirectShowCameraControlPropertyTiltElement() { return string.Empty; }
        internal static string DirectShowCameraControlPropertyValueAttribute() { return string.Empty; }
        internal static string DirectShowCameraControlPropertyZoomElement() { return string.Empty; }
        internal static string DirectShowCameraImageQualityPropertiesElement() { return string.Empty; }
        internal static string DirectShowCameraImageQualityPropertyBacklightCompensationElement() { return string.Empty; }
        internal static string DirectShowCameraImageQualityPropertyBrightnessElement() { return string.Empty; }
        internal static string DirectShowCameraImageQualityPropertyColorEnableElement() { return string.Empty; }
        internal static string DirectShowCameraImageQualityPropertyContrastElement() { return string.Empty; }
        internal static string DirectShowCameraImageQualityPropertyGainElement() { return string.Empty; }
        internal static string DirectShowCameraImageQualityPropertyGammaElement() { return string.Empty; }
        internal static string DirectShowCameraImageQualityPropertyHueElement() { return string.Empty; }
        internal static string DirectShowCameraImageQualityPropertySaturationElement() { return string.Empty; }
        internal static string DirectShowCameraImageQualityPropertySharpnessElement() { return string.Empty; }
        internal static string DirectShowCameraImageQualityPropertyWhiteBalanceElement() { return string.Empty; }
        internal static string DirectShowCameraRootElement() { return string.Empty; }
        internal static string DirectShowCameraRootElementDevicePathAttribute() { return string.Empty; }
        internal static string DirectShowCameraRootElementFriendlyNameAttribute() { return string.Empty; }
        internal static string FilterGraphUnableCreateErrorMessage() { return string.Empty; }
        internal static string FriendlyName() { return string.Empty; }
        internal static string GrabberFilterName() { return string.Empty; }
        internal static string ImageCaptureFormatNotSupportedErrorMessage() { return string.Empty; }
        internal static string SourceFilterName() { return string.Empty; }
        internal static string StreamArgName() { return string.Empty; }
        internal static string StreamLoadReadErrorMessage() { return string.Empty; }
        internal static string StreamLoadSeekErrorMessage() { return string.Empty; }
        internal static string StreamWriteErrorMessage() { return string.Empty; }
    }
}
