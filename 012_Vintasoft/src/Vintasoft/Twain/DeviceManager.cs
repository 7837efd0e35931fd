using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

using Licensing;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Provides managing scanners, cameras (sources).
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    [ComVisible(true)]
    [ToolboxBitmap(typeof(DeviceManager), "DeviceManager.icon.bmp")]
    public sealed class DeviceManager : Component, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManager"/> class.
        /// </summary>
        public DeviceManager()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManager"/> class.
        /// </summary>
        /// <param name="parentForm">Parent form.</param>
        public DeviceManager(Form parentForm)
        {
            // A 64-bit process can only load the TWAIN 2.0 manager, so 64-bit starts in TWAIN 2.0
            // mode; 32-bit starts in 1.x mode unless IsTwain2Compatible or TwainDllPath changes
            // it.
            if (IntPtr.Size == 8)
                _isTwain2Compatible = true;
            // The path depends on _isTwain2Compatible, so it must be set after the flag; an empty
            // string means no manager file was found.
            _twainDllPath = GetDefaultDllPath();
            // The identity's protocol version and supported groups also follow the flag, so it is
            // rebuilt after the flag is set.
            IntiIdentity();
            // License validation is skipped in the designer so the component can be placed on a
            // form without a runtime license.
            if (!DesignMode && LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime)
                LicenseManager.Validate(GetType(), this);
            _twainForm = parentForm;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManager"/> class.
        /// </summary>
        /// <param name="parentFormHandle">Handle of the parent form.</param>
        public DeviceManager(IntPtr parentFormHandle)
        {
            // Same start-up order as the Form constructor; only the parent window source differs.
            if (IntPtr.Size == 8)
                _isTwain2Compatible = true;
            _twainDllPath = GetDefaultDllPath();
            IntiIdentity();
            if (!DesignMode && LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime)
                LicenseManager.Validate(GetType(), this);
            // A handle given here is passed to the manager as it is, and no hidden window is
            // created for it in SetupModalWindow.
            _modalWindowHandle = parentFormHandle;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="DeviceManager"/> class.
        /// </summary>
        ~DeviceManager()
        {
            // Runs only when Dispose was not called; it still closes the manager and frees the
            // loaded library.
            Dispose(false);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Flag that the Data Source Manager sets in the application identity when it supports TWAIN 2.0.
        /// </summary>
        const uint Twain2DsmFlag = 0x10000000;

        /// <summary>
        /// Static, so Open and Close are serialized across every DeviceManager in the process, not
        /// just this one.
        /// </summary>
        static object _lockDeviceManager = new object();

        /// <summary>
        /// Determines that managed wrapper should use TWAIN 2.0 methods.
        /// </summary>
        bool _isTwain2Compatible = false;

        /// <summary>
        /// The handle of the TWAIN library, which is return by Win32 API function
        /// LoadLibrary or LoadLibraryEx.
        /// </summary>
        IntPtr _dsmModuleHandler = IntPtr.Zero;

        /// <summary>
        /// Handle of the parent window.
        /// </summary>
        IntPtr _modalWindowHandle = IntPtr.Zero;

        /// <summary>
        /// Object that is used for synchronizing access to the state of the managed wrapper.
        /// </summary>
        object _twainLocker = new object();
        /// <summary>
        /// Value that determines that current DeviceManager is disposed.
        /// </summary>
        bool _isDisposed;

        /// <summary>
        /// Parent form.
        /// </summary>
        Form _twainForm;

        /// <summary>
        /// Full path to the TWAIN library. Example, C:\Windows\Twain_32.dll.
        /// </summary>
        string _twainDllPath = string.Empty;

        /// <summary>
        /// Name of the application that uses managed wrapper.
        /// </summary>
        string _appProductName = TwainConstants.AppProductName;

        /// <summary>
        /// Current state of the managed wrapper.
        /// </summary>
        DeviceManagerState _state;

        /// <summary>
        /// List of all TWAIN Sources (Devices).
        /// </summary>
        DeviceCollection _devices;

        /// <summary>
        /// Device marked as the default TWAIN Source.
        /// </summary>
        Device _defaultDevice;

        /// <summary>
        /// Device opened by the managed wrapper.
        /// </summary>
        Device _openedDevice;

        /// <summary>
        /// Identify structure of the Device Manager.
        /// </summary>
        DeviceIdentity _identity;

        /// <summary>
        /// Pending message.
        /// </summary>
        int _pendingMessage = 0;

        /// <summary>
        /// Devices that were created before the list of devices was filled.
        /// </summary>
        List<Device> _deviceListTmp = new List<Device>();

        /// <summary>
        /// TWAIN 1.9 library file name.
        /// </summary>
        private string _twain19Name = TwainConstants.Twain19Name;

        /// <summary>
        /// TWAIN 2.0 library file name.
        /// </summary>
        private string _twain2_64Name = TwainConstants.Twain2_64Name;

        #endregion

        #region Properties

        /// <summary>
        /// Determines that TWAIN is installed in the system.
        /// </summary>
        [Description("Determines that TWAIN is installed in the system.")]
        public bool IsTwainAvailable
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);
                // Reads TwainDllPath rather than the field so an empty path is looked up again
                // before the file check.
                return !string.IsNullOrEmpty(TwainDllPath) && File.Exists(_twainDllPath);
            }
        }

        /// <summary>
        /// Determines that TWAIN 2.0 Data Source Manager should be used.
        /// </summary>
        [Description("Determines that TWAIN 2.0 Data Source Manager should be used.")]
        public bool IsTwain2Compatible
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);
                return _isTwain2Compatible;
            }
            set
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);

                // Changing the flag selects a different library and protocol identity, so both are
                // rebuilt; setting the same value keeps a path set through TwainDllPath.
                if (_isTwain2Compatible != value)
                {
                    _isTwain2Compatible = value;
                    // This discards any path set earlier through TwainDllPath.
                    _twainDllPath = GetDefaultDllPath();
                    IntiIdentity();
                }
            }
        }

        /// <summary>
        /// Path to the TWAIN Data Source Manager.
        /// </summary>
        [Description("Path to the TWAIN Data Source Manager.")]
        public string TwainDllPath
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);
                // Lazily looks up the default path again; the result may still be empty when no
                // manager is installed.
                if (string.IsNullOrEmpty(_twainDllPath))
                    _twainDllPath = GetDefaultDllPath();
                return _twainDllPath;
            }
            set
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);

                if (value == null)
                    throw new ArgumentNullException(DebugMessages.TwainDeviceManager_EX_DllPathNull);
                // Trimmed before the file and extension checks, so surrounding spaces do not
                // reject a valid path.
                value = value.Trim();

                if (!File.Exists(value))
                    throw new ArgumentException(DebugMessages.TwainDeviceManager_EX_DllDosntExistsStart + value + DebugMessages.TwainDeviceManager_EX_DllDosntExistsFinish);

                // Case-insensitive check, so ".dll" and ".DLL" are both accepted.
                string ext = Path.GetExtension(value).ToUpper(CultureInfo.InvariantCulture);
                if (ext != ".DLL")
                    throw new ArgumentException(DebugMessages.TwainDeviceManager_EX_DllIsNotLibrary);

                _twainDllPath = value;
                // Only the file name is compared, so a copy of a known manager in another folder
                // still sets the mode; any other name leaves the flag unchanged.
                string dllName = Path.GetFileName(_twainDllPath).ToUpper(CultureInfo.InvariantCulture);
                // The name comparison is case-insensitive only if _twain2_64Name and _twain19Name
                // are upper case, since dllName is upper-cased.
                if (dllName == _twain2_64Name)
                {
                    _isTwain2Compatible = true;
                    return;
                }
                if (dllName == _twain19Name)
                    _isTwain2Compatible = false;
            }
        }

        /// <summary>
        /// Name of the application which uses SDK.
        /// </summary>
        [Description("Name of the application which uses SDK.")]
        public string ApplicationProductName
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);
                return _appProductName;
            }
            set
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);
                // Names shorter than 8 characters are ignored without an error, and the previous
                // name is kept.
                if (value.Length < 8)
                    return;
                // Names are limited to 31 characters; for example, a 40-character name keeps its
                // first 31 characters.
                if (value.Length <= 31)
                    _appProductName = value;
                else
                    _appProductName = value.Substring(0, 31);
            }
        }

        /// <summary>
        /// Gets the parent form.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public Form ParentForm
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);
                return _twainForm;
            }
        }

        /// <summary>
        /// Gets the handle of the parent form.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public IntPtr ParentFormHandle
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);
                return _modalWindowHandle;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the current state of the managed wrapper.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public DeviceManagerState State
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);
                return _state;
            }
        }

        /// <summary>
        /// Gets the list of TWAIN Sources (Devices).
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public DeviceCollection Devices
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);

                // The list can be built only while the manager is open; the Closed check below is
                // never true here.
                if (_state != DeviceManagerState.Opened)
                    throw new TwainInvalidStateException(DebugMessages.TwainDeviceManager_EX_DMIsNotOpen);

                // Built once and cached until Close sets it to null, so devices attached later
                // appear only after Close and Open.
                if (_devices == null)
                {
                    _devices = new DeviceCollection();
                    if (State == DeviceManagerState.Closed)
                        Open();
                    ReturnCode DSMres;
                    // The first call asks for the first source and every later call for the next
                    // one; any non-success code, including end of list, ends the loop.
                    CapabilityOperation listItem = CapabilityOperation.GetFirst;
                    while (true)
                    {
                        // A fresh identity for each call, so every Device keeps its own structure.
                        DeviceIdentity tmpIdentity = new DeviceIdentity();

                        bool logError;
                        DSMres = ExecuteIdentityOperation(listItem, tmpIdentity, out logError);
                        if (DSMres != ReturnCode.Success)
                            break;

                        listItem = CapabilityOperation.GetNext;
                        // Reuses a Device created earlier by DefaultDevice with the same Id, so
                        // DefaultDevice and the list share one object.
                        Device tmpDevice = FindDevice(tmpIdentity);
                        if (tmpDevice == null)
                        {
                            tmpDevice = new Device(this, tmpIdentity);
                        }
                        _devices.Add(tmpDevice);
                        TwainEnvironment.Trace(string.Format(DebugMessages.TwainDeviceManager_DeviceInfo, tmpIdentity));
                    }
                    // Once the list exists, DefaultDevice looks in it by product name instead, so
                    // the temporary list is no longer needed.
                    _deviceListTmp.Clear();
                    return _devices;
                }
                return _devices;
            }
        }


        /// <summary>
        /// Gets the device that is marked as the default device (recommended).
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public Device DefaultDevice
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);

                if (_state != DeviceManagerState.Opened)
                    throw new TwainInvalidStateException(DebugMessages.TwainDeviceManager_EX_DMIsNotOpen);

                // Cached until the dialog or Close clears it; if the manager reports no default,
                // null is returned and asked for again on the next call.
                if (_defaultDevice == null)
                {
                    DeviceIdentity tmpIdentity = new DeviceIdentity();
                    bool logError;
                    ReturnCode DSMres = ExecuteIdentityOperation(CapabilityOperation.GetDefault, tmpIdentity, out logError);
                    switch (DSMres)
                    {
                        case ReturnCode.Success:
                            // Before the list exists, a Device is created and kept in
                            // _deviceListTmp so the list can reuse the same object later.
                            if (_devices == null)
                            {
                                _defaultDevice = FindDevice(tmpIdentity);
                                if (_defaultDevice == null)
                                {
                                    _defaultDevice = new Device(this, tmpIdentity);
                                    _deviceListTmp.Add(_defaultDevice);
                                }
                            }
                            else
                            {
                                // Matched by product name here, not by Id as FindDevice does; null
                                // if no listed device has that name.
                                _defaultDevice = _devices.Find(tmpIdentity.ProductName);
                            }
                            break;
                    }
                }
                return _defaultDevice;
            }
        }

        /// <summary>
        /// Returns a device that managed wrapper is working with.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public Device OpenedDevice
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);

                if (_state != DeviceManagerState.Opened)
                    throw new TwainInvalidStateException(DebugMessages.TwainDeviceManager_EX_DMIsNotOpen);

                return _openedDevice;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                lock (_twainLocker)
                {
                    return _isDisposed;
                }
            }
        }
        #endregion

        #region Internal properties

        /// <summary>
        /// Returns the application identity used as the origin of every manager call.
        /// </summary>
        internal DeviceIdentity GetIdentity()
        {
            return _identity;
        }

        /// <summary>
        /// Holds a message value that other classes store here and read back.
        /// </summary>
        internal int GetPendingMessage()
        {
            return _pendingMessage;
        }

        internal void SetPendingMessage(int value)
        {
            _pendingMessage = value;
        }

        #endregion

        #region Methods

        #region PUBLIC

        #region Open, Close

        /// <summary>
        /// Open the Device Manager.
        /// <para>
        /// After Open method was called the State property returns DeviceManagerState.Opened value.
        /// </para>
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">
        /// Device manager is disposed.
        /// </exception>
        public void Open()
        {
            if (_isDisposed)
                throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);

            ReturnCode dsmResultCode;
            bool logError;

            #region Lock, If we are already open, do nothing

            // Holds the static lock for the whole open sequence, so two instances cannot load or
            // open at the same time.
            lock (_lockDeviceManager)
            {
                // Calling Open again while open does nothing, and the trace indent is left
                // unchanged.
                if (_state == DeviceManagerState.Opened)
                    return;
                #endregion

                TwainEnvironment.Trace(string.Format(DebugMessages.TwainDeviceManager_Opening, _twainDllPath));

                // Each early return below must lower the indent again to keep the trace balanced.
                TwainEnvironment.IncreaseTraceIndent();

                // State moves Closed to Loaded to Opened; an open that failed after loading keeps
                // Loaded and goes straight to the OpenDSM step on the next call.
                if (_state == DeviceManagerState.Closed)
                {
                    // Check if the TWAIN DSM exists.
                    if (!File.Exists(_twainDllPath))
                    {
                        // A missing file is only traced, not thrown; the caller must check State
                        // to see that the open failed.
                        if (_isTwain2Compatible)
                            TwainEnvironment.TraceMessage(DebugLevel.Fatal, DebugMessages.TwainDeviceManager_EX_TWAIN2Missing, DebugSource.TwainDeviceManager);
                        else
                            TwainEnvironment.TraceMessage(DebugLevel.Fatal, DebugMessages.TwainDeviceManager_EX_TWAINMissing, DebugSource.TwainDeviceManager);

                        TwainEnvironment.DecreaseTraceIndent();
                        return;
                    }

                    // Load the TWAIN DSM DLL.
                    if (_dsmModuleHandler != IntPtr.Zero)
                    {
                        // A handle left from an earlier load is freed first so the library is not
                        // loaded twice; if FreeLibrary fails the handle is overwritten.
                        if (NativeMemory.FreeLibrary(_dsmModuleHandler))
                            _dsmModuleHandler = IntPtr.Zero;
                    }

                    _dsmModuleHandler = NativeMemory.LoadLibrary(_twainDllPath);
                    if (_dsmModuleHandler == IntPtr.Zero)
                    {
                        TwainEnvironment.TraceMessage(DebugLevel.Fatal, DebugMessages.TwainDeviceManager_EX_DLLLoadFailed, DebugSource.TwainDeviceManager);
                        TwainEnvironment.DecreaseTraceIndent();
                        return;
                    }
                    SetState(DeviceManagerState.Loaded);

                    // The name may have changed through ApplicationProductName after the identity
                    // was built.
                    _identity.ProductFamily = _appProductName;
                    _identity.ProductName = _appProductName;
                }

                // If state is DeviceManagerState.Loaded, open DSM.
                if (_state == DeviceManagerState.Loaded)
                {
                    // The manager requires a parent window handle; a hidden window is created when
                    // the caller gave neither a form nor a handle.
                    SetupModalWindow();
                    // Passed by ref because the manager takes the parent handle by pointer.
                    dsmResultCode = SendSystemCommand(CapabilityOperation.OpenDSM, ref _modalWindowHandle, out logError);

                    if (dsmResultCode == ReturnCode.Success)
                    {
                        // the DSM marks the application identity when it supports TWAIN 2.0
                        if (_isTwain2Compatible && (_identity.SupportedGroups & Twain2DsmFlag) != 0)
                        {
                            CustomEventInfo entryPoint = new CustomEventInfo();
                            lock (NativeMemory.Dsm2Locker)
                            {
                                dsmResultCode = NativeMemory.Dsm2Entry(_identity,
                                    IntPtr.Zero,
                                    DataGroup.Control,
                                    DataArgumentType.EntryPoint,
                                    CapabilityOperation.Get,
                                    entryPoint);
                            }
                            // If the entry points cannot be read, later calls fall back to the 1.x
                            // entry point, while the manager still counts as opened.
                            if (dsmResultCode != ReturnCode.Success)
                                _isTwain2Compatible = false;
                        }
                        SetState(DeviceManagerState.Opened);
                    }
                    else
                    {
                        if (logError)
                            TwainEnvironment.TraceMessage(DebugLevel.Error, DebugMessages.TwainDeviceManager_OpenFailed, DebugSource.TwainDeviceManager);

                        TwainEnvironment.DecreaseTraceIndent();
                        return;
                    }
                }

                TwainEnvironment.DecreaseTraceIndent();

                // The indent is raised and stays raised while open; Close lowers it first.
                TwainEnvironment.Trace(DebugMessages.TwainDeviceManager_Opened);
                TwainEnvironment.IncreaseTraceIndent();
            }  

        }



        /// <summary>
        /// Close the Device Manager, without closing Devices (Data sources) that 
        /// currently opened by this instance of the Device Manager.
        /// </summary>
        /// <remarks>
        /// After Close method was called, method Open must be called before any other method could be called.
        /// </remarks>
        /// <exception cref="System.ObjectDisposedException">
        /// Device manager is disposed.
        /// </exception>
        public void Close()
        {
            if (_isDisposed)
                throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);

            #region Lock
            lock (_lockDeviceManager)
            {
                bool logError;

                // Lowers the indent raised at the end of Open.
                TwainEnvironment.DecreaseTraceIndent();
                TwainEnvironment.Trace(DebugMessages.TwainDeviceManager_Closing);
                TwainEnvironment.IncreaseTraceIndent();

                // The opened device is closed before the manager, so the manager is not closed
                // while one of its sources is still open.
                if (_openedDevice != null)
                    _openedDevice.Close();

                // Close DSM.
                if (_state == DeviceManagerState.Opened)
                {
                    ReturnCode dsmResultCode = SendSystemCommand(CapabilityOperation.CloseDSM, ref _modalWindowHandle, out logError);
                    // On a failed CloseDSM the state stays Opened, the library stays loaded and
                    // the cached devices are kept, so Close can be tried again.
                    if (dsmResultCode != ReturnCode.Success)
                    {
                        if (logError)
                            TwainEnvironment.TraceMessage(DebugLevel.Fatal, DebugMessages.TwainDeviceManager_CloseFailed, DebugSource.TwainDeviceManager);
                        return;
                    }
                    SetState(DeviceManagerState.Loaded);
                }

                // Reaches Closed only when a library is loaded; Close on a manager that never
                // loaded leaves the state unchanged.
                if (_state == DeviceManagerState.Loaded && _dsmModuleHandler != IntPtr.Zero)
                {
                    // If FreeLibrary fails the handle is kept, but the state still becomes Closed,
                    // and the next Open frees it before loading again.
                    if (NativeMemory.FreeLibrary(_dsmModuleHandler))
                        _dsmModuleHandler = IntPtr.Zero;
                    SetState(DeviceManagerState.Closed);
                }

                // Cached devices belong to this session and are looked up again after the next
                // Open.
                _defaultDevice = null;
                _deviceListTmp.Clear();
                _devices = null;

                TwainEnvironment.DecreaseTraceIndent();
                TwainEnvironment.Trace(DebugMessages.TwainDeviceManager_Closed);
            }
            #endregion
        }


        #endregion

        /// <summary>
        /// Shows the default device selection dialog.
        /// </summary>
        /// <returns>
        /// <b>true</b> - a default device was selected;<br/>
        /// <b>false</b> - a default device was not selected.
        /// </returns>
        public bool ShowDefaultDeviceSelectionDialog()
        {
            if (_isDisposed)
                throw new ObjectDisposedException(DebugMessages.TwainDeviceManager_AlreadyDisposed);

            if (_state != DeviceManagerState.Opened)
                throw new TwainInvalidStateException(DebugMessages.TwainDeviceManager_EX_DMIsNotOpen);

            DeviceIdentity selectedIdentity = new DeviceIdentity();
            bool logError;
            ReturnCode ret = ExecuteIdentityOperation(CapabilityOperation.UserSelect, selectedIdentity, out logError);
            // Cleared whatever the result, so the next DefaultDevice read asks the manager for the
            // current default.
            _defaultDevice = null;

            switch (ret)
            {
                case ReturnCode.Success:
                    // The selected identity is not kept here; DefaultDevice reads it again from
                    // the manager.
                    return true;

                case ReturnCode.Cancel:
                    return false;

                case ReturnCode.Failure:
                    if (logError)
                        TwainEnvironment.TraceMessage(DebugLevel.Error, DebugMessages.TwainDeviceManager_ShowDefaultDeviceSelectionDialogFailed, DebugSource.TwainDeviceManager);
                    return false;
            }

            // Any other return code is traced as unhandled and counts as no selection.
            TwainEnvironment.TraceMessage(DebugLevel.Error, string.Format(DebugMessages.TwainDeviceManager_ShowDefaultDeviceSelectionDialogNotProccessed, ret), DebugSource.TwainDeviceManager);

            return false;

        }


        #endregion
        #endregion

        #region Dispose

        /// <summary>
        /// Releases all resources used by this <see cref="DeviceManager"/> instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Repeated calls do nothing; Dispose(true) and the finalizer both go through this
            // check.
            if (!_isDisposed)
            {
                // if DM is not closed
                if (_state != DeviceManagerState.Closed)
                    Close();

                // Only the hidden window this class created is disposed; a form given by the
                // caller is left to the caller.
                if (_twainForm != null)
                {
                    HiddenParentWindow hiddenWindow;
                    hiddenWindow = _twainForm as HiddenParentWindow;
                    if (hiddenWindow != null)
                    {
                        hiddenWindow.Dispose();
                        hiddenWindow = null;
                    }
                }

                _isDisposed = true;

                // The finalizer calls Dispose(false), so suppressing finalization is needed only
                // on an explicit Dispose.
                if (disposing)
                    GC.SuppressFinalize(this);
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Sets the opened device.
        /// </summary>
        /// <param name="device">Device that is opened.</param>
        internal void SetOpenedDevice(Device device)
        {
            // raise OpenedDeviceChanging event
            if (OpenedDeviceChanging != null)
            {
                // The Changing event gets the device that is being replaced, which may be null.
                OpenedDeviceChanging(this, new OpenedDeviceChangedEventArgs(_openedDevice));
            }

            // change current opened device
            _openedDevice = device;

            // raise OpenedDeviceChanged event
            if (OpenedDeviceChanged != null)
            {
                // The Changed event gets the new device, which may be null when the device is
                // cleared.
                OpenedDeviceChanged(this, new OpenedDeviceChangedEventArgs(_openedDevice));
            }
        }

        /// <summary>
        /// Creates the user interface information for the parent window.
        /// </summary>
        /// <param name="showUI">Determines whether the user interface must be shown.</param>
        /// <param name="modalUI">Determines whether the user interface must be modal.</param>
        /// <returns>User interface information.</returns>
        internal UserInterfaceInfo CreateUserInterface(ushort showUI, ushort modalUI)
        {
            UserInterfaceInfo userInterface = new UserInterfaceInfo();
            // Sources use this handle as the parent of their own UI windows.
            userInterface.ParentHandle = _modalWindowHandle;
            userInterface.ShowUI = showUI;
            userInterface.ModalUI = modalUI;
            return userInterface;
        }

        /// <summary>
        /// Gets the status of the specified driver.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="status">The status information to return the results in.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode GetDeviceStatus(DeviceIdentity dest, DeviceStatusInfo status)
        {
            // Every call below returns Failure after disposal without calling the manager.
            ReturnCode dsmResultCode = ReturnCode.Failure;
            // _twainLocker is always taken before the native lock, so the locks are always taken
            // in the same order.
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(DebugMessages.TwainDeviceManager_SendingStatusCommand);
                // The flag chooses the entry point in the library; the 2.0 and 1.x calls each have
                // their own lock.
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Control, DataArgumentType.Status, CapabilityOperation.Get, status);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Control, DataArgumentType.Status, CapabilityOperation.Get, status);
                    }
                }
                // The result is cast to short before int so the trace shows it as a signed number.
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_StatusCommandSent, (int)(short)dsmResultCode, status.ConditionCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Sends a user interface command to the specified driver.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="action">The operation to be performed.</param>
        /// <param name="userInterface">The user interface information.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode ShowUserInterface(DeviceIdentity dest, CapabilityOperation action, UserInterfaceInfo userInterface)
        {
            // A crash in the driver's UI code or a null structure becomes Failure instead of an
            // exception to the caller.
            try
            {
                ReturnCode dsmResultCode = ReturnCode.Failure;
                lock (_twainLocker)
                {
                    if (_isDisposed)
                        return ReturnCode.Failure;

                    TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_SendingUserInterfaceCommand, action));
                    if (_isTwain2Compatible)
                    {
                        lock (NativeMemory.Dsm2Locker)
                        {
                            dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Control, DataArgumentType.UserInterface, action, userInterface);
                        }
                    }
                    else
                    {
                        lock (NativeMemory.DsmLocker)
                        {
                            dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Control, DataArgumentType.UserInterface, action, userInterface);
                        }
                    }
                    TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
                }
                return dsmResultCode;
            }
            catch (NullReferenceException)
            {
                return ReturnCode.Failure;
            }
            catch (AccessViolationException)
            {
                return ReturnCode.Failure;
            }
        }

        /// <summary>
        /// Sends an event to the specified driver for processing.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="eventInfo">The event information.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode ProcessDeviceEvent(DeviceIdentity dest, ref EventInfo eventInfo)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(DebugMessages.TwainDeviceManager_SendingControlCommand);
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Control, DataArgumentType.Event, CapabilityOperation.ProcessEvent, ref eventInfo);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Control, DataArgumentType.Event, CapabilityOperation.ProcessEvent, ref eventInfo);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Sends a pending transfers command to the specified driver.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="action">The operation to be performed.</param>
        /// <param name="pendingTransfers">The pending transfers information.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode GetPendingTransfers(DeviceIdentity dest, CapabilityOperation action, PendingTransfers pendingTransfers)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_SendingPendingXfersCommand, action));
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Control, DataArgumentType.PendingXfers, action, pendingTransfers);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Control, DataArgumentType.PendingXfers, action, pendingTransfers);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Sends a capability command to the specified driver.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="action">The operation to be performed on the capability.</param>
        /// <param name="capInfo">The capability values and container to be sent to the driver.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode ExecuteCapability(DeviceIdentity dest, CapabilityOperation action, CapabilityInfo capInfo)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_SendingCapabilityCommand, action));
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Control, DataArgumentType.Capability, action, capInfo);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Control, DataArgumentType.Capability, action, capInfo);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Sends custom data source command to the specified driver.
        /// </summary>
        /// <param name="dest">Identity of the driver.</param>
        /// <param name="action">The operation to be performed.</param>
        /// <param name="data">Pointer to the custom data.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode ExecuteCustomDataSource(DeviceIdentity dest, CapabilityOperation action, IntPtr data)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_SendingCustomDataCommand, action));
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Control, DataArgumentType.CustomDSData, action, data);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Control, DataArgumentType.CustomDSData, action, data);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }

            return dsmResultCode;
        }

        /// <summary>
        /// Sends a file system command to the specified driver.
        /// </summary>
        /// <param name="dest">The identity of the driver to send the command to.</param>
        /// <param name="action">The operation to be performed.</param>
        /// <param name="fileSystem">Information for the operation.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode ExecuteFileSystem(DeviceIdentity dest, CapabilityOperation action, ref DsRefRequest fileSystem)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_SendingFileSystemCommand, action));
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Control, DataArgumentType.FileSystem, action, ref fileSystem);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Control, DataArgumentType.FileSystem, action, ref fileSystem);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Gets the buffer configuration for passing data between the application and the driver via a block of memory.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="setupMemXferInfo">The information that describes the memory transfer configuration.</param>
        /// <param name="logError">Determines that self log error in this function or not.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode SetupMemoryTransfer(DeviceIdentity dest, ImageMemoryInfo setupMemXferInfo, out bool logError)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            // logError stays false on the disposed path, so callers do not log a failure the
            // manager never reported.
            logError = false;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                // From here a failure comes from the manager, so the caller should log it.
                logError = true;
                TwainEnvironment.TraceDebug(DebugMessages.TwainDeviceManager_SendingSetupMemoryXferCommand);
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Control, DataArgumentType.SetupMemXfer, CapabilityOperation.Get, setupMemXferInfo);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Control, DataArgumentType.SetupMemXfer, CapabilityOperation.Get, setupMemXferInfo);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Sets up the file transfer between the application and the driver.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="setupFileXferInfo">The information that describes the file transfer configuration.</param>
        /// <param name="logError">Determines that self log error in this function or not.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode SetupFileTransfer(DeviceIdentity dest, FileTransferInfo setupFileXferInfo, out bool logError)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            logError = false;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                logError = true;
                TwainEnvironment.TraceDebug(DebugMessages.TwainDeviceManager_SendingSetupFileXferCommand);
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Control, DataArgumentType.SetupFileXfer, CapabilityOperation.Set, setupFileXferInfo);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Control, DataArgumentType.SetupFileXfer, CapabilityOperation.Set, setupFileXferInfo);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }

            return dsmResultCode;
        }

        /// <summary>
        /// Registers a callback that the source must call to notify the application asynchronously of events.
        /// Registration is possible with TWAIN 2.0 Data Source Manager only.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="twCallback">The callback structure that provides the entry point for the driver.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode RegisterCallback(DeviceIdentity dest, ref CallbackInfo twCallback)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(DebugMessages.TwainDeviceManager_SendingRegisterCallbackCommand);
                // In 1.x mode nothing is sent and Failure is returned, so callbacks cannot be
                // registered with the older manager.
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Control, DataArgumentType.Callback, CapabilityOperation.RegisterCallback, ref twCallback);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Sends an identity command to the Data Source Manager.
        /// </summary>
        /// <param name="action">The identity command to send.</param>
        /// <param name="identity">The identity structure to return results in.</param>
        /// <param name="logError">Determines whether the error message must be logged.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode ExecuteIdentityOperation(CapabilityOperation action, DeviceIdentity identity, out bool logError)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            logError = false;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_SendingIdentityCommand, action));

                logError = true;
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        // Identity requests go to the manager itself, so the destination is null.
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, IntPtr.Zero, DataGroup.Control, DataArgumentType.Identity, action, identity);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, IntPtr.Zero, DataGroup.Control, DataArgumentType.Identity, action, identity);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Sends a parent window command to the Data Source Manager.
        /// </summary>
        /// <param name="action">The operation to be performed.</param>
        /// <param name="modalWindowHandle">A reference to handle of the parent window.</param>
        /// <param name="logError">Determines that self log error in this function or not.</param>
        /// <returns>Operation result.</returns>
        private ReturnCode SendSystemCommand(CapabilityOperation action, ref IntPtr modalWindowHandle, out bool logError)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            logError = false;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                logError = true;
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_SendingParentCommand, action));
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        // Used for OpenDSM and CloseDSM; the parent handle is sent to the manager,
                        // not to a source.
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, IntPtr.Zero, DataGroup.Control, DataArgumentType.Parent, action, ref modalWindowHandle);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, IntPtr.Zero, DataGroup.Control, DataArgumentType.Parent, action, ref modalWindowHandle);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Gets information about a pending image from the specified driver.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="image">The information to be returned from the driver.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode GetImageInfo(DeviceIdentity dest, ImageInfoBuffer image)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(DebugMessages.TwainDeviceManager_SendingImageInfoCommand);
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Image, DataArgumentType.ImageInfo, CapabilityOperation.Get, image);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Image, DataArgumentType.ImageInfo, CapabilityOperation.Get, image);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Gets extended image information from the specified driver.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="extImageInfo">The extended image block to return the results in.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode GetExtendedImageInfo(DeviceIdentity dest, IntPtr extImageInfo)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(DebugMessages.TwainDeviceManager_SendingExtImageInfoCommand);
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Image, DataArgumentType.ExtImageInfo, CapabilityOperation.Get, extImageInfo);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Image, DataArgumentType.ExtImageInfo, CapabilityOperation.Get, extImageInfo);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Sends an image layout command to the specified driver.
        /// </summary>
        /// <param name="dest">identity of the driver</param>
        /// <param name="action">operation to be performed </param>
        /// <param name="imageLayout">arguments from the application to the driver</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode GetImageLayout(DeviceIdentity dest, CapabilityOperation action, DsDataRequest imageLayout)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_SendingImageLayoutCommand, action));
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Image, DataArgumentType.ImageLayout, action, imageLayout);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Image, DataArgumentType.ImageLayout, action, imageLayout);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Gets the palette from the specified driver.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="palette8">The information to return the results in.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode GetPalette(DeviceIdentity dest, PaletteData palette8)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                TwainEnvironment.TraceDebug(DebugMessages.TwainDeviceManager_SendingPalette8Command);
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Image, DataArgumentType.Palette8, CapabilityOperation.Get, palette8);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Image, DataArgumentType.Palette8, CapabilityOperation.Get, palette8);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Sends a native transfer command to the specified driver.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="hBitmap">Handle of the transferred image.</param>
        /// <param name="logError">Determines that self log error in this function or not.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode GetNativeImage(DeviceIdentity dest, ref IntPtr hBitmap, out bool logError)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            logError = false;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                logError = true;
                TwainEnvironment.TraceDebug(DebugMessages.TwainDeviceManager_SendingImageNativeXferCommand);
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        // On success the driver writes the image handle into hBitmap; the caller
                        // owns that handle afterwards.
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Image, DataArgumentType.ImageNativeXfer, CapabilityOperation.Get, ref hBitmap);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Image, DataArgumentType.ImageNativeXfer, CapabilityOperation.Get, ref hBitmap);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        /// <summary>
        /// Sends an image transfer command to the specified driver.
        /// </summary>
        /// <param name="dest">The identity of the driver.</param>
        /// <param name="dataArgumentType">The type of the transfer.</param>
        /// <param name="transferInfo">The transfer information.</param>
        /// <param name="logError">Determines that self log error in this function or not.</param>
        /// <returns>Operation result.</returns>
        internal ReturnCode TransferImage(DeviceIdentity dest, DataArgumentType dataArgumentType, ref ImageNativeTransferInfo transferInfo, out bool logError)
        {
            ReturnCode dsmResultCode = ReturnCode.Failure;
            logError = false;
            lock (_twainLocker)
            {
                if (_isDisposed)
                    return ReturnCode.Failure;

                logError = true;
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_SendingImageTransferCommand, dataArgumentType));
                if (_isTwain2Compatible)
                {
                    lock (NativeMemory.Dsm2Locker)
                    {
                        // The transfer type is chosen by the caller, so one method covers more
                        // than one transfer kind.
                        dsmResultCode = NativeMemory.Dsm2Entry(_identity, dest, DataGroup.Image, dataArgumentType, CapabilityOperation.Get, ref transferInfo);
                    }
                }
                else
                {
                    lock (NativeMemory.DsmLocker)
                    {
                        dsmResultCode = NativeMemory.DsmEntry(_identity, dest, DataGroup.Image, dataArgumentType, CapabilityOperation.Get, ref transferInfo);
                    }
                }
                TwainEnvironment.TraceDebug(string.Format(DebugMessages.TwainDeviceManager_CommandSent, (int)(short)dsmResultCode));
            }
            return dsmResultCode;
        }

        #endregion



        #region Properties
        /// <summary>
        /// Returns the path to the TWAIN library. Example: C:\Windows\Twain_32.dll
        /// </summary>
        private string GetDefaultDllPath()
        {
            // The system folder, for example C:\Windows\System32; "System" marks where the Windows
            // folder ends.
            string dsmPath = Environment.SystemDirectory;
            int sysPos = dsmPath.LastIndexOf("System", StringComparison.OrdinalIgnoreCase);
            // If "System" is not found or starts the path, no default path exists and an empty
            // string is returned.
            if (sysPos > 0)
            {
                string dsmFullPath;
                if (_isTwain2Compatible)
                {
                    // A 32-bit process on 64-bit Windows looks first in SysWOW64, where the 32-bit
                    // copy of the 2.0 manager sits.
                    if (IntPtr.Size == 4)
                    {
                        // Upper-cased so the SYSTEM32 replace works whatever the path's casing.
                        string systemWow64Path = dsmPath.ToUpper();
                        systemWow64Path = systemWow64Path.Replace(@"SYSTEM32", @"SYSWOW64");
                        if (Directory.Exists(systemWow64Path))
                        {
                            string dsmFullPathWow64 = Path.Combine(systemWow64Path, _twain2_64Name);
                            if (File.Exists(dsmFullPathWow64))
                            {
                                return dsmFullPathWow64;
                            }
                        } 
                    }
                    dsmFullPath = Path.Combine(dsmPath, _twain2_64Name);
                }
                else
                {
                    // The 1.x manager sits in the Windows folder itself; for example,
                    // C:\Windows\System32 cut at "System" gives C:\Windows\.
                    dsmFullPath = Path.Combine(dsmPath.Substring(0, sysPos), _twain19Name);
                }
                // Returns an empty string when the file is missing, and IsTwainAvailable then
                // reports false.
                if (File.Exists(dsmFullPath))
                {
                    return dsmFullPath;
                }
            }
            return string.Empty;
        }

        private void SetupModalWindow()
        {
            // The hidden window is created only if neither a form nor a handle was given; Dispose
            // disposes it later.
            if (_twainForm == null && _modalWindowHandle == IntPtr.Zero)
                _twainForm = new HiddenParentWindow(this);

            // A handle given by the caller is kept even when a form also exists.
            if (_modalWindowHandle == IntPtr.Zero)
                _modalWindowHandle = _twainForm.Handle;
        }

        void SetState(DeviceManagerState newState)
        {
            TwainEnvironment.Trace(
                string.Format(DebugMessages.TwainDeviceManager_SettingState, _state, newState));
            // StateChanged is raised only on a real change; setting the same state only writes the
            // trace.
            if (_state != newState)
            {
                DeviceManagerState currentState = _state;
                _state = newState;

                OnStateChanged(
                    new DeviceManagerStateChangedEventArgs(newState, currentState));
            }
        }

        void OnStateChanged(DeviceManagerStateChangedEventArgs e)
        {
            // Handlers run on the calling thread while Open or Close hold the static lock.
            if (StateChanged != null)
                StateChanged(this, e);
        }

        void IntiIdentity()
        {
            _identity = new DeviceIdentity();
            _identity.Id = 0;
            _identity.Version.MajorNum = 9;
            _identity.Version.MinorNum = 0;
            _identity.Version.Language = 13;
            _identity.Version.Country = 1;
            _identity.Version.Info = TwainConstants.AppProductName;
            if (_isTwain2Compatible)
            {
                _identity.ProtocolMajor = 2;
                _identity.ProtocolMinor = 0;
                // The TWAIN 2.0 identity declares extra support bits beyond the 1.x value 3; the
                // manager may set further bits, which Open checks.
                _identity.SupportedGroups = 0x20000003;
            }
            else
            {
                _identity.ProtocolMajor = 1;
                _identity.ProtocolMinor = 6;
                _identity.SupportedGroups = 3;
            }
            _identity.Manufacturer = "IxbevelSoft";
            _identity.ProductFamily = _appProductName;
            _identity.ProductName = _appProductName;
        }



        Device FindDevice(DeviceIdentity dmResult)
        {
            // Matches by the Id the manager gave; only devices created before the list existed are
            // searched.
            for (int i = 0; i < _deviceListTmp.Count; i++)
            {
                if (dmResult.Id == _deviceListTmp[i].Identity.Id)
                {
                    return _deviceListTmp[i];
                }
            }
            return null;
        }

        #endregion

        #region Fields and properties for state change events

        /// <summary>
        /// Occurs when the State is changed.
        /// </summary>
        public event EventHandler<DeviceManagerStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Occurs before the OpenedDevice is changed.
        /// </summary>
        public event EventHandler<OpenedDeviceChangedEventArgs> OpenedDeviceChanging;

        /// <summary>
        /// Occurs after the OpenedDevice is changed.
        /// </summary>
        public event EventHandler<OpenedDeviceChangedEventArgs> OpenedDeviceChanged;

        #endregion
    }
}
