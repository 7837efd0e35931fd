namespace Vintasoft.Imaging.Media
{
    #region Using directives

    using System;

    using Interop;

    #endregion

    /// <summary>
    /// Provides the image quality properties of a DirectShow camera.
    /// </summary>
    /// <remarks>
    /// Each property is read from and written to the camera at once. A property the camera does
    /// not support, or a value it refuses (e.g. one out of the range that GetSupported...Values
    /// gives), raises <see cref="DirectShowCameraException"/>.
    /// </remarks>
    public sealed class DirectShowImageQualityProperties
    {

        #region Fields

        readonly DirectShowCamera _camera;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectShowImageQualityProperties"/> class.
        /// </summary>
        /// <param name="camera">The camera.</param>
        internal DirectShowImageQualityProperties(DirectShowCamera camera)
        {
            _camera = camera;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the brightness.
        /// </summary>
        public DirectShowImageQualityPropertyValue Brightness
        {
            get
            {
                return GetValue(VideoProcAmpProperty.Brightness);
            }
            set
            {
                SetValue(VideoProcAmpProperty.Brightness, value);
            }
        }

        /// <summary>
        /// Gets or sets the contrast.
        /// </summary>
        public DirectShowImageQualityPropertyValue Contrast
        {
            get
            {
                return GetValue(VideoProcAmpProperty.Contrast);
            }
            set
            {
                SetValue(VideoProcAmpProperty.Contrast, value);
            }
        }

        /// <summary>
        /// Gets or sets the hue.
        /// </summary>
        public DirectShowImageQualityPropertyValue Hue
        {
            get
            {
                return GetValue(VideoProcAmpProperty.Hue);
            }
            set
            {
                SetValue(VideoProcAmpProperty.Hue, value);
            }
        }

        /// <summary>
        /// Gets or sets the saturation.
        /// </summary>
        public DirectShowImageQualityPropertyValue Saturation
        {
            get
            {
                return GetValue(VideoProcAmpProperty.Saturation);
            }
            set
            {
                SetValue(VideoProcAmpProperty.Saturation, value);
            }
        }

        /// <summary>
        /// Gets or sets the sharpness.
        /// </summary>
        public DirectShowImageQualityPropertyValue Sharpness
        {
            get
            {
                return GetValue(VideoProcAmpProperty.Sharpness);
            }
            set
            {
                SetValue(VideoProcAmpProperty.Sharpness, value);
            }
        }

        /// <summary>
        /// Gets or sets the gamma.
        /// </summary>
        public DirectShowImageQualityPropertyValue Gamma
        {
            get
            {
                return GetValue(VideoProcAmpProperty.Gamma);
            }
            set
            {
                SetValue(VideoProcAmpProperty.Gamma, value);
            }
        }

        /// <summary>
        /// Gets or sets the white balance.
        /// </summary>
        public DirectShowImageQualityPropertyValue WhiteBalance
        {
            get
            {
                return GetValue(VideoProcAmpProperty.WhiteBalance);
            }
            set
            {
                SetValue(VideoProcAmpProperty.WhiteBalance, value);
            }
        }

        /// <summary>
        /// Gets or sets the backlight compensation.
        /// </summary>
        public DirectShowImageQualityPropertyValue BacklightCompensation
        {
            get
            {
                return GetValue(VideoProcAmpProperty.BacklightCompensation);
            }
            set
            {
                SetValue(VideoProcAmpProperty.BacklightCompensation, value);
            }
        }

        /// <summary>
        /// Gets or sets the gain.
        /// </summary>
        public DirectShowImageQualityPropertyValue Gain
        {
            get
            {
                return GetValue(VideoProcAmpProperty.Gain);
            }
            set
            {
                SetValue(VideoProcAmpProperty.Gain, value);
            }
        }

        /// <summary>
        /// Gets or sets the colour enable setting.
        /// </summary>
        public DirectShowImageQualityPropertyValue ColorEnable
        {
            get
            {
                return GetValue(VideoProcAmpProperty.ColorEnable);
            }
            set
            {
                SetValue(VideoProcAmpProperty.ColorEnable, value);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the range, step and default value of the brightness.
        /// </summary>
        public void GetSupportedBrightnessValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(VideoProcAmpProperty.Brightness, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the contrast.
        /// </summary>
        public void GetSupportedContrastValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(VideoProcAmpProperty.Contrast, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the hue.
        /// </summary>
        public void GetSupportedHueValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(VideoProcAmpProperty.Hue, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the saturation.
        /// </summary>
        public void GetSupportedSaturationValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(VideoProcAmpProperty.Saturation, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the sharpness.
        /// </summary>
        public void GetSupportedSharpnessValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(VideoProcAmpProperty.Sharpness, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the gamma.
        /// </summary>
        public void GetSupportedGammaValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(VideoProcAmpProperty.Gamma, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the white balance.
        /// </summary>
        public void GetSupportedWhiteBalanceValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(VideoProcAmpProperty.WhiteBalance, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the backlight compensation.
        /// </summary>
        public void GetSupportedBacklightCompensationValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(VideoProcAmpProperty.BacklightCompensation, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the gain.
        /// </summary>
        public void GetSupportedGainValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(VideoProcAmpProperty.Gain, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the colour enable setting.
        /// </summary>
        public void GetSupportedColorEnableValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(VideoProcAmpProperty.ColorEnable, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Reads a property value from the camera.
        /// </summary>
        DirectShowImageQualityPropertyValue GetValue(VideoProcAmpProperty property)
        {
            // The camera filter can be bound only while the camera is held.
            _camera.GetCamera();
            try
            {
                return _camera.GetVideoImageQualityProperyValue(property);
            }
            catch (Exception ex)
            {
                throw new DirectShowCameraException(ex.Message);
            }
            finally
            {
                _camera.ReleaseCamera();
            }
        }

        /// <summary>
        /// Writes a property value to the camera.
        /// </summary>
        void SetValue(VideoProcAmpProperty property, DirectShowImageQualityPropertyValue value)
        {
            _camera.GetCamera();
            try
            {
                _camera.SetVideoImageQualityProperyValue(property, value);
            }
            catch (Exception ex)
            {
                throw new DirectShowCameraException(ex.Message);
            }
            finally
            {
                _camera.ReleaseCamera();
            }
        }

        /// <summary>
        /// Reads the range of a property from the camera.
        /// </summary>
        void GetRange(VideoProcAmpProperty property, out int min, out int max, out int step, out int defaultValue)
        {
            _camera.GetCamera();
            try
            {
                _camera.GetVideoImageQualityProperyPropertyRange(property, out min, out max, out step, out defaultValue);
            }
            catch (Exception ex)
            {
                throw new DirectShowCameraException(ex.Message);
            }
            finally
            {
                _camera.ReleaseCamera();
            }
        }

        #endregion

    }
}
