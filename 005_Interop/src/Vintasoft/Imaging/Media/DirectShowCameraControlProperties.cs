namespace Vintasoft.Imaging.Media
{
    #region Using directives

    using System;

    using Interop;

    #endregion

    /// <summary>
    /// Provides the camera control properties of a DirectShow camera.
    /// </summary>
    /// <remarks>
    /// Each property is read from and written to the camera at once. A property the camera does
    /// not support, or a value it refuses (e.g. one out of the range that GetSupported...Values
    /// gives), raises <see cref="DirectShowCameraException"/>.
    /// </remarks>
    public sealed class DirectShowCameraControlProperties
    {

        #region Fields

        readonly DirectShowCamera _camera;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectShowCameraControlProperties"/> class.
        /// </summary>
        /// <param name="camera">The camera.</param>
        internal DirectShowCameraControlProperties(DirectShowCamera camera)
        {
            _camera = camera;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the pan.
        /// </summary>
        public DirectShowCameraControlPropertyValue Pan
        {
            get
            {
                return GetValue(CameraControlProperty.Pan);
            }
            set
            {
                SetValue(CameraControlProperty.Pan, value);
            }
        }

        /// <summary>
        /// Gets or sets the tilt.
        /// </summary>
        public DirectShowCameraControlPropertyValue Tilt
        {
            get
            {
                return GetValue(CameraControlProperty.Tilt);
            }
            set
            {
                SetValue(CameraControlProperty.Tilt, value);
            }
        }

        /// <summary>
        /// Gets or sets the roll.
        /// </summary>
        public DirectShowCameraControlPropertyValue Roll
        {
            get
            {
                return GetValue(CameraControlProperty.Roll);
            }
            set
            {
                SetValue(CameraControlProperty.Roll, value);
            }
        }

        /// <summary>
        /// Gets or sets the zoom.
        /// </summary>
        public DirectShowCameraControlPropertyValue Zoom
        {
            get
            {
                return GetValue(CameraControlProperty.Zoom);
            }
            set
            {
                SetValue(CameraControlProperty.Zoom, value);
            }
        }

        /// <summary>
        /// Gets or sets the exposure.
        /// </summary>
        public DirectShowCameraControlPropertyValue Exposure
        {
            get
            {
                return GetValue(CameraControlProperty.Exposure);
            }
            set
            {
                SetValue(CameraControlProperty.Exposure, value);
            }
        }

        /// <summary>
        /// Gets or sets the iris.
        /// </summary>
        public DirectShowCameraControlPropertyValue Iris
        {
            get
            {
                return GetValue(CameraControlProperty.Iris);
            }
            set
            {
                SetValue(CameraControlProperty.Iris, value);
            }
        }

        /// <summary>
        /// Gets or sets the focus.
        /// </summary>
        public DirectShowCameraControlPropertyValue Focus
        {
            get
            {
                return GetValue(CameraControlProperty.Focus);
            }
            set
            {
                SetValue(CameraControlProperty.Focus, value);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the range, step and default value of the pan.
        /// </summary>
        public void GetSupportedPanValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(CameraControlProperty.Pan, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the tilt.
        /// </summary>
        public void GetSupportedTiltValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(CameraControlProperty.Tilt, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the roll.
        /// </summary>
        public void GetSupportedRollValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(CameraControlProperty.Roll, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the zoom.
        /// </summary>
        public void GetSupportedZoomValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(CameraControlProperty.Zoom, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the exposure.
        /// </summary>
        public void GetSupportedExposureValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(CameraControlProperty.Exposure, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the iris.
        /// </summary>
        public void GetSupportedIrisValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(CameraControlProperty.Iris, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Returns the range, step and default value of the focus.
        /// </summary>
        public void GetSupportedFocusValues(out int min, out int max, out int step, out int defaultValue)
        {
            GetRange(CameraControlProperty.Focus, out min, out max, out step, out defaultValue);
        }

        /// <summary>
        /// Reads a property value from the camera.
        /// </summary>
        DirectShowCameraControlPropertyValue GetValue(CameraControlProperty property)
        {
            // The camera filter can be bound only while the camera is held.
            _camera.GetCamera();
            try
            {
                return _camera.GetCameraControlProperyValue(property);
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
        void SetValue(CameraControlProperty property, DirectShowCameraControlPropertyValue value)
        {
            _camera.GetCamera();
            try
            {
                _camera.SetCameraControlProperyValue(property, value);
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
        void GetRange(CameraControlProperty property, out int min, out int max, out int step, out int defaultValue)
        {
            _camera.GetCamera();
            try
            {
                _camera.GetCameraControlProperyRange(property, out min, out max, out step, out defaultValue);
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
