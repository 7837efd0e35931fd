namespace Vintasoft.Imaging.Media
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Text;
    using System.IO;
    using System.Xml;

    using Imaging;
    using Interop;
    using Video;

    // the DirectShow interfaces that the Interop namespace holds under other names
    using IAMStreamConfig = Interop.IStreamConfig;
    using ICreateDevEnum = Interop.ICategoryEnumerator;
    using IPropertyBag = Interop.IPropertyAccessor;
    using ISampleGrabber = Interop.ISampleBufferControl;
    using ISpecifyPropertyPages = Interop.IPageProvider;

    #endregion

    /// <summary>
    /// Device for capturing images from DirectShow camera.
    /// </summary>
    /// <seealso cref="DirectShowCameraCollection"/>
    public sealed class DirectShowCamera : ImageCaptureDevice
    {
        #region NativeMethods

        [System.Runtime.InteropServices.DllImport("oleaut32.dll", EntryPoint = "OleCreatePropertyFrame", PreserveSig = false)]
        static extern void OleCreatePropertyFrame(
          IntPtr hwndOwner,
          int x,
          int y,
          [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
          string lpszCaption,
          int cObjects,
          [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = System.Runtime.InteropServices.UnmanagedType.IUnknown, SizeParamIndex = 4)]
          object[] ppUnk,
          int cPages,
          [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, SizeParamIndex = 6)]
          Guid[] lpPageClsID,
          int lcid,
          int dwReserved,
          int pvReserved
        );

        #endregion




        #region Fields

        /// <summary>
        /// Lock object kept for callers that need to serialize access to this device; the shown
        /// methods synchronize on CaptureQueue instead.
        /// </summary>
        readonly object _syncRoot = new object();

        /// <summary>
        /// Moniker of the matched device; it is non-null only while _cameraRefCount is greater than
        /// zero.
        /// </summary>
        IMoniker _camera;
        /// <summary>
        /// Counts GetCamera calls not yet matched by ReleaseCamera; the moniker is released only
        /// when it drops from 1 to 0.
        /// </summary>
        int _cameraRefCount;

        DirectShowCameraControlProperties _cameraControlProperties;
        DirectShowImageQualityProperties _imageQualityProperties;

        string _devicePath;
        /// <summary>
        /// Filled once in the constructor and never changed, so SupportedFormats stays stable for
        /// the lifetime of the device.
        /// </summary>
        ReadOnlyCollection<ImageCaptureFormat> _formats;

        string _friendlyName;

        /// <summary>
        /// Stored for callers; nothing shown reads it when the graph is built.
        /// </summary>
        int _captureFormatIndex;

        /// <summary>
        /// Format actually negotiated with the sample grabber after the stream is rendered; each
        /// received frame is tagged with it.
        /// </summary>
        ImageCaptureFormat _imageCaptureFormat;
        ICaptureGraphBuilder2 _captureGraphBuilder;
        IMediaControl _mediaControl;

        /// <summary>
        /// The graph manager object; _mediaControl is the same COM object seen through another
        /// interface.
        /// </summary>
        IGraphBuilder _graphBuilder;

        IBaseFilter _captureFilter;
        ISampleGrabber _sampleGrabber;

        /// <summary>
        /// The camera filter, which provides property pages and camera properties.
        /// </summary>
        IBaseFilter _propertyPages;
        #endregion




        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectShowCamera"/> class.
        /// </summary>
        /// <param name="devicePath">
        /// The camera device path.
        /// </param>
        internal DirectShowCamera(string devicePath)
        {
            // Must be set before GetCamera, which finds the device by comparing this path with
            // each enumerated moniker.
            _devicePath = devicePath;

            // The moniker is needed both to read the friendly name and to bind the capture filter
            // that lists the formats.
            GetCamera();
            // Null if the property bag cannot be read, because GetMonikerName swallows every
            // failure.
            _friendlyName = GetMonikerName(_camera, ImagingMediaStrings.FriendlyName());
            try
            {
                try
                {
                    // A temporary graph is built only to query the capture pin's formats, then
                    // torn down, so the device is not held open after construction.
                    CreateFilterGraph();
                    int defaultFormatIndex;
                    // Index -1 means the filter exposed no stream configuration, and the list is
                    // then empty.
                    List<ImageCaptureFormat> availableFormats = GetAvailableCaptureFormats(_captureGraphBuilder, _captureFilter, out defaultFormatIndex);
                    // The graph is disposed before the read-only wrapper is made; the format list
                    // does not depend on any graph object.
                    DisposeFilterGraph();

                    // The capture formats are read once here and never re-queried, even after a
                    // settings change.
                    _formats = availableFormats.AsReadOnly();
                    // With no stream configuration there is no default, so no preferred format is
                    // requested and the camera's own choice is used at start.
                    if (defaultFormatIndex == -1)
                        DesiredFormat = null;
                    else
                        DesiredFormat = _formats[defaultFormatIndex];
                }
                catch
                {
                    throw;
                }
            }
            finally
            {
                // Balances the GetCamera call above, so the moniker is released whether or not
                // format enumeration succeeded.
                ReleaseCamera();

                // Property wrappers are created last; they call back into this instance, which
                // binds the camera filter lazily on first access.
                _cameraControlProperties = new DirectShowCameraControlProperties(this);
                _imageQualityProperties = new DirectShowImageQualityProperties(this);
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets an English-language name that identifies this device.
        /// </summary>
        public override string FriendlyName
        {
            get
            {
                return _friendlyName;
            }
        }

        /// <summary>
        /// Gets a list that contains all video formats supported by this device.
        /// </summary>
        public override ReadOnlyCollection<ImageCaptureFormat> SupportedFormats
        {
            get
            {
                return _formats;
            }
        }

        /// <summary>
        /// Gets an interface that provides control of video camera properties.
        /// </summary>
        public DirectShowCameraControlProperties CameraControl
        {
            get
            {
                return _cameraControlProperties;
            }
        }

        /// <summary>
        /// Gets an interface that provides control of video image quality properties.
        /// </summary>
        public DirectShowImageQualityProperties ImageQuality
        {
            get
            {
                return _imageQualityProperties;
            }
        }

        /// <summary>
        /// Gets or sets the capture format index.
        /// </summary>
        internal int CaptureFormatIndex
        {
            // Internal index of the chosen capture format; kept separate from DesiredFormat and
            // not validated against SupportedFormats.
            get
            {
                return _captureFormatIndex;
            }
            set
            {
                _captureFormatIndex = value;
            }
        }

        /// <summary>
        /// Gets the camera filter, which provides property pages and camera properties.
        /// </summary>
        IBaseFilter PropertyPages
        {
            // Lazily binds a second instance of the camera filter on first use; _camera must be
            // held (count above zero) at that moment, or the bind fails on a null moniker.
            get
            {
                // Once created, the filter is kept until Stop releases it, so later property reads
                // reuse the same object.
                if (_propertyPages == null)
                    _propertyPages = CreateCameraPropertyPages();
                return _propertyPages;
            }
        }

        /// <summary>
        /// Gets the camera device path.
        /// </summary>
        public string DevicePath
        {
            get
            {
                return _devicePath;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Shows a modeless built-in dialog box with the specified device properties.
        /// </summary>
        public override void ShowPropertiesDialog()
        {
            // While stopped, no moniker is held, so one is acquired just for the dialog and
            // released afterwards; while started the moniker held by Start is reused.
            if (CaptureState == ImageCaptureState.Stopped)
            {
                GetCamera();
                OpenCameraPropertyPages();
                ReleaseCamera();
            }
            else
                OpenCameraPropertyPages();
        }

        /// <summary>
        /// Saves the camera settings.
        /// </summary>
        /// <param name="stream">
        /// The stream to which camera settings will be saved.
        /// </param>
        public void SaveSettings(Stream stream)
        {
            // Both checks run before anything is written, so a bad stream leaves no partial
            // output.
            if (stream == null)
                throw new ArgumentNullException(ImagingMediaStrings.StreamArgName());

            if (!stream.CanWrite)
                throw new ArgumentException(ImagingMediaStrings.StreamWriteErrorMessage(), ImagingMediaStrings.StreamArgName());

            // ASCII encoding: characters outside that range in the friendly name or device path
            // become character references or replacement marks in the saved file.
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.ASCII);

            writer.WriteStartDocument();

            writer.WriteStartElement(ImagingMediaStrings.DirectShowCameraRootElement());
            // Name and path are written so LoadSettings can refuse settings taken from a different
            // device.
            writer.WriteAttributeString(ImagingMediaStrings.DirectShowCameraRootElementFriendlyNameAttribute(), FriendlyName);
            writer.WriteAttributeString(ImagingMediaStrings.DirectShowCameraRootElementDevicePathAttribute(), DevicePath);

            // save image quality settings
            SaveImageQualitySettings(writer);

            // save camera control settings
            SaveCameraControlSettings(writer);

            // Closes the root element; the writer is only flushed, not closed, so the caller keeps
            // ownership of the stream and must close it.
            writer.WriteEndElement();

            // Without this flush buffered XML may never reach the stream, because the writer
            // itself is never disposed.
            writer.Flush();
        }

        /// <summary>
        /// Loads the camera settings.
        /// </summary>
        /// <param name="stream">
        /// The stream from which camera settings will be loaded.
        /// </param>
        public void LoadSettings(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(ImagingMediaStrings.StreamArgName());

            // Seek and read ability are both checked up front; a stream that fails either is
            // rejected before any parsing.
            if (!stream.CanSeek)
                throw new ArgumentException(ImagingMediaStrings.StreamLoadSeekErrorMessage(), ImagingMediaStrings.StreamArgName());

            if (!stream.CanRead)
                throw new ArgumentException(ImagingMediaStrings.StreamLoadReadErrorMessage(), ImagingMediaStrings.StreamArgName());


            // DTD processing is prohibited and no resolver is set, so the settings file cannot
            // pull in external entities or documents.
            XmlTextReader reader = new XmlTextReader(stream);
            // With DTDs prohibited, a document that declares one makes Read throw instead of being
            // parsed.
            reader.DtdProcessing = DtdProcessing.Prohibit;
            reader.XmlResolver = null;
            // Moves to the first node; an XML declaration is skipped by IsStartElement below,
            // which moves to the next content node.
            reader.Read();

            // if current element is not root XML element
            if (!reader.IsStartElement())
                throw new System.Runtime.Serialization.SerializationException(ImagingMediaStrings.CannotParseCameraSettingsMessage());

            // if it is not DirectShowCamera root element
            if (reader.Name != ImagingMediaStrings.DirectShowCameraRootElement())
                throw new System.Runtime.Serialization.SerializationException(ImagingMediaStrings.CannotParseCameraSettingsMessage());

            // if file does not contains attributes
            if (reader.AttributeCount == 0)
                throw new System.Runtime.Serialization.SerializationException(ImagingMediaStrings.CannotParseCameraSettingsMessage());


            // if device friendly name does not match
            string deviceFriendlyName = reader.GetAttribute(ImagingMediaStrings.DirectShowCameraRootElementFriendlyNameAttribute());
            // Exact, case-sensitive comparison; settings saved from another camera model are
            // refused even if the properties would match.
            if (deviceFriendlyName != FriendlyName)
                throw new System.Runtime.Serialization.SerializationException(ImagingMediaStrings.DeviceFriendlyNameDoesNotMatchMessage());

            // if device path is changed
            string devicePath = reader.GetAttribute(ImagingMediaStrings.DirectShowCameraRootElementDevicePathAttribute());
            // The device path must match too, so two identical cameras on different ports do not
            // share settings files.
            if (devicePath != this.DevicePath)
                throw new System.Runtime.Serialization.SerializationException(ImagingMediaStrings.DeviceDevicePathDoesNotMatchMessage());

            // read next XML element
            reader.Read();

            // if current element is not XML element
            if (!reader.IsStartElement())
                throw new System.Runtime.Serialization.SerializationException(ImagingMediaStrings.CannotParseCameraSettingsMessage());

            // if it is not ImageQualityProperties XML element
            if (reader.Name != ImagingMediaStrings.DirectShowCameraImageQualityPropertiesElement())
                throw new System.Runtime.Serialization.SerializationException(ImagingMediaStrings.CannotParseCameraSettingsMessage());

            // Image quality values must come first: this reader stops when it reaches the camera
            // control element and leaves the reader positioned there for the next call.
            LoadAndSetImageQualitySettings(reader);
            // Continues reading from where the image quality loop stopped; if that loop hit the
            // end of the document this loop reads nothing.
            LoadAndSetCameraControlSettings(reader);
        }


        /// <summary>
        /// Starts captre device.
        /// </summary>
        protected override void Start()
        {
            // A non-null graph means a capture session already exists; starting twice would leak
            // the first graph.
            if (_graphBuilder != null)
                throw new InvalidOperationException(ImagingMediaStrings.CaptureGraphNotNullErorMessage());

            try
            {
                // Each Start takes its own camera reference, which Stop gives back.
                GetCamera();
                CreateFilterGraph();

                // Must follow CreateFilterGraph, because it renders the stream between the capture
                // filter and sample grabber that were just added.
                ConfigureFilterGraph();

                // Run can fail after the graph is built, for example when the device is in use;
                // the catch block then tears everything down.
                Marshal.ThrowExceptionForHR(_mediaControl.Run());
                // Started is set only after Run succeeds, so a failure never leaves the device
                // reported as running.
                SetCaptureState(ImageCaptureState.Started);
            }
            catch
            {
                // Stop releases whatever was created before the failure and sets Stopped; Failed
                // is set afterwards so it is the state callers see.
                Stop();
                SetCaptureState(ImageCaptureState.Failed);
                // The original exception is rethrown after cleanup so callers still see why
                // starting failed.
                throw;
            }
        }

        /// <summary>
        /// Stops capture device.
        /// </summary>
        protected override void Stop()
        {
            // The property filter holds its own binding to the device, so it is released first;
            // the next property access rebinds it.
            if (_propertyPages != null)
            {
                ComServer.Release(_propertyPages);
                _propertyPages = null;
            }

            // The graph is stopped before its objects are released, so no sample callback is
            // running on a graph being torn down.
            if (_mediaControl != null)
                _mediaControl.Stop();

            // Safe when nothing was created: every field is checked for null.
            DisposeFilterGraph();
            // Gives back the reference taken by Start; when the count reaches zero the moniker
            // itself is released.
            ReleaseCamera();

            // State changes before pending requests are failed, so a handler reacting to the error
            // already sees the device as stopped.
            SetCaptureState(ImageCaptureState.Stopped);

            // Same lock as the sample callback, so a frame cannot be delivered to a request that
            // is being failed here.
            lock (CaptureQueue)
            {
                // Every request still waiting for a frame gets an error instead of waiting
                // forever.
                while (CaptureQueue.Count > 0)
                {
                    ImageCaptureSource imageCaptureSource = CaptureQueue.Dequeue();
                    imageCaptureSource.SetError(new InvalidOperationException(ImagingMediaStrings.DeviceHasBeenStoppedErrorMessage()));
                }
            }
        }

        /// <summary>
        /// Gets the camera.
        /// </summary>
        internal void GetCamera()
        {
            // Only the first caller enumerates devices; later callers just share the moniker
            // already held.
            if (_cameraRefCount == 0)
            {
                // interface for creation system device enumerator
                IEnumMoniker classEnumerator;
                // A new system device enumerator is created on each first acquisition, so a camera
                // plugged in later can still be found.
                ICreateDevEnum enumerator = (ICreateDevEnum)ComServer.Create(typeof(CreateDevEnum));

                // A non-zero result also covers S_FALSE, returned when the category has no
                // devices; it does not throw, but then there is no enumerator and no camera.
                int result = enumerator.CreateClassEnumerator(DirectShowGuids.VideoInputDeviceCategory, out classEnumerator, 0);
                Marshal.ThrowExceptionForHR(result);
                if (classEnumerator == null)
                    throw new InvalidOperationException(ImagingMediaStrings.DSCameraNotFound());

                try
                {
                    // Next fills one slot per call; the loop ends when it stops returning S_OK.
                    IMoniker[] monikers = new IMoniker[1];

                    // for each moniker
                    while (classEnumerator.Next(1, monikers, IntPtr.Zero) == 0)
                    {
                        IMoniker moniker = monikers[0];

                        // GetMonikerName returns null on failure, and a null path never equals a
                        // real device path here.
                        string currentDevicePath = GetMonikerName(moniker, ImagingMediaStrings.DevicePath());
                        if (DevicePath == currentDevicePath)
                        {
                            // The matching moniker is kept, not released, because it becomes the
                            // shared camera reference.
                            _camera = moniker;
                        }
                        else
                        {
                            // Every non-matching moniker is released at once so no device handle
                            // is held without need.
                            ComServer.Release(moniker);
                        }
                    }
                }
                finally
                {
                    // Runs even if a moniker read throws, so the enumerator is not leaked.
                    ComServer.Release(classEnumerator);
                }

                // Thrown when the device was unplugged or its path changed; the count stays zero,
                // so a later call will search again.
                if (_camera == null)
                    throw new InvalidOperationException(ImagingMediaStrings.DSCameraNotFound());

                // Count starts at 1 only after the moniker is found, so a failed search does not
                // count as an acquisition.
                _cameraRefCount = 1;
            }
            else
                _cameraRefCount++;
        }

        /// <summary>
        /// Releases the camera.
        /// </summary>
        internal void ReleaseCamera()
        {
            // Safe to call more often than GetCamera: with no moniker held it does nothing.
            if (_camera != null)
            {
                // Only the last holder releases the moniker; earlier holders just decrement.
                if (_cameraRefCount == 1)
                {
                    _cameraRefCount = 0;
                    ComServer.Release(_camera);
                    _camera = null;
                }
                else
                    _cameraRefCount--;
            }
        }

        /// <summary>
        /// Returns the range and step size for the specified camera control property.
        /// </summary>
        /// <param name="cameraControlProperty">
        /// The camera control property.
        /// </param>
        /// <param name="min">
        /// The minimum supported value of the <paramref name="cameraControlProperty"/>.
        /// </param>
        /// <param name="max">
        /// The maximum supported value of the <paramref name="cameraControlProperty"/>.
        /// </param>
        /// <param name="stepSize">
        /// The increment that is added or subtracted from the property value of the <paramref name="cameraControlProperty"/>.
        /// </param>
        /// <param name="defaultValue">
        /// The default property value of the <paramref name="cameraControlProperty"/>.
        /// </param>
        internal void GetCameraControlProperyRange(CameraControlProperty cameraControlProperty, out int min, out int max, out int stepSize, out int defaultValue)
        {
            // interface, which represents camera control properties
            ICameraControl cameraControl = (ICameraControl)PropertyPages;

            // processing flags
            CameraControlFlags flags;

            // geting values of camera control properties
            int result = cameraControl.GetRange(cameraControlProperty, out min, out max, out stepSize, out defaultValue, out flags);
            // A property the device does not support fails here, and the error is raised as an
            // exception instead of returning zeros.
            Marshal.ThrowExceptionForHR(result);
        }

        /// <summary>
        /// Gets the value of a camera control property.
        /// </summary>
        /// <param name="cameraControlProperty">
        /// The camera control property.
        /// </param>
        internal DirectShowCameraControlPropertyValue GetCameraControlProperyValue(CameraControlProperty cameraControlProperty)
        {
            // The property filter is cast to the camera control interface; a device without it
            // makes the cast throw InvalidCastException.
            ICameraControl cameraControl = (ICameraControl)PropertyPages;

            int resultValue;
            CameraControlFlags flags;
            // The flags tell whether the device currently adjusts this property itself.
            int result = cameraControl.Get(cameraControlProperty, out resultValue, out flags);
            Marshal.ThrowExceptionForHR(result);

            bool autoMode = false;
            // Exact comparison: auto is reported only when the flags equal Auto with no other bit
            // set.
            if (flags == CameraControlFlags.Auto)
                autoMode = true;

            return new DirectShowCameraControlPropertyValue(resultValue, autoMode);
        }

        /// <summary>
        /// Sets the value of a camera control property.
        /// </summary>
        /// <param name="cameraControlProperty">
        /// The camera control property.
        /// </param>
        /// <param name="value">
        /// The new camera control property value.
        /// </param>
        internal void SetCameraControlProperyValue(CameraControlProperty cameraControlProperty, DirectShowCameraControlPropertyValue value)
        {
            ICameraControl cameraControl = (ICameraControl)PropertyPages;

            // Manual unless auto is requested; in auto mode the value may be overridden by the
            // device.
            CameraControlFlags controlFlags = CameraControlFlags.Manual;
            if (value.Auto == true)
                controlFlags = CameraControlFlags.Auto;

            // The value is passed as given; range checking is left to the caller and the device.
            int result = cameraControl.Set(cameraControlProperty, value.Value, controlFlags);
            Marshal.ThrowExceptionForHR(result);
        }

        /// <summary>
        /// Returns the range and step size for the specified video image quality property.
        /// </summary>
        /// <param name="imageQualityProperty">
        /// The image quality property.
        /// </param>
        /// <param name="min">
        /// The minimum supported value of the <paramref name="imageQualityProperty"/>.
        /// </param>
        /// <param name="max">
        /// The maximum supported value of the <paramref name="imageQualityProperty"/>.
        /// </param>
        /// <param name="stepSize">
        /// The increment that is added or subtracted from the property value of the <paramref name="imageQualityProperty"/>.
        /// </param>
        /// <param name="defaultValue">
        /// The default property value of the <paramref name="imageQualityProperty"/>.
        /// </param>
        internal void GetVideoImageQualityProperyPropertyRange(VideoProcAmpProperty imageQualityProperty, out int min, out int max, out int stepSize, out int defaultValue)
        {
            // interface, which represents video image quality properties
            IVideoProcAmp imageQuality = (IVideoProcAmp)PropertyPages;

            // processing flags
            VideoProcAmpFlags flags;

            // geting values of video image quality properties
            int result = imageQuality.GetRange(imageQualityProperty, out min, out max, out stepSize, out defaultValue, out flags);
            // Unsupported properties fail here and come back as an exception.
            Marshal.ThrowExceptionForHR(result);
        }

        /// <summary>
        /// Gets the value of a video image property.
        /// </summary>
        /// <param name="imageQualityProperty">
        /// The image quality property.
        /// </param>
        internal DirectShowImageQualityPropertyValue GetVideoImageQualityProperyValue(VideoProcAmpProperty imageQualityProperty)
        {
            // Cast to the video processing amplifier interface; a filter without it makes this
            // throw InvalidCastException.
            IVideoProcAmp imageQuality = (IVideoProcAmp)PropertyPages;

            int resultValue;
            VideoProcAmpFlags flags;
            int result = imageQuality.Get(imageQualityProperty, out resultValue, out flags);
            Marshal.ThrowExceptionForHR(result);

            bool autoMode = false;
            // Auto is reported only when the flags equal Auto exactly.
            if (flags == VideoProcAmpFlags.Auto)
                autoMode = true;

            return new DirectShowImageQualityPropertyValue(resultValue, autoMode);
        }

        /// <summary>
        /// Sets the value of a image quality property.
        /// </summary>
        /// <param name="imageQualityProperty">
        /// The image quality property.
        /// </param>
        /// <param name="value">
        /// The new image quality property value.
        /// </param>
        internal void SetVideoImageQualityProperyValue(VideoProcAmpProperty imageQualityProperty, DirectShowImageQualityPropertyValue value)
        {
            IVideoProcAmp imageQuality = (IVideoProcAmp)PropertyPages;

            // Manual unless the value asks for automatic control.
            VideoProcAmpFlags controlFlags = VideoProcAmpFlags.Manual;

            if (value.Auto == true)
                controlFlags = VideoProcAmpFlags.Auto;

            // The value is sent as is; the load path clamps it to the range beforehand.
            int result = imageQuality.Set(imageQualityProperty, value.Value, controlFlags);
            Marshal.ThrowExceptionForHR(result);
        }

        /// <summary>
        /// Creates the filter graph.
        /// </summary>
        void CreateFilterGraph()
        {
            // Uses the moniker held through GetCamera; it must not be null here.
            IMoniker camera = _camera;
            // An extra COM reference is added on the moniker before binding.
            Marshal.AddRef(Marshal.GetIUnknownForObject(camera));

            // create the capture graph manager
            _graphBuilder = (IGraphBuilder)ComServer.Create(typeof(FilterGraph));

            // get interface, which controls data flow through the filter graph 
            _mediaControl = (IMediaControl)_graphBuilder;

            // The capture graph builder finds the capture pin and inserts any intermediate filters
            // between the camera and the sample grabber.
            _captureGraphBuilder = (ICaptureGraphBuilder2)ComServer.Create(typeof(CaptureGraphBuilder2));

            // specifies a graph for capturing data, the capture graph will use
            int result = _captureGraphBuilder.SetFiltergraph(_graphBuilder);
            // SetFiltergraph must come before AddFilter and RenderStream so the builder works on
            // this graph and not one of its own.
            Marshal.ThrowExceptionForHR(result);

            Guid iid = typeof(IBaseFilter).GUID;
            // bind moniker to the capture filter
            camera.BindToObject(null, null, ref iid, out object source);
            // Binding the moniker creates the actual capture filter instance for this device.
            _captureFilter = (IBaseFilter)source;

            // add the capture filter to the filter graph
            result = _graphBuilder.AddFilter(_captureFilter, ImagingMediaStrings.SourceFilterName());
            // The capture filter must be in the graph before FindInterface or RenderStream can
            // reach its pins.
            Marshal.ThrowExceptionForHR(result);

            // create the sample grabber
            _sampleGrabber = ComServer.Create(typeof(SampleGrabber)) as ISampleGrabber;

            // add the sample grabber to the filter graph
            result = _graphBuilder.AddFilter((IBaseFilter)_sampleGrabber, ImagingMediaStrings.GrabberFilterName());
            // The grabber is added now but connected only later by ConfigureFilterGraph.
            Marshal.ThrowExceptionForHR(result);

            // The grabber's media type must be set before the stream is rendered, or the
            // connection may use another pixel format.
            SetupSampleGrabber(_sampleGrabber);
        }

        /// <summary>
        /// Disposes the filter graph.
        /// </summary>
        void DisposeFilterGraph()
        {
            if (_mediaControl != null)
            {
                // Releases until the runtime count reaches zero, so the COM object is freed no
                // matter how many times it was wrapped or cast.
                while (ComServer.Release(_mediaControl) > 0) { }
                _mediaControl = null;
            }

            if (_sampleGrabber != null)
            {
                // Same full release for the grabber, so the callback is no longer reachable
                // through it.
                while (ComServer.Release(_sampleGrabber) > 0) { }
                _sampleGrabber = null;
            }

            if (_captureFilter != null)
            {
                // The capture filter is fully released here, freeing the device for other
                // applications.
                while (ComServer.Release(_captureFilter) > 0) { }
                _captureFilter = null;
            }

            if (_captureGraphBuilder != null)
            {
                while (ComServer.Release(_captureGraphBuilder) > 0) { }
                _captureGraphBuilder = null;
            }

            if (_graphBuilder != null)
            {
                // The graph is released last, after the filters it held.
                while (ComServer.Release(_graphBuilder) > 0) { }
                _graphBuilder = null;
            }
        }

        /// <summary>
        /// Configures filter graph.
        /// </summary>
        void ConfigureFilterGraph()
        {
            // Without a desired format the camera keeps its current format.
            if (DesiredFormat != null)
            {
                // With only one format there is nothing to choose, so the format switch is
                // skipped.
                if (SupportedFormats.Count > 1)
                    SetCaptureFormat(_captureGraphBuilder, _captureFilter, DesiredFormat);
            }

            // render the capture pin of the video capture filter to the sample grabber
            int result = _captureGraphBuilder.RenderStream(DirectShowGuids.PinCategoryCapture, DirectShowGuids.Video, _captureFilter, null, _sampleGrabber as IBaseFilter);
            // Any non-zero result throws, including positive success codes, so a partial render is
            // treated as a failure.
            if (result != 0)
                throw new InvalidOperationException(String.Format(ImagingMediaStrings.FilterGraphUnableCreateErrorMessage(), result));

            // now that the filter has been added to the graph and we have
            // rendered its stream, we can get the connected media type of the sample grabber

            ISampleGrabber sampleGrabber = _sampleGrabber;
            AMMediaType mediaType = new AMMediaType();
            // Read after rendering, because only then is the connected format, including the exact
            // size, known.
            result = sampleGrabber.GetConnectedMediaType(mediaType);
            Marshal.ThrowExceptionForHR(result);

            // Frames are interpreted with this format in SampleCallback, so it must be set before
            // Run starts delivering samples.
            _imageCaptureFormat = new ImageCaptureFormat(mediaType);

            // The format block belongs to this method once read and is freed here.
            DisposeAMMediaType(mediaType);
        }

        /// <summary>
        /// Configure the sample grabber for capture images
        /// </summary>
        void SetupSampleGrabber(ISampleGrabber sampleGrabber)
        {
            // Requests 24-bit RGB video so every captured frame has one known pixel layout; the
            // graph builder adds a converter if the camera sends something else.
            var mt = new AMMediaType();
            mt.MajorType = DirectShowGuids.Video;
            mt.SubType = DirectShowGuids.RGB24;
            mt.FormatType = DirectShowGuids.VideoInfo;

            // The type only constrains what the grabber will accept; its format block can be freed
            // right after.
            int result = sampleGrabber.SetMediaType(mt);
            Marshal.ThrowExceptionForHR(result);

            // The media type was only an input; its native parts are freed here.
            DisposeAMMediaType(mt);
            mt = null;

            // Configure the callback
            SampleGrabberCallback callback = new SampleGrabberCallback(SampleCallback);
            // Mode 1 selects the buffer callback, so SampleCallback receives a pointer and a
            // length instead of a media sample object.
            result = sampleGrabber.SetCallback(callback, 1);
            Marshal.ThrowExceptionForHR(result);
        }

        /// <summary>
        /// Called when the sample grabber received a sample.
        /// </summary>
        void SampleCallback(IntPtr samples, int length)
        {
            // Empty samples carry no image and are ignored.
            if (length == 0)
                return;

            byte[] buffer;
            ImageCaptureCompletedEventArgs args;
            // Runs on the graph's streaming thread; the lock keeps the queue consistent with Stop
            // and with new capture requests.
            lock (CaptureQueue)
            {
                // Frames arriving with no pending request are dropped without copying, so an idle
                // running camera costs little.
                if (CaptureQueue.Count == 0)
                    return;

                buffer = new byte[length];
                // The native buffer is valid only during the callback, so the pixels are copied
                // into managed memory first.
                Marshal.Copy(samples, buffer, 0, buffer.Length);
                // One frame and one argument object are shared by all pending requests.
                args = new ImageCaptureCompletedEventArgs(buffer, _imageCaptureFormat);

                // Every request pending at this moment is completed with the same frame; later
                // requests wait for the next sample.
                for (int pending = CaptureQueue.Count; pending > 0; pending--)
                {
                    // get image capture source
                    ImageCaptureSource imageCaptureSource = CaptureQueue.Dequeue();

                    imageCaptureSource.SetImage(args);
                }
            }
        }

        /// <summary>
        /// Gets all supported capture formats of specified filter and the index of default capture format.
        /// </summary>
        /// <param name="captureGraphBuilder">
        /// "ICaptureGraphBuilder2" object.
        /// </param>
        /// <param name="filter">
        /// The filter.
        /// </param>
        /// <param name="defaultFormatIndex">
        /// Index of the default capture format.
        /// </param>
        List<ImageCaptureFormat> GetAvailableCaptureFormats(ICaptureGraphBuilder2 captureGraphBuilder, IBaseFilter filter, out int defaultFormatIndex)
        {
            // Stays empty, with defaultFormatIndex -1, when the capture pin has no stream
            // configuration interface.
            List<ImageCaptureFormat> formats = new List<ImageCaptureFormat>();
            defaultFormatIndex = -1;

            // The result is not checked; a missing interface just leaves the object null and the
            // method returns an empty list.
            int result = captureGraphBuilder.FindInterface(DirectShowGuids.PinCategoryCapture, DirectShowGuids.Video, filter, typeof(IAMStreamConfig).GUID, out object o);

            // get stream configuration
            IAMStreamConfig config = o as IAMStreamConfig;

            IntPtr pCaps = IntPtr.Zero;
            try
            {
                if (config != null)
                {
                    // get number of capabilities
                    result = config.GetNumberOfCapabilities(out int iNum, out int iSize);

                    // allocate memory for structure that reports the capabilities of the video capture device
                    pCaps = Marshal.AllocCoTaskMem(iSize);
                    AMMediaType mediaType = null;

                    ImageCaptureFormat format;

                    // for each capability
                    for (int i = 0; i < iNum; i++)
                    {
                        // get media type and capabilities of the capture format
                        result = config.GetStreamCaps(i, out mediaType, pCaps);
                        Marshal.ThrowExceptionForHR(result);

                        // create image capture format for current capability
                        format = new ImageCaptureFormat(mediaType);

                        // if capture format is not exists
                        if (!formats.Contains(format))
                            // add format to the collection of capabilities
                            formats.Add(format);

                        // dispose media type
                        DisposeAMMediaType(mediaType);
                    }

                    // get default capture format from the camera
                    config.GetFormat(out mediaType);
                    Marshal.ThrowExceptionForHR(result);

                    // create image capture format for default capture format
                    ImageCaptureFormat defaultFormat = new ImageCaptureFormat(mediaType);

                    // dispose media type
                    DisposeAMMediaType(mediaType);

                    // for each format
                    for (int i = 0; i < formats.Count; i++)
                    {
                        // Comparison uses ImageCaptureFormat equality, the same rule that removed
                        // duplicates above.
                        if (formats[i].Equals(defaultFormat))
                        {
                            defaultFormatIndex = i;
                            break;
                        }
                    }

                    // if default capability is not found in the list of capabilities
                    if (defaultFormatIndex == -1)
                    {
                        // If the current format is not among the listed capabilities it is
                        // inserted first, so the default index is always valid.
                        defaultFormatIndex = 0;
                        formats.Insert(0, defaultFormat);
                    }
                }
            }
            finally
            {
                // Freed even if a capability query throws partway through.
                if (pCaps != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(pCaps);

                if (config != null)
                    ComServer.Release(config);
            }

            return formats;
        }

        /// <summary>
        /// Sets capture format to the camera.
        /// </summary>
        /// <param name="captureGraphBuilder">
        /// <b>ICaptureGraphBuilder2</b> interface.
        /// </param>
        /// <param name="filter">
        /// Filter.
        /// </param>
        /// <param name="format">
        /// Capture format.
        /// </param>
        void SetCaptureFormat(ICaptureGraphBuilder2 captureGraphBuilder, IBaseFilter filter, ImageCaptureFormat format)
        {
            // The result is not checked; without a stream configuration interface nothing is
            // changed.
            int result = captureGraphBuilder.FindInterface(DirectShowGuids.PinCategoryCapture, DirectShowGuids.Video, filter, typeof(IAMStreamConfig).GUID, out object o);

            // get stream configuration
            IAMStreamConfig config = o as IAMStreamConfig;
            IntPtr capsPtr = IntPtr.Zero;
            AMMediaType mediaType = null;

            try
            {
                if (config != null)
                {
                    // get number of capabilities
                    result = config.GetNumberOfCapabilities(out int capabilityCount, out int capabilitySize);

                    // allocate memory for structure that reports the capabilities of the video capture device
                    capsPtr = Marshal.AllocCoTaskMem(capabilitySize);

                    // for each capability
                    for (int i = 0; i < capabilityCount; i++)
                    {
                        // get media type and capabilities of the capture format
                        result = config.GetStreamCaps(i, out mediaType, capsPtr);
                        // A failing query aborts the search, and the finally block frees what was
                        // allocated.
                        Marshal.ThrowExceptionForHR(result);

                        // if format is video
                        if (mediaType.FormatType == DirectShowGuids.VideoInfo)
                        {
                            // get structure with the properties of current video format
                            VideoInfoHeader videoInfo = (VideoInfoHeader)Marshal.PtrToStructure(mediaType.FormatPtr, typeof(VideoInfoHeader));

                            // if current capture format has different dimensions and bits per pixel than required format
                            if (videoInfo.BmiHeader.Width != format.Width ||
                                videoInfo.BmiHeader.Height != format.Height ||
                                videoInfo.BmiHeader.BitCount != format.BitsPerPixel)
                            {
                                // dispose media type
                                DisposeAMMediaType(mediaType);
                                // Cleared so the finally block does not free it again and the
                                // later check sees no match.
                                mediaType = null;

                                // go to next capability
                                continue;
                            }
                        }
                        else
                        // if format is video with extended header
                        if (mediaType.FormatType == DirectShowGuids.VideoInfo2)
                        {
                            // get structure with the properties of current video format
                            VideoInfoHeader2 videoInfo = (VideoInfoHeader2)Marshal.PtrToStructure(mediaType.FormatPtr, typeof(VideoInfoHeader2));

                            // if current capture format has different dimensions and bits per pixel than required format
                            if (videoInfo.BmiHeader.Width != format.Width ||
                                videoInfo.BmiHeader.Height != format.Height ||
                                videoInfo.BmiHeader.BitCount != format.BitsPerPixel)
                            {
                                // dispose media type
                                DisposeAMMediaType(mediaType);
                                // Cleared for the same reason: null after the loop means no
                                // capability matched.
                                mediaType = null;

                                // go to next capability
                                continue;
                            }
                        }
                        else
                            // if format is unknown, throw exception
                            throw new NotSupportedException(ImagingMediaStrings.ImageCaptureFormatNotSupportedErrorMessage());

                        // exit from the cycle - we found suitable capture format
                        break;
                    }

                    // No match leaves the camera's current format untouched, without an error.
                    if (mediaType != null)
                    {
                        result = config.SetFormat(mediaType);
                        Marshal.ThrowExceptionForHR(result);
                    }
                }
            }
            finally
            {
                // Frees the matched media type after SetFormat, or the one left by an exception.
                if (mediaType != null)
                    DisposeAMMediaType(mediaType);

                if (capsPtr != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(capsPtr);

                // The configuration interface is released on every path, including failures.
                if (config != null)
                    ComServer.Release(config);
            }
        }

        /// <summary>
        /// Reads the specified property of DirectShow moniker from its property bag.
        /// </summary>
        /// <param name="moniker">
        /// The moniker.
        /// </param>
        /// <param name="name">
        /// Name of the property.
        /// </param>
        /// <returns>
        /// The property value, or <b>null</b> if the property cannot be read.
        /// </returns>
        internal static string GetMonikerName(IMoniker moniker, string name)
        {
            // Used both for the device path and the friendly name; the property name chooses which
            // value is read.
            IPropertyBag propertyBag = null;
            object bagObj = null;
            string deviceName = null;
            object nameObj = null;

            try
            {
                // bind to the IPropertyBag interface
                Guid iid = typeof(IPropertyBag).GUID;
                // Binding to storage reads the device's registry properties without creating the
                // filter.
                moniker.BindToStorage(null, null, ref iid, out bagObj);
                propertyBag = (IPropertyBag)bagObj;

                int result = propertyBag.Read(name, out nameObj, null);
                Marshal.ThrowExceptionForHR(result);

                // A value that is not a string gives null instead of throwing.
                deviceName = nameObj as string;
            }
            catch
            {
                // Every failure gives null, so callers must handle a missing name and a moniker
                // that cannot be read the same way.
                deviceName = null;
            }
            finally
            {
                propertyBag = null;

                if (bagObj != null)
                {
                    // The property bag holds a reference to the device entry; it is released even
                    // if reading failed.
                    ComServer.Release(bagObj);
                    bagObj = null;
                }
            }

            return deviceName;
        }

        /// <summary>
        /// Open the properties browser for the capture device.
        /// </summary>
        void OpenCameraPropertyPages()
        {
            try
            {
                // A separate filter instance is bound just for the dialog and released at the end.
                IBaseFilter filter = CreateCameraPropertyPages();

                // get the filter property pages
                ISpecifyPropertyPages propertyPages = filter as ISpecifyPropertyPages;

                // Filters without property pages get no dialog and no error.
                if (propertyPages != null)
                {
                    // The filter's name is used as the dialog caption.
                    int result = filter.QueryFilterInfo(out FilterInfo filterInfo);
                    Marshal.ThrowExceptionForHR(result);

                    object[] pageObjects = new object[] { propertyPages };

                    IAMVfwCompressDialogs compressDialogs = filter as IAMVfwCompressDialogs;
                    // The dialog is shown for every filter but one that exposes the Video for
                    // Windows compression dialogs, which gets no dialog.
                    if (compressDialogs == null)
                    {
                        result = propertyPages.GetPages(out CAUUID cauuid);
                        Marshal.ThrowExceptionForHR(result);

                        Guid[] subCaGuid = cauuid.GetGuidArray();
                        // Blocks until the user closes the dialog; a failing HRESULT is thrown as
                        // an exception because the import uses PreserveSig false.
                        OleCreatePropertyFrame(IntPtr.Zero, 0, 0, filterInfo.achName, pageObjects.Length, pageObjects, cauuid.cElems, subCaGuid, 0, 0, 0);
                    }
                    else
                        ComServer.Release(compressDialogs);

                    ComServer.Release(propertyPages);
                }
                // Releases the filter bound for the dialog; if anything above throws, this release
                // is skipped.
                ComServer.Release(filter);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Creates the camera property pages
        /// </summary>
        IBaseFilter CreateCameraPropertyPages()
        {
            // The moniker must be held through GetCamera; the callers make sure of this before
            // binding.
            IMoniker camera = _camera;
            // An extra COM reference is added before binding, as in CreateFilterGraph.
            Marshal.AddRef(Marshal.GetIUnknownForObject(camera));

            Guid iid = typeof(IBaseFilter).GUID;
            // Each call creates a new filter object; the caller owns it and must release it.
            camera.BindToObject(null, null, ref iid, out object source);

            return (IBaseFilter)source;
        }

        /// <summary>
        /// Dispose media type data.
        /// </summary>
        void DisposeAMMediaType(AMMediaType mediaType)
        {
            // Tolerates null so cleanup paths can call it without checking.
            if (mediaType != null)
            {
                // A zero size means there is no format block to free.
                if (mediaType.FormatSize != 0)
                {
                    Marshal.FreeCoTaskMem(mediaType.FormatPtr);
                    // Fields are zeroed after freeing so a second call on the same object does
                    // nothing.
                    mediaType.FormatSize = 0;
                    mediaType.FormatPtr = IntPtr.Zero;
                }

                if (mediaType.UnkPtr != IntPtr.Zero)
                {
                    // Releases the optional COM object some media types carry.
                    Marshal.Release(mediaType.UnkPtr);
                    mediaType.UnkPtr = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Saves the image quality settings.
        /// </summary>
        /// <param name="writer">
        /// XML-writer, which saves the image quality settings.
        /// </param>
        private void SaveImageQualitySettings(XmlTextWriter writer)
        {
            // The element is always written, even if every property below fails, so LoadSettings
            // always finds it.
            writer.WriteStartElement(ImagingMediaStrings.DirectShowCameraImageQualityPropertiesElement());

            // for each camera image quality property:
            // try to get the property value, 
            // if value is gotten, save the property value

            try
            {
                DirectShowImageQualityPropertyValue value = ImageQuality.BacklightCompensation;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraImageQualityPropertyBacklightCompensationElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowImageQualityPropertyValue value = ImageQuality.Brightness;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraImageQualityPropertyBrightnessElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowImageQualityPropertyValue value = ImageQuality.ColorEnable;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraImageQualityPropertyColorEnableElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowImageQualityPropertyValue value = ImageQuality.Contrast;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraImageQualityPropertyContrastElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowImageQualityPropertyValue value = ImageQuality.Gain;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraImageQualityPropertyGainElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowImageQualityPropertyValue value = ImageQuality.Gamma;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraImageQualityPropertyGammaElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowImageQualityPropertyValue value = ImageQuality.Hue;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraImageQualityPropertyHueElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowImageQualityPropertyValue value = ImageQuality.Saturation;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraImageQualityPropertySaturationElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowImageQualityPropertyValue value = ImageQuality.Sharpness;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraImageQualityPropertySharpnessElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowImageQualityPropertyValue value = ImageQuality.WhiteBalance;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraImageQualityPropertyWhiteBalanceElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Saves the camera control settings.
        /// </summary>
        /// <param name="writer">
        /// XML-writer, which saves the camera control settings.
        /// </param>
        private void SaveCameraControlSettings(XmlTextWriter writer)
        {
            // Written after the image quality element, in the order LoadSettings expects.
            writer.WriteStartElement(ImagingMediaStrings.DirectShowCameraControlPropertiesElement());

            // for each camera control property:
            // try to get the property value, 
            // if value is gotten, save the property value

            try
            {
                DirectShowCameraControlPropertyValue value = CameraControl.Exposure;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraControlPropertyExposureElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowCameraControlPropertyValue value = CameraControl.Focus;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraControlPropertyFocusElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowCameraControlPropertyValue value = CameraControl.Iris;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraControlPropertyIrisElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowCameraControlPropertyValue value = CameraControl.Pan;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraControlPropertyPanElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowCameraControlPropertyValue value = CameraControl.Roll;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraControlPropertyRollElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowCameraControlPropertyValue value = CameraControl.Tilt;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraControlPropertyTiltElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            try
            {
                DirectShowCameraControlPropertyValue value = CameraControl.Zoom;
                WritePropertyValueInfo(writer, ImagingMediaStrings.DirectShowCameraControlPropertyZoomElement(), value.Value, value.Auto);
            }
            catch (DirectShowCameraException)
            {
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the settings of a image quality or camera control property into XML-writer.
        /// </summary>
        /// <param name="writer">
        /// XML-writer.
        /// </param>
        /// <param name="elementName">
        /// XML-element name.
        /// </param>
        /// <param name="value">
        /// The property value.
        /// </param>
        /// <param name="auto">
        /// <b>True</b>, if camera is in auto mode;
        /// <b>false</b>, if camera is in manual mode.
        /// </param>
        private void WritePropertyValueInfo(XmlTextWriter writer, string elementName, int value, bool auto)
        {
            writer.WriteStartElement(elementName);
            // The value is written with the current culture's number format.
            writer.WriteAttributeString(ImagingMediaStrings.DirectShowCameraControlPropertyValueAttribute(), value.ToString());
            // bool.ToString writes "True" or "False", which bool.Parse reads back.
            writer.WriteAttributeString(ImagingMediaStrings.DirectShowCameraControlPropertyAutoElement(), auto.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Loads the image quality settings from XML-reader and set them to the camera.
        /// </summary>
        /// <param name="reader">
        /// XML-reader.
        /// </param>
        private void LoadAndSetImageQualitySettings(XmlTextReader reader)
        {
            // Reads node by node; unknown elements and end tags match nothing and are skipped.
            while (reader.Read())
            {
                int savedPropertyValue;
                int min;
                int max;
                int step;
                int defaultValue;
                bool savedAutoMode;

                string elementName = reader.Name;

                // if camera control properties have begun
                if (elementName == ImagingMediaStrings.DirectShowCameraControlPropertiesElement())
                    return;

                // camera image quality properties:

                if (elementName == ImagingMediaStrings.DirectShowCameraImageQualityPropertyBacklightCompensationElement())
                {
                    // Each saved value is clamped to the range the device reports now, which can
                    // differ from when it was saved.
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    // Reading the range fails for a property this device does not support, and
                    // that exception ends the whole load.
                    ImageQuality.GetSupportedBacklightCompensationValues(out min, out max, out step, out defaultValue);
                    ImageQuality.BacklightCompensation = ValidateImageQualityPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraImageQualityPropertyBrightnessElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    ImageQuality.GetSupportedBrightnessValues(out min, out max, out step, out defaultValue);
                    ImageQuality.Brightness = ValidateImageQualityPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraImageQualityPropertyColorEnableElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    ImageQuality.GetSupportedColorEnableValues(out min, out max, out step, out defaultValue);
                    ImageQuality.ColorEnable = ValidateImageQualityPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraImageQualityPropertyContrastElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    ImageQuality.GetSupportedContrastValues(out min, out max, out step, out defaultValue);
                    ImageQuality.Contrast = ValidateImageQualityPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraImageQualityPropertyGainElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    ImageQuality.GetSupportedGainValues(out min, out max, out step, out defaultValue);
                    ImageQuality.Gain = ValidateImageQualityPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraImageQualityPropertyGammaElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    ImageQuality.GetSupportedGammaValues(out min, out max, out step, out defaultValue);
                    ImageQuality.Gamma = ValidateImageQualityPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraImageQualityPropertyHueElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    ImageQuality.GetSupportedHueValues(out min, out max, out step, out defaultValue);
                    ImageQuality.Hue = ValidateImageQualityPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraImageQualityPropertySaturationElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    ImageQuality.GetSupportedSaturationValues(out min, out max, out step, out defaultValue);
                    ImageQuality.Saturation = ValidateImageQualityPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraImageQualityPropertySharpnessElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    ImageQuality.GetSupportedSharpnessValues(out min, out max, out step, out defaultValue);
                    ImageQuality.Sharpness = ValidateImageQualityPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraImageQualityPropertyWhiteBalanceElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    ImageQuality.GetSupportedWhiteBalanceValues(out min, out max, out step, out defaultValue);
                    ImageQuality.WhiteBalance = ValidateImageQualityPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
            }
        }

        /// <summary>
        /// Loads the camera control settings from XML-reader and set them to the camera.
        /// </summary>
        /// <param name="reader">
        /// XML-reader.
        /// </param>
        private void LoadAndSetCameraControlSettings(XmlTextReader reader)
        {
            // Runs to the end of the document; unknown elements are ignored.
            while (reader.Read())
            {
                int savedPropertyValue;
                int min;
                int max;
                int step;
                int defaultValue;
                bool savedAutoMode;

                string elementName = reader.Name;

                // camera control properties:

                if (elementName == ImagingMediaStrings.DirectShowCameraControlPropertyExposureElement())
                {
                    // Values are clamped to the device's current range before being set.
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    CameraControl.GetSupportedExposureValues(out min, out max, out step, out defaultValue);
                    CameraControl.Exposure = ValidateCameraControlPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraControlPropertyFocusElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    CameraControl.GetSupportedFocusValues(out min, out max, out step, out defaultValue);
                    CameraControl.Focus = ValidateCameraControlPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraControlPropertyIrisElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    CameraControl.GetSupportedIrisValues(out min, out max, out step, out defaultValue);
                    CameraControl.Iris = ValidateCameraControlPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraControlPropertyPanElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    CameraControl.GetSupportedPanValues(out min, out max, out step, out defaultValue);
                    CameraControl.Pan = ValidateCameraControlPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraControlPropertyRollElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    CameraControl.GetSupportedRollValues(out min, out max, out step, out defaultValue);
                    CameraControl.Roll = ValidateCameraControlPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraControlPropertyTiltElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    CameraControl.GetSupportedTiltValues(out min, out max, out step, out defaultValue);
                    CameraControl.Tilt = ValidateCameraControlPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
                else if (elementName == ImagingMediaStrings.DirectShowCameraControlPropertyZoomElement())
                {
                    LoadPropertyValue(reader, out savedPropertyValue, out savedAutoMode);

                    CameraControl.GetSupportedZoomValues(out min, out max, out step, out defaultValue);
                    CameraControl.Zoom = ValidateCameraControlPropertyValue(savedPropertyValue, min, max, savedAutoMode);
                }
            }
        }

        /// <summary>
        /// Loads a camera or image quality property value from XML-reader.
        /// </summary>
        /// <param name="reader">
        /// XML-reader.
        /// </param>
        /// <param name="value">
        /// The property value.
        /// </param>
        /// <param name="auto">
        /// <b>True</b>, if camera is in auto mode;
        /// <b>false</b>, if camera is in manual mode.
        /// </param>
        private void LoadPropertyValue(XmlTextReader reader, out int value, out bool auto)
        {
            // Exactly two attributes, value and auto, are required; an extra or missing attribute
            // makes the file invalid.
            if (reader.AttributeCount != 2)
                throw new System.Runtime.Serialization.SerializationException(ImagingMediaStrings.CannotParseCameraSettingsMessage());

            // int.Parse throws FormatException for text that is not a number, and
            // ArgumentNullException if the attribute is missing.
            value = int.Parse(reader.GetAttribute(ImagingMediaStrings.DirectShowCameraControlPropertyValueAttribute()));
            // bool.Parse accepts "True" or "False" in any case; anything else throws.
            auto = bool.Parse(reader.GetAttribute(ImagingMediaStrings.DirectShowCameraControlPropertyAutoElement()));
        }

        /// <summary>
        /// Validates image quality property value.
        /// If property value is out of supported range of values, corrects the property value.
        /// </summary>
        /// <param name="value">
        /// The property value.
        /// </param>
        /// <param name="min">
        /// The minimum value of property.
        /// </param>
        /// <param name="max">
        /// The maximum value of property.
        /// </param>
        /// <param name="auto">
        /// <b>True</b>, if camera is in auto mode;
        /// <b>false</b>, if camera is in manual mode.
        /// </param>
        private DirectShowImageQualityPropertyValue ValidateImageQualityPropertyValue(int value, int min, int max, bool auto)
        {
            // Clamps to the range, e.g. min 0, max 255: 300 becomes 255 and -5 becomes 0; values
            // inside are kept, and the step size is not applied.
            if (value < min)
                value = min;
            if (value > max)
                value = max;

            // The auto flag is passed through unchanged.
            return new DirectShowImageQualityPropertyValue(value, auto);
        }

        /// <summary>
        /// Validates camera control property value.
        /// If property value is out of supported range of values, corrects the property value.
        /// </summary>
        /// <param name="value">
        /// The property value.
        /// </param>
        /// <param name="min">
        /// The minimum value of property.
        /// </param>
        /// <param name="max">
        /// The maximum value of property.
        /// </param>
        /// <param name="auto">
        /// <b>True</b>, if camera is in auto mode;
        /// <b>false</b>, if camera is in manual mode.
        /// </param>
        private DirectShowCameraControlPropertyValue ValidateCameraControlPropertyValue(int value, int min, int max, bool auto)
        {
            // Same clamping as for image quality, e.g. min -10, max 10: 15 becomes 10; the step
            // size is not applied.
            if (value < min)
                value = min;
            if (value > max)
                value = max;

            return new DirectShowCameraControlPropertyValue(value, auto);
        }

        #endregion

    }
}
