using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using EncodedStrings;
using Licensing;

namespace Vintasoft.Twain
{
	/// <summary>
	/// Represents a data source (scanning device, acquisition device or digital camera) that can be
	/// controlled by TWAIN interface.
	/// </summary>
	[LicenseProvider(typeof(VintasoftLicenseProvider))]
	public sealed class Device : IMessageFilter, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Device"/> class with specific equipment manager.
		/// </summary>
		/// <param name="equipmentManager">The equipment manager.</param>
		/// <param name="deviceIdentity">The device identity structure.</param>
		internal Device(DeviceManager equipmentManager, DeviceIdentity deviceIdentity)
		{
			this.equipmentManager = equipmentManager;
			this.Identity = deviceIdentity;

			this.deviceInfo = new DeviceInfo();
			this.deviceInfo.SetManufacturer(deviceIdentity.Manufacturer);
			this.deviceInfo.SetProductFamily(deviceIdentity.ProductFamily);
			this.deviceInfo.SetProductName(deviceIdentity.ProductName);

			ProductVersion vr = deviceIdentity.Version;
			this.deviceInfo.SetDataSourceVersion(
				String.Format(EncodedStringTable.LoadText382(), vr.MajorNum, vr.MinorNum));
			this.deviceInfo.SetTwainVersion(
				String.Format(EncodedStringTable.LoadText382(), deviceIdentity.ProtocolMajor, deviceIdentity.ProtocolMinor));

			this.deviceInfo.IsTwain2Compatible = deviceIdentity.ProtocolMajor >= 2;

			// memory command structures
			this.eventWindowsMessage = default(TwainEventMessage);
			this.eventMessage = default(EventInfo);
			// The block is sized to the managed event-message struct because ProcessDsEvent
			// marshals that struct into it for every message.
			this.eventMessage.EventPointer =
				NativeMemory.Alloc(Marshal.SizeOf(this.eventWindowsMessage));

			// TWAIN2 stuff
			if ((this.equipmentManager.IsTwain2Compatible) && (this.Identity.ProtocolMajor >= 2))
			{
				this.callbackMessages = new Queue<ushort>();
				this.callbackTimer = new System.Windows.Forms.Timer();
				// The timer polls the callback queue every 5 ms on the UI thread.
				this.callbackTimer.Interval = 5;

				this.entryPoint = default(CallbackInfo);
				this.entryPoint.CallbackProc = new TwainCallbackDelegate(EventProcessingCallback);
				this.entryPoint.RefCon = 0u;
			}
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before
		/// the <see cref="Device"/> is reclaimed by garbage collection.
		/// </summary>
		~Device()
		{
			// Exceptions are swallowed because closing the source from the finalizer thread may
			// fail.
			try
			{
				this.Dispose(false);
			}
			catch
			{
			}
		}


		#region Fields

		private const ushort MsgXferReady = 257;
		private const ushort MsgCloseDsReq = 258;
		private const ushort MsgCloseDsOk = 259;
		private const ushort MsgDeviceEvent = 260;

		private DeviceManager equipmentManager;
		/// <summary>
		/// The identity of current TWAIN data source.
		/// </summary>
		internal DeviceIdentity Identity;

		private bool enabled;
		private bool parentFormDisabled;
		private PendingTransfers pendingTransfers = new PendingTransfers();
		private bool areMoreImages;
		private bool cancelTransfer;
		private bool disableTransfer;
		private bool disabledAfterAcquire;
		private bool closeRequested;
		private bool inAcquireModalMode;

		private AcquireModalState eAcquireState;
		private int iAcquireModalImageCount;

		private UnitOfMeasure unitOfMeasure;
		private int bitDepth;

		private bool greyWasProcessed;
		private bool greyChecked;
		private bool bMonitoringMessages;

		private TwainEventMessage eventWindowsMessage;
		private EventInfo eventMessage;
		private Queue<ushort> callbackMessages;
		private CallbackInfo entryPoint;
		private System.Windows.Forms.Timer callbackTimer;
		private bool pendingUserInterfaceClosed;

		private int connectionId;

		private DeviceInfo deviceInfo;
		private DeviceState deviceState;
		private LanguageType language = LanguageType.EnglishUsa;
		private TransferMode transferMode = TransferMode.Memory;

		private bool disableAfterAcquire;
		private AcquiredImage acquiredImage;
		private string errorString;

		private bool bShowUI = true;
		private bool bModalUI;
		private bool bShowIndicators = true;

		private bool bHasChecked;
		private bool bHasFlatbed;
		private bool bHasFeederChecked;
		private bool bHasFeeder;

		private bool demandClosingAfterTransfer;

		private DocumentFeeder documentFeeder;
		private DeviceImageLayout imageLayout;
		private DeviceCameraCollection deviceCameras;
		private CapabilityReader capabilityReader;
		private ExtendedImageInfoCollection extendedImageInfo = new ExtendedImageInfoCollection();

		private string fileName = Path.Combine(Environment.CurrentDirectory, EncodedStringTable.LoadText381());
		private TwainImageFileFormat fileFormat = TwainImageFileFormat.Bmp;

		private bool isEndOfJob;

		private DeviceCapabilityCollection deviceCapabilities;
		private bool isDisposed;

		private TransferMode[] supportedTransferModes;
		private UnitOfMeasure[] supportedUnitsOfMeasure;
		private PageSize[] supportedPageSizes;
		private PageOrientation[] supportedPageOrientations;
		private PixelType[] supportedPixelTypes;
		private PixelFlavor[] supportedPixelFlavors;

		#endregion



		#region Events

		/// <summary>
		/// Occurs when device state is changed.
		/// </summary>
		public event EventHandler<DeviceStateChangedEventArgs> StateChanged;

		/// <summary>
		/// Occurs when device starts acquiring the image.
		/// </summary>
		public event EventHandler<ImageAcquiringEventArgs> ImageAcquiring;

		/// <summary>
		/// Occurs when image is acquiring from TWAIN device.
		/// </summary>
		public event EventHandler<ImageAcquiringProgressEventArgs> ImageAcquiringProgress;

		/// <summary>
		/// Occurs when device acquired an image.
		/// </summary>
		public event EventHandler<ImageAcquiredEventArgs> ImageAcquired;

		/// <summary>
		/// Occurs when acquisition is canceled.
		/// </summary>
		public event EventHandler ScanCanceled;

		/// <summary>
		/// Occurs when acquisition failed.
		/// </summary>
		public event EventHandler<ScanFailedEventArgs> ScanFailed;

		/// <summary>
		/// Occurs when acquisition is completed.
		/// </summary>
		public event EventHandler ScanCompleted;

		/// <summary>
		/// Occurs when device user interface is closed.
		/// </summary>
		public event EventHandler UserInterfaceClosed;
		#endregion



		#region Properties

		/// <summary>
		/// Gets the connection identifier.
		/// </summary>
		internal int GetConnectionId()
		{
			return this.connectionId;
		}

		/// <summary>
		/// Sets the connection identifier.
		/// </summary>
		internal void SetConnectionId(int value)
		{
			this.connectionId = value;
		}

		/// <summary>
		/// Gets information about device.
		/// </summary>
		/// <value>The device information structure.</value>
		public DeviceInfo Info
		{
			get
			{
				return this.deviceInfo;
			}
		}

		/// <summary>
		/// Gets the state of the device.
		/// </summary>
		/// <value>The device state.</value>
		public DeviceState State
		{
			get
			{
				return this.deviceState;
			}
		}

		/// <summary>
		/// Gets or sets the strings language.
		/// </summary>
		/// <value>The language type.</value>
		public LanguageType Language
		{
			get
			{
				return this.language;
			}
			set
			{
				if (this.language == value)
					return;
				else
					this.language = value;

				// The language is written into the identity sent to the source, so it applies to
				// later requests.
				this.Identity.Version.Language = (ushort)this.language;
			}
		}

		/// <summary>
		/// Gets or sets the type of the image transfer.
		/// </summary>
		/// <value>The transfer type.</value>
		public TransferMode TransferMode
		{
			get
			{
				return this.transferMode;
			}
			set
			{
				this.transferMode = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the device is disabled after the last image of an acquisition is transferred.
		/// </summary>
		/// <value><c>true</c> if the device is disabled after acquisition; otherwise, <c>false</c>.</value>
		public bool DisableAfterAcquire
		{
			get
			{
				return this.disableAfterAcquire;
			}
			set
			{
				this.disableAfterAcquire = value;
			}
		}

		/// <summary>
		/// Gets last acquired image.
		/// </summary>
		/// <value>An image structure with displayable data.</value>
		public AcquiredImage AcquiredImage
		{
			get
			{
				return this.acquiredImage;
			}
		}

		/// <summary>
		/// Gets acquired images.
		/// </summary>
		[Obsolete("This property is obsolete. From version 9.0 device does not have associated image collection. Instance of AcquiredImageCollection class must be created separately if acquired images must be stored as collection. More info can be found here: http://www.docs.example/twain-dotnet/Programming_Twain_ChangesHistory_v9_0.html", true)]
		public AcquiredImageCollection AcquiredImages
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the description of the last error.
		/// </summary>
		/// <value>The error string.</value>
		[Browsable(false)]
		[ReadOnly(true)]
		public string ErrorString
		{
			get
			{
				return this.errorString;
			}
		}


		/// <summary>
		/// Gets or sets a value that indicates whether device user interface is enabled.
		/// </summary>
		/// <value><c>true</c> if device user interface is shown; otherwise, <c>false</c>.</value>
		public bool ShowUI
		{
			get { return this.bShowUI; }
			set { this.bShowUI = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether device user interface is modal.
		/// </summary>
		/// <value><c>true</c> if device user interface is modal; <c>false</c> if device user interface is modeless.</value>
		public bool ModalUI
		{
			get { return this.bModalUI; }
			set { this.bModalUI = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the TWAIN device should show UI indicators.
		/// </summary>
		/// <value><c>true</c> if TWAIN device should show UI indicators; otherwise, <c>false</c>.</value>
		public bool ShowIndicators
		{
			get { return this.bShowIndicators; }
			set { this.bShowIndicators = value; }
		}


		/// <summary>
		/// Gets a value indicating whether data source has a flatbed.
		/// </summary>
		/// <value><c>true</c> if data source has a flatbed; otherwise, <c>false</c>.</value>
		public bool HasFlatbed
		{
			get
			{
				// The result is probed once and cached. A probe toggles the feeder capability, so
				// it needs an open device.
				if (this.bHasChecked == false)
				{
					this.bHasFlatbed = QueryFlatbed();
					this.bHasChecked = true;
				}

				return this.bHasFlatbed;
			}
		}

		/// <summary>
		/// Gets a value indicating whether data source has a flatbed.
		/// </summary>
		[Obsolete("This property is obsolete, use the HasFlatbed property instead.", true)]
		public bool FlatbedPresent
		{
			get
			{
				return this.HasFlatbed;
			}
		}


		/// <summary>
		/// Gets a value indicating whether data source has a feeder.
		/// </summary>
		/// <value><c>true</c> if data source has a feeder; otherwise, <c>false</c>.</value>
		public bool HasFeeder
		{
			get
			{
				if (this.bHasFeederChecked == false)
				{
					this.bHasFeeder = QueryDataSourceFeeder();
					this.bHasFeederChecked = true;
				}

				return this.bHasFeeder;
			}
		}

		/// <summary>
		/// Gets a value indicating whether data source has a feeder.
		/// </summary>
		[Obsolete("This property is obsolete, use the HasFeeder property instead.", true)]
		public bool FeederPresent
		{
			get
			{
				return this.HasFeeder;
			}
		}

		/// <summary>
		/// Gets a dedicated object handling the properties of the document feeder.
		/// </summary>
		/// <value>A document feeder specific instance of the <see cref="DocumentFeeder"/> class.</value>
		public DocumentFeeder DocumentFeeder
		{
			get
			{
				// DocumentFeeder throws when no feeder was detected.
				if (this.HasFeeder == false)
				{
					TwainEnvironment.ThrowException(EncodedStringTable.LoadText380(), DebugSource.TwainDeviceCapability);
					return null;
				}

				if (this.documentFeeder == null)
					this.documentFeeder = new DocumentFeeder(this);

				return this.documentFeeder;
			}
		}

		/// <summary>
		/// Gets a dedicated object handling the properties of the device image layout.
		/// </summary>
		/// <value>An instance of the <see cref="DeviceImageLayout"/> class.</value>
		public DeviceImageLayout ImageLayout
		{
			get
			{
				if (this.imageLayout == null)
					this.imageLayout = new DeviceImageLayout(this);

				return this.imageLayout;
			}
		}

		/// <summary>
		/// Gets the device cameras.
		/// </summary>
		/// <value>The device cameras.</value>
		public DeviceCameraCollection Cameras
		{
			get
			{
				if (this.deviceCameras == null)
					this.deviceCameras = new DeviceCameraCollection(this);

				return this.deviceCameras;
			}
		}

		/// <summary>
		/// Gets the capability reader of this device.
		/// </summary>
		internal CapabilityReader GetCapabilityReader()
		{
			if (this.capabilityReader == null)
				this.capabilityReader = new CapabilityReader(this);

			return this.capabilityReader;
		}

		/// <summary>
		/// Gets the collection of objects specifying extended image information
		/// to obtain in image transfer.
		/// </summary>
		public ExtendedImageInfoCollection ExtendedImageInfo
		{
			get
			{
				return this.extendedImageInfo;
			}
		}

		#region Capabilities

		/// <summary>
		/// Gets a value indicating whether data source is online and can be controlled.
		/// </summary>
		/// <value><c>true</c> if data source is online; otherwise, <c>false</c>.</value>
		public bool Online
		{
			get
			{
				return CapabilityHelper.GetCapabilityAsBool(this, DeviceCapabilityId.DeviceOnline);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating number of images to acquire.
		/// </summary>
		/// <value>The transfer count of images.</value>
		public short XferCount
		{
			get
			{
				return CapabilityHelper.GetCapabilityAsInt16(this, DeviceCapabilityId.XferCount);
			}
			set
			{
				CapabilityHelper.SetCapabilityInt16(this, DeviceCapabilityId.XferCount, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating unit of measure.
		/// </summary>
		/// <value>The current unit of measure.</value>
		public UnitOfMeasure UnitOfMeasure
		{
			get
			{
				return (UnitOfMeasure)CapabilityHelper.GetCapabilityAsInt16(this, DeviceCapabilityId.IUnits);
			}
			set
			{
				CapabilityHelper.SetCapabilityInt16(this, DeviceCapabilityId.IUnits, (short)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating resolution.
		/// </summary>
		/// <value>The resolution.</value>
		public Resolution Resolution
		{
			get
			{
				float horizontal = CapabilityHelper.GetCapabilityAsFloat(this, DeviceCapabilityId.IXResolution);
				float vertical = CapabilityHelper.GetCapabilityAsFloat(this, DeviceCapabilityId.IYResolution);
				return new Resolution(horizontal, vertical, this.UnitOfMeasure);
			}
			set
			{
				CapabilityHelper.SetCapabilityFloat(this, DeviceCapabilityId.IXResolution, value.Horizontal);
				CapabilityHelper.SetCapabilityFloat(this, DeviceCapabilityId.IYResolution, value.Vertical);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating size of the page.
		/// </summary>
		/// <value>The size of the page.</value>
		public PageSize PageSize
		{
			get
			{
				return (PageSize)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.ISupportedSizes);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.ISupportedSizes, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating orientation of the page.
		/// </summary>
		/// <value>The orientation of the page.</value>
		public PageOrientation PageOrientation
		{
			get
			{
				return (PageOrientation)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.IOrientation);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.IOrientation, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets size of the page and the relationship of the cropping window to the image.
		/// </summary>
		/// <value>The page auto size.</value>
		public PageAutoSize PageAutoSize
		{
			get
			{
				return (PageAutoSize)CapabilityHelper.GetCapabilityAsInt16(this, DeviceCapabilityId.IAutoSize);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.IAutoSize, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating pixel type.
		/// </summary>
		/// <value>The type of the pixel.</value>
		public PixelType PixelType
		{
			get
			{
				return (PixelType)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.IPixelType);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.IPixelType, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating pixel value interpretation.
		/// </summary>
		/// <value>The pixel flavor.</value>
		public PixelFlavor PixelFlavor
		{
			get
			{
				return (PixelFlavor)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.IPixelFlavor);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.IPixelFlavor, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating number of bits per pixel.
		/// </summary>
		/// <value>The bit depth.</value>
		public int BitDepth
		{
			get
			{
				return CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.IBitDepth);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.IBitDepth, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating automatic or manual reduction of bit depth.
		/// </summary>
		/// <value>The mode of bit depth reduction; see <see cref="BitDepthReductionMode"/>.</value>
		public BitDepthReductionMode BitDepthReductionMode
		{
			get
			{
				return (BitDepthReductionMode)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.IBitDepthReduction);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.IBitDepthReduction, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the reduction threshold value.
		/// </summary>
		/// <value>The threshold value.</value>
		public float Threshold
		{
			get
			{
				return CapabilityHelper.GetCapabilityAsFloat(this, DeviceCapabilityId.IThreshold);
			}
			set
			{
				CapabilityHelper.SetCapabilityFloat(this, DeviceCapabilityId.IThreshold, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the method for generating continuous tone images.
		/// </summary>
		/// <value>A name of halftone method. See <see cref="GetSupportedHalftones"/>.</value>
		public string Halftones
		{
			get
			{
				return CapabilityHelper.GetCapabilityAsString(this, DeviceCapabilityId.IHalftones);
			}
			set
			{
				CapabilityHelper.SetCapabilityString(this, DeviceCapabilityId.IHalftones, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating brightness.
		/// </summary>
		/// <value>A value that data source uses to shift all color components up or down the color intensity scale.</value>
		public float Brightness
		{
			get
			{
				return CapabilityHelper.GetCapabilityAsFloat(this, DeviceCapabilityId.IBrightness);
			}
			set
			{
				CapabilityHelper.SetCapabilityFloat(this, DeviceCapabilityId.IBrightness, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether data source should optimize its brightness setting.
		/// </summary>
		/// <value><c>True</c> if enabled; otherwise <c>false</c>.</value>
		public bool AutoBright
		{
			get
			{
				return CapabilityHelper.GetCapabilityAsBool(this, DeviceCapabilityId.IAutoBright);
			}
			set
			{
				CapabilityHelper.SetCapabilityInt32(this, DeviceCapabilityId.IAutoBright, value ? 1 : 0);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating contrast.
		/// </summary>
		/// <value>The contrast value.</value>
		public float Contrast
		{
			get
			{
				return CapabilityHelper.GetCapabilityAsFloat(this, DeviceCapabilityId.IContrast);
			}
			set
			{
				CapabilityHelper.SetCapabilityFloat(this, DeviceCapabilityId.IContrast, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the style for an image filter.
		/// </summary>
		/// <value>The image filter.</value>
		public ImageFilter ImageFilter
		{
			get
			{
				return (ImageFilter)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.IFilter);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.IFilter, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the noise filter applied to the resulting image.
		/// </summary>
		/// <value>The noise filter.</value>
		public NoiseFilter NoiseFilter
		{
			get
			{
				return (NoiseFilter)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.INoiseFilter);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.INoiseFilter, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating lamp state.
		/// </summary>
		/// <value><c>True</c> if lamp is on; otherwise <c>false</c>.</value>
		public bool LampState
		{
			get
			{
				return CapabilityHelper.GetCapabilityAsBool(this, DeviceCapabilityId.ILampState);
			}
			set
			{
				CapabilityHelper.SetCapabilityBool(this, DeviceCapabilityId.ILampState, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the optical path currently active in a data source.
		/// </summary>
		/// <value>The path by which images enter the data source.</value>
		public LightPath LightPath
		{
			get
			{
				return (LightPath)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.ILightPath);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.ILightPath, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the primary light source of a data source.
		/// </summary>
		/// <value>A light source type.</value>
		public LightSource LightSource
		{
			get
			{
				return (LightSource)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.ILightSource);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.ILightSource, (ushort)value);
			}
		}


		/// <summary>
		/// Gets or sets a value indicating the name of the file containing the image.
		/// </summary>
		/// <value>The name of the saved file.</value>
		/// <exception cref="ArgumentNullException">File name is null.</exception>
		/// <exception cref="ArgumentException">File name is empty or longer than 255 characters.</exception>
		public string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException(EncodedStringTable.LoadText216());

				// Names must be 1 to 255 characters long. The same limit is checked again when a
				// handler supplies the name.
				if (value.Length <= 0)
					throw new ArgumentException(EncodedStringTable.LoadText378());
				if (value.Length > 255)
					throw new ArgumentException(EncodedStringTable.LoadText379());

				this.fileName = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the file format of the image.
		/// </summary>
		/// <value>The file format.</value>
		public TwainImageFileFormat FileFormat
		{
			get
			{
				// The getter always reads the format from the source and overwrites the cached
				// value.
				this.fileFormat = (TwainImageFileFormat)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.IImageFileFormat);
				return this.fileFormat;
			}
			set
			{
				// The format is pushed to the source only while the device is Opened. Otherwise
				// only the cached value changes, and modal file transfers use it.
				if (this.deviceState == DeviceState.Opened)
					CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.IImageFileFormat, (ushort)value);

				this.fileFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating image JPEG quality.
		/// </summary>
		/// <value>The JPEG quality.</value>
		public int FileJpegQuality
		{
			get
			{
				return CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.IJpegQuality);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.IJpegQuality, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the algorithm used to compress images.
		/// </summary>
		/// <value>The image compression.</value>
		public TwainImageCompression ImageCompression
		{
			get
			{
				return (TwainImageCompression)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.ICompression);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.ICompression, (ushort)value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the job control mode.
		/// </summary>
		/// <value>The job control mode.</value>
		public JobControl JobControl
		{
			get
			{
				return (JobControl)CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.JobControl);
			}
			set
			{
				CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.JobControl, (ushort)value);
			}
		}


		/// <summary>
		/// Gets the indication of end of job.
		/// </summary>
		/// <value><c>true</c> if the last image of a job has been transferred; otherwise, <c>false</c>.</value>
		[ReadOnly(true)]
		[Browsable(false)]
		public bool EndOfJob
		{
			get
			{
				return this.isEndOfJob;
			}
		}

		/// <summary>
		/// Gets collection of device capabilities.
		/// </summary>
		/// <value>The device capabilities collection.</value>
		public DeviceCapabilityCollection Capabilities
		{
			get
			{
				// Capabilities can be queried only on an opened device.
				if (this.deviceState == DeviceState.Closed)
				{
					TwainEnvironment.ThrowException(EncodedStringTable.LoadText332(), DebugSource.TwainInvalidState);
					return null;
				}

				if (this.deviceCapabilities == null)
					this.deviceCapabilities = new DeviceCapabilityCollection(this);

				return this.deviceCapabilities;
			}
		}

		/// <summary>
		/// [TWAIN2] Gets or sets a value indicating whether automatic acquisition is possible without action by the user.
		/// </summary>
		public bool AutoScan
		{
			get
			{
				try
				{
					return CapabilityHelper.GetCapabilityAsBool(this, DeviceCapabilityId.AutoScan);
				}
				catch (TwainDeviceCapabilityException)
				{
					// A source without this capability reports false instead of throwing.
					return false;
				}
			}
			set
			{
				CapabilityHelper.SetCapabilityBool(this, DeviceCapabilityId.AutoScan, value);
			}
		}

		/// <summary>
		/// [TWAIN2] Gets or sets the maximal batch buffers count.
		/// </summary>
		public int MaxBatchBuffers
		{
			get
			{
				return CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.MaxBatchBuffers);
			}
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException();
				CapabilityHelper.SetCapabilityInt32(this, DeviceCapabilityId.MaxBatchBuffers, value);
			}
		}

		/// <summary>
		/// [TWAIN2] Gets the count of buffered images.
		/// </summary>
		public int BufferedImageCount
		{
			get
			{
				return CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.ClearBuffers);
			}
		}

		#endregion

		/// <summary>
		/// Gets a value indicating whether this instance is disposed.
		/// </summary>
		/// <value>
		/// If this instance is disposed then <c>true</c>; otherwise, <c>false</c>.
		/// </value>
		public bool IsDisposed
		{
			get
			{
				return this.isDisposed;
			}
		}

		#endregion



		#region Methods

		#region Open

		/// <summary>
		/// Opens a TWAIN source/device.
		/// </summary>
		/// <exception cref="ObjectDisposedException">Device was disposed.</exception>
		/// <exception cref="TwainInvalidStateException">Device is already opened or another device is already opened.</exception>
		public void Open()
		{
			if (this.IsDisposed)
				throw new ObjectDisposedException(EncodedStringTable.LoadText330());
			if (this.deviceState != DeviceState.Closed)
				throw new TwainInvalidStateException(EncodedStringTable.LoadText369());
			// Only one device per manager may be open at a time.
			if (this.equipmentManager.OpenedDevice != null)
				throw new TwainInvalidStateException(EncodedStringTable.LoadText370());

			TwainEnvironment.AddMessage(EncodedStringTable.LoadText371());
			TwainEnvironment.Indent();

			bool resultSuccess;
			ReturnCode result = this.equipmentManager.ExecuteIdentityOperation(
				CapabilityOperation.OpenDS, this.Identity, out resultSuccess);

			switch (result)
			{
				case ReturnCode.Success:
				// CheckStatus counts as a successful open, which is needed because a source may
				// adjust the request and still open.
				case ReturnCode.CheckStatus:
					//----- Update the state register information -----
					this.equipmentManager.SetOpenedDevice(this);
					this.SetDeviceState(DeviceState.Opened);

					// The callback is registered only after the source is open and recorded as the
					// opened device.
					if (this.entryPoint.CallbackProc != null)
						this.equipmentManager.RegisterCallback(this.Identity, ref this.entryPoint);

					TwainEnvironment.Unindent();
					TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText372(), this.Identity));
					TwainEnvironment.Indent();
					break;
				default:
					DeviceStatusInfo status = new DeviceStatusInfo();
					this.equipmentManager.GetDeviceStatus(this.Identity, status);

					switch ((ConditionCode)(short)status.Condition)
					{
						case ConditionCode.LowMemory:
							this.errorString = EncodedStringTable.LoadText338();
							break;
						case ConditionCode.MaxConnections:
							this.errorString = EncodedStringTable.LoadText373();
							break;
						case ConditionCode.NoDS:
							this.errorString = EncodedStringTable.LoadText374();
							break;
						case ConditionCode.OperationError:
							this.errorString = EncodedStringTable.LoadText375();
							break;
						default:
							this.errorString = String.Format(EncodedStringTable.LoadText376(), status.Condition);
							break;
					}

					TwainEnvironment.Unindent();
					TwainEnvironment.ThrowException(String.Format(EncodedStringTable.LoadText377(), this.errorString),
						DebugSource.TwainDevice);
					break;
			}
		}

		#endregion

		#region Close

		/// <summary>
		/// Closes a TWAIN source/device.
		/// </summary>
		/// <exception cref="ObjectDisposedException">Device was disposed.</exception>
		/// <seealso cref="Open()"/>
		public void Close()
		{
			if (this.IsDisposed)
				throw new ObjectDisposedException(EncodedStringTable.LoadText330());

			if (this.deviceState == DeviceState.Closed)
				return;

			TwainEnvironment.AddMessage(EncodedStringTable.LoadText367());

			// The source must be disabled before it can be closed.
			if (this.deviceState >= DeviceState.Enabled)
			{
				Disable();
			}

			bool resultSuccess;
			ReturnCode result = this.equipmentManager.ExecuteIdentityOperation(
				CapabilityOperation.CloseDS, this.Identity, out resultSuccess);

			if (result == ReturnCode.Success)
			{
				this.SetDeviceState(DeviceState.Closed);
				// The identity Id is cleared only after a successful close.
				this.Identity.Id = 0u;
				this.equipmentManager.SetOpenedDevice(null);
				return;
			}

			// A failed close throws only when the manager call itself reported success. Otherwise
			// it fails silently and the state stays unchanged.
			if (resultSuccess)
				throw new TwainException(EncodedStringTable.LoadText368());
		}

		#endregion

		#region ShowSetupDialog

		/// <summary>
		/// Shows the configuration dialog of the device.
		/// </summary>
		/// <exception cref="ObjectDisposedException">Device was disposed.</exception>
		public void ShowSetupDialog()
		{
			if (this.IsDisposed)
				throw new ObjectDisposedException(EncodedStringTable.LoadText330());
			TwainEnvironment.AddMessage(EncodedStringTable.LoadText362());

			if (this.equipmentManager.State != DeviceManagerState.Opened)
			{
				TwainEnvironment.ThrowException(
					EncodedStringTable.LoadText332(),
					DebugSource.TwainInvalidState);

				return;
			}

			//---- Correct the state if possible

			bool opened_here = false;

			// A device opened here is closed again on every failure path below, so the call leaves
			// the state as it found it.
			switch (this.deviceState)
			{
				case DeviceState.Closed:
					this.Open();
					opened_here = true;
					break;
				case DeviceState.Enabled:
				case DeviceState.TransferReady:
				case DeviceState.Transferring:
					TwainEnvironment.ThrowException(EncodedStringTable.LoadText363(),
						DebugSource.TwainInvalidState);
					return;
			}

			DeviceCapability deviceCapability = this.Capabilities.Find(DeviceCapabilityId.EnableDsUiOnly);
			if (deviceCapability == null)
			{
				if (opened_here)
					this.Close();

				TwainEnvironment.ThrowException(
					EncodedStringTable.LoadText364(),
					DebugSource.TwainDevice);
				return;
			}
			int result = CapabilityHelper.GetCurrentCapabilityAsInt32(this, DeviceCapabilityId.EnableDsUiOnly);
			if (result == 0)
			{
				if (opened_here)
					this.Close();

				TwainEnvironment.ThrowException(
					EncodedStringTable.LoadText364(),
					DebugSource.TwainDevice);
				return;
			}

			UserInterfaceInfo userInterface = this.equipmentManager.CreateUserInterface(1, 0);

			if (this.equipmentManager.ShowUserInterface(this.Identity, CapabilityOperation.EnableDSUIOnly, userInterface) == ReturnCode.Success)
			{
				// The setup dialog leaves the device Enabled, and `enabled` is set so a later
				// close request from the source disables it.
				this.SetDeviceState(DeviceState.Enabled);
				this.enabled = true;
			}
			else
			{
				if (opened_here)
					this.Close();

				TwainEnvironment.ThrowException(
					EncodedStringTable.LoadText365(),
					DebugSource.TwainDevice);

				return;
			}

			TwainEnvironment.AddMessage(EncodedStringTable.LoadText366());
		}
		#endregion

		#region Monitoring

		/// <summary>
		/// Starts monitoring TWAIN messages.
		/// </summary>
		internal void StartMessagePump()
		{
			// With a TWAIN 2 callback the timer polls the queue instead of a message filter. Each
			// Start subscribes Tick once more and each Stop removes one subscription, so calls
			// must be paired.
			if (this.callbackTimer != null)
			{
				this.callbackTimer.Tick += new EventHandler(callbackTimer_Tick);
				this.callbackTimer.Start();
				return;
			}

			// The flag keeps the filter from being added twice when Enable is called again after a
			// Disable.
			if (this.bMonitoringMessages == false)
			{
				Application.AddMessageFilter(this);
				this.bMonitoringMessages = true;
			}
		}

		/// <summary>
		/// Stops monitoring TWAIN messages.
		/// </summary>
		internal void StopMessagePump()
		{
			if (this.callbackTimer != null)
			{
				this.callbackTimer.Stop();
				this.callbackTimer.Tick -= new EventHandler(callbackTimer_Tick);
				return;
			}

			if (this.bMonitoringMessages)
			{
				Application.RemoveMessageFilter(this);
				this.bMonitoringMessages = false;
			}
		}

		#region IMessageFilter Members

		/// <summary>
		/// Processes all DAT_EVENT notifications for the data source.
		/// </summary>
		/// <param name="m">The message to process.</param>
		/// <returns>Returns true if the message is processed; false otherwise.</returns>
		bool IMessageFilter.PreFilterMessage(ref Message m)
		{
			TwainEnvironment.AddDebugMessage(String.Format(EncodedStringTable.LoadText360(), m));

			bool rc = this.ProcessDsEvent(ref m);

			TwainEnvironment.AddDebugMessage(String.Format(EncodedStringTable.LoadText361(), rc));

			return rc;
		}
		#endregion

		/// <summary>
		/// Filters and handles TWAIN events.
		/// </summary>
		/// <param name="m">The window message.</param>
		/// <returns>Returns true if the message is processed; false otherwise.</returns>
		internal bool ProcessDsEvent(ref Message m)
		{
			TwainEnvironment.AddDebugMessage(EncodedStringTable.LoadText357());

			ReturnCode result = ReturnCode.NotDSEvent;

			if (this.deviceState >= DeviceState.Enabled)
			{
				int position = NativeMemory.GetMessagePosition();

				this.eventWindowsMessage.HWnd = m.HWnd;
				this.eventWindowsMessage.Message = m.Msg;
				this.eventWindowsMessage.WParam = m.WParam;
				this.eventWindowsMessage.LParam = m.LParam;
				this.eventWindowsMessage.Time = NativeMemory.GetMessageTime();
				// The cursor position packs X in the low 16 bits and Y in the high 16 bits, so
				// 0x00C80064 gives X = 100 and Y = 200. The short casts keep the sign of each
				// half.
				this.eventWindowsMessage.X = (short)position;
				this.eventWindowsMessage.Y = (short)(position >> 16);

				// The native event record points at this fixed unmanaged block, allocated once in
				// the constructor. It is rewritten in place for every window message.
				Marshal.StructureToPtr(this.eventWindowsMessage, this.eventMessage.EventPointer, false);

				// This is reset before each call so a stale notification from the previous message
				// is never handled twice.
				this.eventMessage.Message = 0;

				TwainEnvironment.AddDebugMessage(String.Format(EncodedStringTable.LoadText358(), (int)(short)result));

				result = this.equipmentManager.ProcessDeviceEvent(this.Identity, ref this.eventMessage);

				HandleCallbackMessage(this.eventMessage.Message);
			}

			TwainEnvironment.AddDebugMessage(EncodedStringTable.LoadText359());

			// Only a message that the data source claims is reported as processed, so Windows
			// Forms stops dispatching it. Every other message passes through untouched.
			return (result == ReturnCode.DSEvent);
		}

		/// <summary>
		/// The data source can call this outside the UI thread. It only queues the notification
		/// under the queue lock, and the timer tick processes it later on the UI thread. The return
		/// value is always 0.
		/// </summary>
		private ushort EventProcessingCallback(
			DeviceIdentity origin, DeviceIdentity destination,
			uint dg, ushort dataArgumentType, ushort msg, IntPtr data)
		{
			TwainEnvironment.AddDebugMessage(String.Format(EncodedStringTable.LoadText352(),
				origin, destination,
				dg, dataArgumentType, msg, data));

			switch (msg)
			{
				case MsgXferReady:
				case MsgCloseDsReq:
				case MsgCloseDsOk:
				case MsgDeviceEvent:
					bool lockTaken = false;
					Queue<ushort> messages = this.callbackMessages;
					try
					{
						Monitor.Enter(messages, ref lockTaken);
						TwainEnvironment.AddDebugMessage(String.Format(EncodedStringTable.LoadText353(),
							this.callbackMessages.Count));

						//---- Discard a redundant transfer ready notification.
						if ((this.callbackMessages.Count > 0) &&
							(msg == MsgXferReady) &&
							(this.callbackMessages.Peek() == MsgXferReady))
						{
							TwainEnvironment.AddDebugMessage(EncodedStringTable.LoadText354());
							return 0;
						}

						TwainEnvironment.AddDebugMessage(EncodedStringTable.LoadText355());
						this.callbackMessages.Enqueue(msg);
						TwainEnvironment.AddDebugMessage(EncodedStringTable.LoadText356());
					}
					finally
					{
						if (lockTaken)
							Monitor.Exit(messages);
					}
					break;
			}

			return 0;
		}

		private void callbackTimer_Tick(object sender, EventArgs e)
		{
			TwainEnvironment.AddDebugMessage(EncodedStringTable.LoadText350());

			DoCallbackMessageProcessing();

			TwainEnvironment.AddDebugMessage(EncodedStringTable.LoadText351());
		}

		/// <summary>
		/// Handles queued callback messages.
		/// </summary>
		private void DoCallbackMessageProcessing()
		{
			TwainEnvironment.AddDebugMessage(EncodedStringTable.LoadText348());

			bool lockTaken = false;
			Queue<ushort> messages = this.callbackMessages;
			try
			{
				Monitor.Enter(messages, ref lockTaken);
				// Queued notices stay in the queue while the device is below Enabled, and they are
				// handled on a later tick. HandleCallbackMessage runs while the lock is still
				// held.
				if (this.deviceState >= DeviceState.Enabled)
				{
					while (this.callbackMessages.Count > 0)
						HandleCallbackMessage(this.callbackMessages.Dequeue());
				}
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(messages);
			}

			TwainEnvironment.AddDebugMessage(EncodedStringTable.LoadText349());
		}

		/// <summary>
		/// Handles callback message.
		/// </summary>
		/// <param name="message">The message.</param>
		private void HandleCallbackMessage(ushort message)
		{
			TwainEnvironment.AddDebugMessage(EncodedStringTable.LoadText342());

			switch (message)
			{
				case MsgXferReady:
					TwainEnvironment.AddMessage(EncodedStringTable.LoadText343());
					if (this.deviceState == DeviceState.Enabled &&
						this.eAcquireState != AcquireModalState.ImageAcquired)
						TransferImages();
					break;
				case MsgCloseDsReq:
					TwainEnvironment.AddMessage(EncodedStringTable.LoadText344());
					if (this.deviceState == DeviceState.TransferReady ||
						this.deviceState == DeviceState.Transferring)
						this.closeRequested = true;
					else
						if (this.enabled)
						{
							if (this.deviceState == DeviceState.Enabled)
								this.Disable();
							if (this.deviceState == DeviceState.Opened)
								OnUserInterfaceClosed();
						}
					break;
				case MsgCloseDsOk:
					TwainEnvironment.AddMessage(EncodedStringTable.LoadText345());
					if (this.deviceState == DeviceState.TransferReady || this.deviceState == DeviceState.Transferring)
					{
						this.closeRequested = true;
					}
					else
					{
						if (this.enabled && this.deviceState == DeviceState.Enabled)
						{
							this.Disable();
						}
						if (this.deviceState == DeviceState.Opened)
							OnUserInterfaceClosed();
					}
					break;
				case MsgDeviceEvent:
					TwainEnvironment.AddMessage(EncodedStringTable.LoadText346());
					break;
			}

			TwainEnvironment.AddDebugMessage(EncodedStringTable.LoadText347());
		}
		#endregion

		#region Enable

		/// <summary>
		/// Enables device with user interface or without it.
		/// </summary>
		/// <exception cref="ObjectDisposedException">Device was disposed.</exception>
		/// <exception cref="TwainInvalidStateException">Device is in invalid state.</exception>
		public void Enable()
		{
			if (this.IsDisposed)
				throw new ObjectDisposedException(EncodedStringTable.LoadText330());

			bool _showUI = this.bShowUI;
			bool _modalUI = this.bModalUI;

			TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText335(), _showUI, _modalUI));

			switch (this.deviceState)
			{
				case DeviceState.Closed:
					Open();
					break;
				case DeviceState.Enabled:
					throw new TwainInvalidStateException(EncodedStringTable.LoadText336());
				case DeviceState.TransferReady:
				case DeviceState.Transferring:
					throw new TwainInvalidStateException(EncodedStringTable.LoadText337());
			}

			this.StartMessagePump();

			if (this.eAcquireState != AcquireModalState.None)
				this.SetAcquireState(AcquireModalState.None);

			this.enabled = false;

			UserInterfaceInfo userInterface = this.equipmentManager.CreateUserInterface(
				(ushort)(_showUI ? 1 : 0),
				(ushort)(_modalUI ? 1 : 0));

			ReturnCode result = this.equipmentManager.ShowUserInterface(
				this.Identity, CapabilityOperation.EnableDS, userInterface);

			// CheckStatus is treated as success. Return codes other than Failure neither change
			// state nor throw.
			switch (result)
			{
				case ReturnCode.Success:
				case ReturnCode.CheckStatus:
					// The value records whether a source UI was shown. Close requests from the
					// source disable the device only when this value is true.
					this.enabled = _showUI;
					if (this.equipmentManager.ParentForm != null)
						this.parentFormDisabled = SetParentFormEnabled(false);
					this.SetDeviceState(DeviceState.Enabled);
					break;
				case ReturnCode.Failure:
					this.StopMessagePump();

					DeviceStatusInfo status = new DeviceStatusInfo();
					this.equipmentManager.GetDeviceStatus(this.Identity, status);

					switch ((ConditionCode)(short)status.Condition)
					{
						case ConditionCode.LowMemory:
							this.errorString = EncodedStringTable.LoadText338();
							break;
						case ConditionCode.OperationError:
							this.errorString = EncodedStringTable.LoadText339();
							break;
						case ConditionCode.BadDest:
							this.errorString = EncodedStringTable.LoadText301();
							break;
						case ConditionCode.SeqError:
							this.errorString = EncodedStringTable.LoadSeqErrorText();
							break;
						case ConditionCode.NoMedia:
							this.errorString = EncodedStringTable.LoadText340();
							break;
						default:
							this.errorString = String.Format(EncodedStringTable.LoadText341(), status.Condition);
							break;
					}
					TwainEnvironment.ThrowException(this.errorString, DebugSource.TwainDevice);
					break;
			}
		}

		#endregion

		#region Disable

		/// <summary>
		/// Disables this device.
		/// </summary>
		/// <exception cref="ObjectDisposedException">Device was disposed.</exception>
		/// <exception cref="TwainInvalidStateException">The device is closed or opened and not enabled.</exception>
		public void Disable()
		{
			if (this.IsDisposed)
				throw new ObjectDisposedException(EncodedStringTable.LoadText330());

			// This flag is raised first so any transfer loop re-entered through DoEvents sees it
			// after each state change and returns false. It is cleared on every exit path.
			this.disableTransfer = true;

			TwainEnvironment.AddMessage(EncodedStringTable.LoadText331());

			DeviceState oldState = this.deviceState;

			if (this.deviceState == DeviceState.Enabled)
			{
				// Pumping messages and waiting 100 ms gives the source time to deliver pending
				// close or transfer notices before the state is examined.
				Application.DoEvents();

				Thread.Sleep(100);

				//---- Handle remaining events from TWAIN Data Source
				if (this.callbackMessages != null)
					this.DoCallbackMessageProcessing();
			}

			// A Closed or Opened state throws only if it was already that state on entry. If the
			// events pumped above moved the device there, the call returns quietly.
			switch (this.deviceState)
			{
				case DeviceState.Closed:
					if (this.deviceState == oldState)
						throw new TwainInvalidStateException(EncodedStringTable.LoadText332());

					this.disableTransfer = false;
					return;
				case DeviceState.Opened:
					if (this.deviceState == oldState)
						throw new TwainInvalidStateException(EncodedStringTable.LoadText333());
					this.disableTransfer = false;
					return;
			}

			ReturnCode result;

			// A memory transfer interrupted mid-image must first end the current transfer. The
			// Reset below then discards the pages still pending.
			if (this.deviceState == DeviceState.Transferring &&
				this.transferMode == TransferMode.Memory && this.areMoreImages)
			{
				result = this.equipmentManager.GetPendingTransfers(
					this.Identity, CapabilityOperation.EndXfer, this.pendingTransfers);

				if (result == ReturnCode.Success)
				{
					if (this.pendingTransfers.Count == 0)
						this.SetDeviceState(DeviceState.Enabled);
					else
						this.SetDeviceState(DeviceState.TransferReady);
				}
				else
				{
					this.SetDeviceState(DeviceState.Opened);
					this.disableTransfer = false;
					return;
				}
			}

			if (this.deviceState == DeviceState.Transferring || this.deviceState == DeviceState.TransferReady)
			{
				result = this.equipmentManager.GetPendingTransfers(
					this.Identity, CapabilityOperation.Reset, this.pendingTransfers);

				if (result == ReturnCode.Success)
					this.SetDeviceState(DeviceState.Enabled);
				else
				{
					TwainEnvironment.RaiseException(
						EncodedStringTable.LoadText334(),
						DebugSource.TwainDevice);
					this.disableTransfer = false;
					return;
				}
			}

			// Disabling the source also stops the message pump and re-enables the parent form only
			// if this device disabled it.
			if (this.deviceState == DeviceState.Enabled)
			{
				UserInterfaceInfo userInterface = this.equipmentManager.CreateUserInterface(65535, 0);

				result = this.equipmentManager.ShowUserInterface(
					this.Identity, CapabilityOperation.DisableDS, userInterface);

				if (result == ReturnCode.Success)
					this.SetDeviceState(DeviceState.Opened);
				else
				{
					TwainEnvironment.RaiseException(
						EncodedStringTable.LoadText334(),
						DebugSource.TwainDevice);
					this.disableTransfer = false;
					return;
				}

				this.StopMessagePump();

				if (this.parentFormDisabled)
				{
					this.SetParentFormEnabled(true);
					this.parentFormDisabled = false;
				}
			}

			this.disableTransfer = false;
		}

		#endregion

		#region Acquire

		/// <summary>
		/// Acquires images from TWAIN device asynchronously.
		/// </summary>
		/// <exception cref="ObjectDisposedException">Device was disposed.</exception>
		/// <remarks>Subscribe for the ImageAcquired, ScanCanceled, ScanFailed, ScanCompleted events.</remarks>
		public void Acquire()
		{
			if (this.IsDisposed)
				throw new ObjectDisposedException(EncodedStringTable.LoadText330());

			ClearErrorString();
			this.cancelTransfer = false;
			this.closeRequested = false;

			LicenseManager.Validate(GetType(), this);

			if (this.deviceState == DeviceState.Closed)
				Open();

			if (this.deviceState == DeviceState.Opened)
			{
				SetIndicators();
				QueryTransferMode();

				// QueryTransferMode or SetIndicators may change the state, so Enable runs only if
				// the device is still Opened.
				if (this.deviceState == DeviceState.Opened)
				{
					Enable();
					return;
				}
			}
			else if (this.demandClosingAfterTransfer &&
				this.deviceState >= DeviceState.TransferReady)
			{
				TransferImages();
			}
		}

		/// <summary>
		/// Acquires next image from TWAIN device synchronously.
		/// </summary>
		/// <returns>State of acquisition.</returns>
		/// <exception cref="ObjectDisposedException">Device was disposed.</exception>
		public AcquireModalState AcquireModal()
		{
			if (this.IsDisposed)
				throw new ObjectDisposedException(EncodedStringTable.LoadText330());

			ClearErrorString();

			// Each AcquireModal call advances the synchronous acquisition by one step and returns
			// the new state. The caller keeps calling until it gets None.
			if (this.inAcquireModalMode)
			{
				switch (this.eAcquireState)
				{
					case AcquireModalState.ImageAcquired:
						// When no pages are pending after the last image, this call reports
						// completion. Otherwise it transfers the next page.
						if (this.iAcquireModalImageCount == 0)
						{
							if (this.disableAfterAcquire && this.deviceState == DeviceState.Enabled)
							{
								Disable();
								this.disabledAfterAcquire = true;
							}
							OnScanCompleted();
							return this.eAcquireState;
						}
						TransferImages();
						return this.eAcquireState;
					case AcquireModalState.ScanCompleted:
						if (!this.enabled || this.disabledAfterAcquire)
						{
							this.disabledAfterAcquire = false;
							this.inAcquireModalMode = false;
							SetAcquireState(AcquireModalState.None);
						}
						else
						{
							// A UI close that was deferred while an image was in hand is delivered
							// now, before waiting any longer.
							if (this.deviceInfo.IsWIA || this.pendingUserInterfaceClosed)
							{
								this.pendingUserInterfaceClosed = false;
								OnUserInterfaceClosed();
								return this.eAcquireState;
							}

							// This call blocks in the message loop until the source closes its UI
							// or another notice changes the state.
							while (this.eAcquireState == AcquireModalState.ScanCompleted)
								Application.DoEvents();
						}
						return this.eAcquireState;
					case AcquireModalState.ScanFailed:
					case AcquireModalState.ScanCanceled:
					case AcquireModalState.UserInterfaceClosed:
						// Terminal states are returned once. The state is then reset to None so
						// the next call starts a new acquisition.
						this.inAcquireModalMode = false;
						SetAcquireState(AcquireModalState.None);
						return this.eAcquireState;
				}
			}

			this.cancelTransfer = false;
			this.closeRequested = false;
			this.inAcquireModalMode = true;

			LicenseManager.Validate(GetType(), this);

			if (this.deviceState == DeviceState.Closed)
			{
				Open();
				// Open can reset modal fields through state handlers, so modal mode and the
				// acquire state are set again afterwards.
				this.inAcquireModalMode = true;
				SetAcquireState(AcquireModalState.None);
			}

			if (this.deviceState == DeviceState.Opened)
			{
				SetIndicators();
				QueryTransferMode();

				if (this.deviceState != DeviceState.Enabled)
					Enable();

				// The loop pumps messages until the first transfer-ready notice moves the acquire
				// state away from None, or the device drops below Enabled.
				while (this.deviceState >= DeviceState.Enabled && this.eAcquireState == AcquireModalState.None)
					Application.DoEvents();
			}

			return this.eAcquireState;
		}

		/// <summary>
		/// Cancels image transfer from TWAIN device.
		/// </summary>
		public void CancelTransfer()
		{
			// This only raises a flag. The transfer loops check it between steps, so cancellation
			// takes effect at the next checkpoint.
			this.cancelTransfer = true;
		}
		#endregion

		#region StopFeeder

		/// <summary>
		/// Stops the document feeder.
		/// </summary>
		/// <exception cref="TwainInvalidStateException">Device state is invalid.</exception>
		/// <exception cref="TwainException">Device cannot be stopped.</exception>
		/// <remarks>This is only valid in <b>DeviceState.TransferReady</b> state.</remarks>
		public void StopFeeder()
		{
			if (this.deviceState != DeviceState.TransferReady)
				throw new TwainInvalidStateException(EncodedStringTable.LoadText327());

			// The flag is set only after a successful StopFeeder, which allows Acquire to resume
			// the remaining transfers.
			this.demandClosingAfterTransfer = false;

			ReturnCode result = this.equipmentManager.GetPendingTransfers(
				this.Identity, CapabilityOperation.StopFeeder, this.pendingTransfers);

			if (result == ReturnCode.Success)
			{
				this.demandClosingAfterTransfer = true;
				return;
			}

			//---- Get status
			DeviceStatusInfo status = new DeviceStatusInfo();
			this.equipmentManager.GetDeviceStatus(this.Identity, status);

			switch ((ConditionCode)(short)status.Condition)
			{
				case ConditionCode.BadDest:
					this.errorString = EncodedStringTable.LoadText301();
					break;
				case ConditionCode.BadProtocol:
					this.errorString = EncodedStringTable.LoadText328();
					break;
				case ConditionCode.SeqError:
					this.errorString = EncodedStringTable.LoadSeqErrorText();
					break;
				default:
					this.errorString = String.Format(EncodedStringTable.LoadText329(), status.Condition);
					break;
			}

			throw new TwainException(this.errorString);
		}

		#endregion

		#region Capabilities

		/// <summary>
		/// Gets the supported transfer modes.
		/// </summary>
		/// <returns>List of all supported by TWAIN device TransferMode values.</returns>
		public TransferMode[] GetSupportedTransferModes()
		{
			if (this.supportedTransferModes == null)
				this.supportedTransferModes = (TransferMode[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.IXferMech, typeof(TransferMode));

			return this.supportedTransferModes;
		}

		/// <summary>
		/// [TWAIN2] Gets the supported MaxBatchBuffers values.
		/// </summary>
		/// <returns>List of all supported by TWAIN device MaxBatchBuffers values.</returns>
		public TwainValueContainerBase GetSupportedMaxBatchBufferValues()
		{
			return CapabilityHelper.GetCapabilityValue(this, DeviceCapabilityId.MaxBatchBuffers);
		}

		/// <summary>
		/// Gets the supported units of measure.
		/// </summary>
		/// <returns>List of all supported by TWAIN device UnitOfMeasure values.</returns>
		public UnitOfMeasure[] GetSupportedUnitsOfMeasure()
		{
			if (this.supportedUnitsOfMeasure == null)
				this.supportedUnitsOfMeasure = (UnitOfMeasure[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.IUnits, typeof(UnitOfMeasure));

			return this.supportedUnitsOfMeasure;
		}

		/// <summary>
		/// Gets the supported horizontal resolutions.
		/// </summary>
		/// <returns>List of all supported by TWAIN device horizontal resolutions.</returns>
		public TwainValueContainerBase GetSupportedHorizontalResolutions()
		{
			return CapabilityHelper.GetCapabilityValue(this, DeviceCapabilityId.IXResolution);
		}

		/// <summary>
		/// Gets the supported vertical resolutions.
		/// </summary>
		/// <returns>List of all supported by TWAIN device vertical resolutions.</returns>
		public TwainValueContainerBase GetSupportedVerticalResolutions()
		{
			return CapabilityHelper.GetCapabilityValue(this, DeviceCapabilityId.IYResolution);
		}

		/// <summary>
		/// Sets the image resolution in both axes.
		/// </summary>
		/// <param name="horizontal">The horizontal resolution.</param>
		/// <param name="vertical">The vertical resolution.</param>
		public void SetResolution(
			float horizontal,
			float vertical)
		{
			this.Resolution = new Resolution(horizontal, vertical);
		}

		/// <summary>
		/// Gets the supported page sizes.
		/// </summary>
		/// <returns>List of all supported by TWAIN device page sizes.</returns>
		public PageSize[] GetSupportedPageSizes()
		{
			if (this.supportedPageSizes == null)
				this.supportedPageSizes = (PageSize[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.ISupportedSizes, typeof(PageSize));

			return this.supportedPageSizes;
		}

		/// <summary>
		/// Gets the supported page orientations.
		/// </summary>
		/// <returns>List of all supported by TWAIN device page orientations.</returns>
		public PageOrientation[] GetSupportedPageOrientations()
		{
			if (this.supportedPageOrientations == null)
				this.supportedPageOrientations = (PageOrientation[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.IOrientation, typeof(PageOrientation));

			return this.supportedPageOrientations;
		}

		/// <summary>
		/// Gets the supported pixel types.
		/// </summary>
		/// <returns>List of all supported by TWAIN device PixelType values.</returns>
		public PixelType[] GetSupportedPixelTypes()
		{
			if (this.supportedPixelTypes == null)
				this.supportedPixelTypes = (PixelType[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.IPixelType, typeof(PixelType));

			return this.supportedPixelTypes;
		}

		/// <summary>
		/// Gets the supported pixel flavors.
		/// </summary>
		/// <returns>List of all supported by TWAIN device PixelFlavor values.</returns>
		public PixelFlavor[] GetSupportedPixelFlavors()
		{
			if (this.supportedPixelFlavors == null)
				this.supportedPixelFlavors = (PixelFlavor[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.IPixelFlavor, typeof(PixelFlavor));

			return this.supportedPixelFlavors;
		}

		/// <summary>
		/// Gets the supported bit depths.
		/// </summary>
		/// <returns>List of all supported by TWAIN device BitDepth values.</returns>
		public int[] GetSupportedBitDepths()
		{
			return CapabilityHelper.GetCapabilityAsIntArray(this, DeviceCapabilityId.IBitDepth);
		}

		/// <summary>
		/// Gets the supported BitDepthReduction modes.
		/// </summary>
		/// <returns>List of all supported by TWAIN device BitDepthReduction values.</returns>
		public BitDepthReductionMode[] GetSupportedBitDepthReductionModes()
		{
			return (BitDepthReductionMode[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.IBitDepthReduction, typeof(BitDepthReductionMode));
		}

		/// <summary>
		/// Gets the supported threshold values.
		/// </summary>
		/// <returns>List of all supported by TWAIN device Threshold values.</returns>
		public TwainValueContainerBase GetSupportedThresholdValues()
		{
			return CapabilityHelper.GetCapabilityValue(this, DeviceCapabilityId.IThreshold);
		}

		/// <summary>
		/// Gets the supported halftones.
		/// </summary>
		/// <returns>List of all supported by TWAIN device halftones.</returns>
		public string[] GetSupportedHalftones()
		{
			return CapabilityHelper.GetCapabilityAsStringArray(this, DeviceCapabilityId.IHalftones);
		}

		/// <summary>
		/// Gets the supported image filters.
		/// </summary>
		/// <returns>List of all supported by TWAIN device image filters.</returns>
		public ImageFilter[] GetSupportedImageFilters()
		{
			return (ImageFilter[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.IFilter, typeof(ImageFilter));
		}

		/// <summary>
		/// Gets the supported noise filters.
		/// </summary>
		/// <returns>List of all supported by TWAIN device NoiseFilter values.</returns>
		public NoiseFilter[] GetSupportedNoiseFilters()
		{
			return (NoiseFilter[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.INoiseFilter, typeof(NoiseFilter));
		}

		/// <summary>
		/// Gets the supported light paths.
		/// </summary>
		/// <returns>List of all supported by TWAIN device LightPath values.</returns>
		public LightPath[] GetSupportedLightPaths()
		{
			return (LightPath[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.ILightPath, typeof(LightPath));
		}

		/// <summary>
		/// Gets the supported light sources.
		/// </summary>
		/// <returns>List of all supported by TWAIN device LightSource values.</returns>
		public LightSource[] GetSupportedLightSources()
		{
			return (LightSource[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.ILightSource, typeof(LightSource));
		}

		/// <summary>
		/// Gets the supported brightness values.
		/// </summary>
		/// <returns>List of all supported by TWAIN device Brightness values.</returns>
		public TwainValueContainerBase GetSupportedBrightnessValues()
		{
			return CapabilityHelper.GetCapabilityValue(this, DeviceCapabilityId.IBrightness);
		}

		/// <summary>
		/// Gets the supported contrast values.
		/// </summary>
		/// <returns>List of all supported by TWAIN device Contrast values.</returns>
		public TwainValueContainerBase GetSupportedContrastValues()
		{
			return CapabilityHelper.GetCapabilityValue(this, DeviceCapabilityId.IContrast);
		}

		/// <summary>
		/// Gets the supported file formats for the image.
		/// </summary>
		/// <returns>List of all supported by TWAIN device ImageFileFormat values.</returns>
		public TwainImageFileFormat[] GetSupportedImageFileFormats()
		{
			return (TwainImageFileFormat[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.IImageFileFormat, typeof(TwainImageFileFormat));
		}

		/// <summary>
		/// Gets the supported algorithms used to compress images.
		/// </summary>
		/// <returns>List of all supported by TWAIN device ImageCompression values.</returns>
		public TwainImageCompression[] GetSupportedImageCompressions()
		{
			return (TwainImageCompression[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.ICompression, typeof(TwainImageCompression));
		}

		/// <summary>
		/// Gets the supported job control values.
		/// </summary>
		/// <returns>List of all supported by TWAIN device JobControl values.</returns>
		public JobControl[] GetSupportedJobControlValues()
		{
			return (JobControl[])CapabilityHelper.GetCapabilityAsEnumArray(this, DeviceCapabilityId.JobControl, typeof(JobControl));
		}

		/// <summary>
		/// [TWAIN2] Clears the buffers.
		/// </summary>
		/// <param name="value">The clear buffer mode.</param>
		public void ClearBuffers(ClearBufferMode value)
		{
			CapabilityHelper.SetCapabilityUInt16(this, DeviceCapabilityId.ClearBuffers, (ushort)value);
		}

		#endregion

		#region Settings

		/// <summary>
		/// Saves the current device settings to stream.
		/// </summary>
		/// <param name="stream">The stream for settings saving.</param>
		/// <exception cref="ArgumentNullException">Stream is null.</exception>
		/// <exception cref="ArgumentException">Stream is read only.</exception>
		public void SaveSettings(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException(EncodedStringTable.LoadText024());
			if (!stream.CanWrite)
				throw new ArgumentException(EncodedStringTable.LoadText272(), EncodedStringTable.LoadText024());

			DeviceCapability capability = this.Capabilities.Find(DeviceCapabilityId.CustomDsData);
			if (capability == null)
			{
				TwainEnvironment.ThrowException(CapabilityError.DeviceCapabilityNotSupported, DebugSource.TwainDeviceCapability);
				return;
			}
			if (this.deviceState != DeviceState.Opened)
			{
				TwainEnvironment.ThrowException(CapabilityError.WrongState, DebugSource.TwainInvalidState);
				return;
			}

			using (CustomDataBuffer memory = new CustomDataBuffer())
			{
				if (this.equipmentManager.ExecuteCustomDataSource(this.Identity, CapabilityOperation.Get, memory.GetDataHandle()) != ReturnCode.Success)
				{
					TwainEnvironment.ThrowException(CapabilityError.DeviceCannotWriteData, DebugSource.TwainDevice);
					return;
				}

				memory.WriteTo(stream);
			}
		}

		/// <summary>
		/// Loads the device settings from stream.
		/// </summary>
		/// <param name="stream">The stream for device settings loading.</param>
		/// <exception cref="ArgumentNullException">Stream is null.</exception>
		/// <exception cref="ArgumentException">Stream cannot seek or is write only.</exception>
		public void LoadSettings(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException(EncodedStringTable.LoadText024());
			if (!stream.CanSeek)
				throw new ArgumentException(EncodedStringTable.LoadText266(), EncodedStringTable.LoadText024());
			if (!stream.CanRead)
				throw new ArgumentException(EncodedStringTable.LoadText267(), EncodedStringTable.LoadText024());

			DeviceCapability capability = this.Capabilities.Find(DeviceCapabilityId.CustomDsData);
			if (capability == null)
			{
				TwainEnvironment.ThrowException(CapabilityError.DeviceCapabilityNotSupported, DebugSource.TwainDeviceCapability);
				return;
			}
			if (this.deviceState != DeviceState.Opened)
			{
				TwainEnvironment.ThrowException(CapabilityError.WrongState, DebugSource.TwainInvalidState);
				return;
			}

			using (CustomDataBuffer memory = new CustomDataBuffer(stream))
			{
				if (this.equipmentManager.ExecuteCustomDataSource(this.Identity, CapabilityOperation.Set, memory.GetDataHandle()) != ReturnCode.Success)
				{
					TwainEnvironment.ThrowException(CapabilityError.DeviceCannotLoadData, DebugSource.TwainDevice);
					return;
				}
			}
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Releases all resources used by this object instance.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
		}

		#endregion

		#endregion

		#region Internal

		private void ClearErrorString()
		{
			this.errorString = CapabilityError.NoError;
		}

		/// <summary>
		/// Transfers the images which are ready in the device.
		/// </summary>
		private void TransferImages()
		{
			TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText325(),
				this.Identity.Id, this.Identity.ProductName, this.transferMode,
				this.bShowUI, this.bModalUI, this.inAcquireModalMode));
			TwainEnvironment.Indent();
			ClearErrorString();

			bool result;
			switch (this.transferMode)
			{
				case TransferMode.Native:
					result = AcquireData_Native();
					break;
				case TransferMode.File:
					result = AcquireData_File();
					break;
				default:
					result = AcquireData_Memory();
					break;
			}

			TwainEnvironment.Unindent();
			TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText326(), result));

			if (!result)
			{
				// A failed transfer in modal mode is reported as canceled only when the device
				// ended up Closed.
				if (this.inAcquireModalMode && this.deviceState == DeviceState.Closed)
					SetAcquireState(AcquireModalState.ScanCanceled);
				return;
			}

			// In modal mode, completion, disabling and UI-close handling are left to the next
			// AcquireModal call.
			if (this.inAcquireModalMode)
				return;

			if (this.closeRequested)
				Disable();

			if (this.disableAfterAcquire && this.deviceState == DeviceState.Enabled)
			{
				Disable();
				this.disabledAfterAcquire = true;
			}

			if (this.deviceState == DeviceState.Opened || this.deviceState == DeviceState.Enabled)
				OnScanCompleted();

			if (this.bShowUI)
			{
				// `&&` binds tighter than `||`. The UI-closed event fires when DisableAfterAcquire
				// is set, or when a close was requested and the device ended Closed.
				if (this.disableAfterAcquire || this.closeRequested && this.deviceState == DeviceState.Closed)
					OnUserInterfaceClosed();
			}
		}

		/// <summary>
		/// Sets device state.
		/// </summary>
		/// <param name="state">The device state.</param>
		private void SetDeviceState(DeviceState state)
		{
			TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText324(),
				this.deviceState, state));

			// StateChanged fires only on a real change. Setting the same state again is silent.
			if (this.deviceState != state)
			{
				DeviceState oldState = this.deviceState;
				this.deviceState = state;

				this.OnStateChanged(
					new DeviceStateChangedEventArgs(state, oldState));
			}
		}

		/// <summary>
		/// Sets acquire state.
		/// </summary>
		/// <param name="state">The acquire state.</param>
		private void SetAcquireState(AcquireModalState state)
		{
			TwainEnvironment.AddDebugMessage(String.Format(EncodedStringTable.LoadText323(),
				this.eAcquireState, state));

			this.eAcquireState = state;
		}

		/// <summary>
		/// Sets the current transfer mode in the device.
		/// </summary>
		private void QueryTransferMode()
		{
			DeviceCapability deviceCapability = this.Capabilities.Find(DeviceCapabilityId.IXferMech);
			if (deviceCapability == null)
				return;

			try
			{
				int currentTransferMode = 0;
				TwainValueContainerBase container = deviceCapability.GetCurrentValue();
				switch (deviceCapability.ValueType)
				{
					case TwainValueType.Int16:
						currentTransferMode = container.GetAsInt16();
						break;
					case TwainValueType.UInt16:
						currentTransferMode = container.GetAsUInt16();
						break;
					case TwainValueType.Int32:
						currentTransferMode = container.GetAsInt32();
						break;
					case TwainValueType.UInt32:
						currentTransferMode = (int)container.GetAsUInt32();
						break;
				}

				// The capability value type varies by source, so the current value is read with
				// the matching width. An unlisted type compares as 0. Capability errors are
				// ignored, which leaves the source's own mode in effect.
				if (currentTransferMode != (int)this.transferMode)
				{
					deviceCapability.SetValue((int)this.transferMode);
				}
			}
			catch (TwainDeviceCapabilityException)
			{
			}
		}

		private void SetUnitOfMeasure()
		{
			// Inches is the fallback when the source cannot report its units.
			this.unitOfMeasure = UnitOfMeasure.Inches;
			try
			{
				this.unitOfMeasure = this.UnitOfMeasure;
			}
			catch (TwainDeviceCapabilityException) { }
		}

		private void SetImageBitDepth()
		{
			// A bit depth of 0 means the source could not report it.
			this.bitDepth = 0;
			try
			{
				this.bitDepth = this.BitDepth;
			}
			catch (TwainDeviceCapabilityException) { }
		}

		private ImageInfo PrepareImageInfo(bool useCompression)
		{
			TwainEnvironment.AddMessage(EncodedStringTable.LoadText320());

			ReturnCode result = ReturnCode.Failure;
			ImageInfoBuffer rawImageInfo = new ImageInfoBuffer();

			try
			{
				result = this.equipmentManager.GetImageInfo(this.Identity, rawImageInfo);
			}
			catch (NullReferenceException)
			{
				TwainEnvironment.AddMessage(EncodedStringTable.LoadText306());
				return null;
			}

			if (result == ReturnCode.Success)
			{
				int width = rawImageInfo.ImageWidth;
				int height = rawImageInfo.ImageLength;
				short pixelType = rawImageInfo.PixelType;
				short samplesPerPixel = rawImageInfo.SamplesPerPixel;
				short bitsPerPixel = rawImageInfo.BitsPerPixel;
				Resolution resolution = new Resolution(
					rawImageInfo.XResolution.ToFloat(),
					rawImageInfo.YResolution.ToFloat(),
					this.unitOfMeasure);

				// Native transfers pass false, so the image is treated as uncompressed whatever
				// the source reports.
				TwainImageCompression compression = (useCompression) ?
					(TwainImageCompression)rawImageInfo.Compression : TwainImageCompression.None;

				ImageInfo info = new ImageInfo(width, height, (PixelType)pixelType, bitsPerPixel, samplesPerPixel, resolution, compression, this.bitDepth);

				TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText321(), info));

				return info;
			}

			TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText322(), result));

			return null;
		}


		private void RaiseScanFailedEvent(string message)
		{
			TwainEnvironment.AddMessage(message);
			this.OnScanFailed(new ScanFailedEventArgs(message));
		}

		private void RaiseScanCanceledEvent()
		{
			TwainEnvironment.AddMessage(EncodedStringTable.LoadText319());
			this.OnScanCanceled();
		}

		private void SetIndicators()
		{
			if (!this.bShowIndicators)
			{
				// The indicators capability is written only to turn indicators off. When
				// ShowIndicators is true the source default is left unchanged.
				DeviceCapability deviceCapability = this.Capabilities.Find(DeviceCapabilityId.Indicators);
				if (deviceCapability != null)
				{
					try
					{
						deviceCapability.SetValue(this.bShowIndicators);
					}
					catch (TwainDeviceCapabilityException) { }
				}
			}
		}

		private string GetConditionErrorString(ConditionCode conditionCode, short rawCode, string lowMemoryMessage)
		{
			return null;
		}
		#endregion

		#region Acquire

		private bool AcquireData_Native()
		{
			// Each native acquisition starts with a fresh pending count so an old count cannot
			// keep the loop running.
			this.pendingTransfers = new PendingTransfers();

			IntPtr imageData = IntPtr.Zero;
			float currentTransferHorizontalResolution = 0f;
			float currentTransferVerticalResolution = 0f;

			ImageInfo currentImageInfo = null;

			// In modal mode the last image and the units are reset only at the start of an
			// acquisition, not for each page.
			if (!this.inAcquireModalMode || this.eAcquireState == AcquireModalState.None)
			{
				this.acquiredImage = null;
				this.SetUnitOfMeasure();
			}

			try
			{
				this.SetDeviceState(DeviceState.TransferReady);

				// This check recurs after every state change and event, because a handler or
				// pumped message may have disabled the device in between.
				if (this.deviceState != DeviceState.TransferReady || this.disableTransfer)
					return false;

				do
				{
					if (this.cancelTransfer)
					{
						this.RaiseScanCanceledEvent();
						return false;
					}

					currentImageInfo = this.PrepareImageInfo(false);
					if (currentImageInfo == null)
					{
						this.RaiseScanCanceledEvent();
						return false;
					}

					if (this.cancelTransfer)
					{
						this.RaiseScanCanceledEvent();
						return false;
					}

					ImageAcquiringEventArgs eventArgs = new ImageAcquiringEventArgs(currentImageInfo);
					this.OnImageAcquiring(eventArgs);

					if (this.deviceState != DeviceState.TransferReady || this.disableTransfer)
						return false;

					if (eventArgs.Cancel)
					{
						this.RaiseScanCanceledEvent();
						return false;
					}

					TwainEnvironment.AddMessage(EncodedStringTable.LoadText295());
					this.SetDeviceState(DeviceState.Transferring);
					if (this.deviceState != DeviceState.Transferring || this.disableTransfer)
						return false;

					this.isEndOfJob = false;
					imageData = IntPtr.Zero;

					bool resultSuccess;
					ReturnCode result = this.equipmentManager.GetNativeImage(this.Identity, ref imageData, out resultSuccess);

					switch (result)
					{
						case ReturnCode.XferDone:
							TwainEnvironment.AddMessage(EncodedStringTable.LoadText317());

							NativeMemory.Lock(imageData);
							BitmapInfoHeader header = new BitmapInfoHeader();
							Marshal.PtrToStructure(imageData, header);
							NativeMemory.Unlock(imageData);

							// Re-evaluate the image info if the transferred bitmap differs from it.
							if (header.Size == 40)
							{
								if (header.Width != currentImageInfo.Width ||
									header.Height != currentImageInfo.Height ||
									header.BitCount != currentImageInfo.BitCount)
									currentImageInfo = this.PrepareImageInfo(true);
							}

							if (this.extendedImageInfo != null && this.extendedImageInfo.Count > 0)
								TransferExtendedImageInfo();

							TwainEnvironment.AddMessage(EncodedStringTable.LoadText297());
							result = this.equipmentManager.GetPendingTransfers(
								this.Identity, CapabilityOperation.EndXfer, this.pendingTransfers);

							if (result == ReturnCode.Success)
							{
								TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText298(), this.pendingTransfers));
								if (this.pendingTransfers.Count == 0)
								{
									this.SetDeviceState(DeviceState.Enabled);
									if (this.deviceState != DeviceState.Enabled || this.disableTransfer)
									{
										if (imageData != IntPtr.Zero)
										{
											NativeMemory.Free(imageData);
											imageData = IntPtr.Zero;
										}
										return false;
									}
								}
								else
								{
									this.SetDeviceState(DeviceState.TransferReady);
									if (this.deviceState != DeviceState.TransferReady || this.disableTransfer)
									{
										if (imageData != IntPtr.Zero)
										{
											NativeMemory.Free(imageData);
											imageData = IntPtr.Zero;
										}
										return false;
									}
								}
							}
							else
							{
								if (imageData != IntPtr.Zero)
								{
									NativeMemory.Free(imageData);
									imageData = IntPtr.Zero;
								}
								this.RaiseScanFailedEvent(EncodedStringTable.LoadText299());
								return false;
							}

							currentTransferHorizontalResolution = currentImageInfo.Resolution.Horizontal;
							currentTransferVerticalResolution = currentImageInfo.Resolution.Vertical;

							UpdateEndOfJob(this.pendingTransfers);

							if (imageData != IntPtr.Zero)
							{
								AcquiredImage image = new AcquiredImage(currentImageInfo, imageData,
									currentTransferHorizontalResolution, currentTransferVerticalResolution);
								// The native handle is freed right after the image is built, so
								// AcquiredImage must already hold its own copy of the data.
								NativeMemory.Free(imageData);
								imageData = IntPtr.Zero;

								ImageAcquiredEventArgs acquiredEventArgs = new ImageAcquiredEventArgs(image, string.Empty, pendingTransfers.Count, this.isEndOfJob);
								this.OnImageAcquired(acquiredEventArgs);

								if (acquiredEventArgs.Cancel)
								{
									this.RaiseScanCanceledEvent();
									return false;
								}

								if (this.inAcquireModalMode)
								{
									// The number of pages still pending tells the next
									// AcquireModal call whether to transfer again or complete.
									this.iAcquireModalImageCount = this.pendingTransfers.Count;
									return true;
								}
							}
							else
							{
								this.RaiseScanFailedEvent(CapabilityError.SourceDidNotProvideData);
								return false;
							}

							if (this.deviceState == DeviceState.Closed)
								this.OnScanCompleted();
							break;
						case ReturnCode.Cancel:
							TwainEnvironment.AddMessage(EncodedStringTable.LoadText300());
							this.OnScanCanceled();
							return false;
						case ReturnCode.Failure:
							// A failure the manager did not report as a completed call is returned
							// without a ScanFailed event.
							if (!resultSuccess)
								return false;

							DeviceStatusInfo status = new DeviceStatusInfo();
							this.equipmentManager.GetDeviceStatus(this.Identity, status);

							switch ((ConditionCode)(short)status.Condition)
							{
								case ConditionCode.LowMemory:
									this.errorString = EncodedStringTable.LoadText318();
									break;
								case ConditionCode.OperationError:
									this.errorString = EncodedStringTable.LoadText302();
									break;
								case ConditionCode.BadDest:
									this.errorString = EncodedStringTable.LoadText301();
									break;
								case ConditionCode.SeqError:
									this.errorString = EncodedStringTable.LoadSeqErrorText();
									break;
								case ConditionCode.Interlock:
									this.errorString = EncodedStringTable.LoadInterlockText();
									break;
								case ConditionCode.DamagedCorner:
									this.errorString = EncodedStringTable.LoadDamagedCornerText();
									break;
								case ConditionCode.FocusError:
									this.errorString = EncodedStringTable.LoadFocusErrorText();
									break;
								case ConditionCode.DocTooLight:
									this.errorString = EncodedStringTable.LoadDocTooLightText();
									break;
								case ConditionCode.DocTooDark:
									this.errorString = EncodedStringTable.LoadDocTooDarkText();
									break;
								case ConditionCode.NoMedia:
									this.errorString = EncodedStringTable.LoadText303();
									break;
								default:
									this.errorString = String.Format(EncodedStringTable.LoadText304(), status.Condition);
									break;
							}
							this.OnScanFailed(new ScanFailedEventArgs(this.errorString));
							return false;
					}
				} while (this.pendingTransfers.Count != 0);
			}
			catch (OutOfMemoryException)
			{
				this.OnScanFailed(new ScanFailedEventArgs(EncodedStringTable.LoadText316()));
				return false;
			}
			catch (ArgumentException)
			{
				this.OnScanFailed(new ScanFailedEventArgs(EncodedStringTable.LoadText316()));
				return false;
			}

			return true;
		}

		private bool AcquireData_Memory()
		{
			ImageNativeTransferInfo transferInfo = default(ImageNativeTransferInfo);
			ImageMemoryInfo setupMemory = new ImageMemoryInfo();
			IntPtr imageData = IntPtr.Zero;
			int dataSize = 0;
			MemoryStream outData = null;

			if (!this.inAcquireModalMode || this.eAcquireState == AcquireModalState.None)
			{
				this.acquiredImage = null;
				this.SetUnitOfMeasure();
				this.SetImageBitDepth();

				// The product-name and RGB/8-bit test runs once per device. Its result marks every
				// later memory-transfer image as grey.
				if (!this.greyChecked)
				{
					this.greyChecked = true;
					if (this.Identity.ProductName.ToUpper().IndexOf(EncodedStringTable.LoadText305()) >= 0 &&
						this.PixelType == PixelType.RGB && this.BitDepth == 8)
						this.greyWasProcessed = true;
				}
			}

			// The count is reset so a previous job cannot make the outer loop repeat.
			this.pendingTransfers.Count = 0;

			ImageInfo currentImageInfo = null;

			try
			{
				try
				{
					this.SetDeviceState(DeviceState.TransferReady);

					if (this.deviceState != DeviceState.TransferReady || this.disableTransfer)
						return false;

					ReturnCode result;
					bool resultSuccess;

					do
					{
						if (this.cancelTransfer)
						{
							this.RaiseScanCanceledEvent();
							return false;
						}

						currentImageInfo = this.PrepareImageInfo(true);
						if (currentImageInfo == null)
						{
							this.RaiseScanFailedEvent(EncodedStringTable.LoadText306());
							return false;
						}

						if (this.cancelTransfer)
						{
							this.RaiseScanCanceledEvent();
							return false;
						}

						ImageAcquiringEventArgs eventArgs = new ImageAcquiringEventArgs(currentImageInfo);
						this.OnImageAcquiring(eventArgs);

						if (this.deviceState != DeviceState.TransferReady || this.disableTransfer)
							return false;
						if (eventArgs.Cancel)
						{
							this.RaiseScanCanceledEvent();
							return false;
						}

						byte[] data = PrepareData(currentImageInfo);

						if (TwainEnvironment.DebugLevel == DebugLevel.Debug && data != null)
						{
							StringBuilder sb1 = new StringBuilder();
							for (int i = 0; i < data.Length; i++)
								sb1.Append(data[i].ToString(EncodedStringTable.LoadText307()));
							TwainEnvironment.AddDebugMessage(String.Format(EncodedStringTable.LoadText308(), sb1));
							sb1 = null;
						}

						this.SetDeviceState(DeviceState.Transferring);
						if (this.deviceState != DeviceState.Transferring || this.disableTransfer)
							return false;

						TwainEnvironment.AddMessage(EncodedStringTable.LoadText309());
						this.isEndOfJob = false;

						result = this.equipmentManager.SetupMemoryTransfer(this.Identity, setupMemory, out resultSuccess);
						if (result != ReturnCode.Success)
						{
							if (resultSuccess)
								this.RaiseScanFailedEvent(EncodedStringTable.LoadText306());
							return false;
						}

						if (this.cancelTransfer)
						{
							this.RaiseScanCanceledEvent();
							return false;
						}

						TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText310(), setupMemory));

						// The buffer size is clamped to the source's limits. The max clamp runs
						// before the min clamp, so MinBufSize wins if it exceeds MaxBufSize. For
						// example, Preferred 200000, Max 65536 and Min 1024 give 65536.
						int requestBytes = (int)setupMemory.Preferred;
						if (requestBytes > setupMemory.MaxBufSize)
							requestBytes = (int)setupMemory.MaxBufSize;
						if (requestBytes < setupMemory.MinBufSize)
							requestBytes = (int)setupMemory.MinBufSize;

						// The unmanaged buffer is reused across pages of the same size and
						// reallocated only when the requested size changes.
						if (dataSize != 0 && dataSize != requestBytes)
						{
							NativeMemory.Free(imageData);
							imageData = IntPtr.Zero;
						}

						if (imageData == IntPtr.Zero)
							imageData = NativeMemory.Alloc(requestBytes);

						if (imageData == IntPtr.Zero)
						{
							this.RaiseScanFailedEvent("");
							return false;
						}

						dataSize = requestBytes;

						// application owned buffer addressed by pointer
						transferInfo.MemoryFlags = 9u;
						transferInfo.MemoryLength = (uint)requestBytes;
						transferInfo.MemoryHandle = imageData;
						outData = new MemoryStream();

						byte[] buffer = null;
						int totalBytes = 0;
						int columns = 0;
						int lineCounter = 0;
						int bytesPerRow = 0;
						int percentDone = 0;
						int prevPercentDone = 0;
						bool firstRun = true;

						this.OnImageAcquiringProgress(new ImageAcquiringProgressEventArgs(0));
						if (this.deviceState != DeviceState.Transferring || this.disableTransfer)
							return false;

						this.areMoreImages = false;

						do
						{
							if (this.cancelTransfer)
							{
								if (imageData != IntPtr.Zero)
								{
									NativeMemory.Free(imageData);
									imageData = IntPtr.Zero;
								}
								this.RaiseScanCanceledEvent();
								return false;
							}

							result = this.equipmentManager.TransferImage(this.Identity, DataArgumentType.ImageMemXfer, ref transferInfo, out resultSuccess);
							if (result == ReturnCode.Failure && !resultSuccess)
								return false;

							// Set once a strip has been requested, this flag tells Disable to end
							// the current transfer before resetting.
							this.areMoreImages = true;
							TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText311(), transferInfo));

							switch (result)
							{
								case ReturnCode.Success:
								case ReturnCode.XferDone:
									int bytesWritten = (int)transferInfo.BytesWritten;

									if (TwainEnvironment.DebugLevel == DebugLevel.Debug && bytesWritten > 0)
									{
										byte[] dataOut = new byte[bytesWritten];
										Marshal.Copy(imageData, dataOut, 0, bytesWritten);

										StringBuilder sb1 = new StringBuilder();
										if (outData != null)
										{
											for (int i = 0; i < dataOut.Length; i++)
												sb1.Append(dataOut[i].ToString(EncodedStringTable.LoadText307()));
										}
										TwainEnvironment.AddDebugMessage(String.Format(EncodedStringTable.LoadText312(), sb1));
										sb1 = null;
										dataOut = null;
									}

									lineCounter += (int)transferInfo.Rows;

									if (firstRun)
									{
										columns = (int)transferInfo.Columns;
										bytesPerRow = (int)transferInfo.BytesPerRow;
										// The long cast keeps the product from overflowing. If one
										// strip holds more bytes than its rows would need, the
										// reported row size is replaced by the unpadded width of
										// the predicted image.
										if (bytesWritten > bytesPerRow * transferInfo.Rows)
											bytesPerRow = AcquiredImage.GetPixelBytes(currentImageInfo.Width, currentImageInfo.BitCount);
										firstRun = false;
									}

									if (buffer == null || buffer.Length < bytesWritten)
										buffer = new byte[bytesWritten];

									Marshal.Copy(imageData, buffer, 0, bytesWritten);
									totalBytes += bytesWritten;

									// Compressed strips are copied as is. Uncompressed strips are
									// copied row by row using the row size fixed on the first
									// strip.
									if (currentImageInfo.Compression != TwainImageCompression.None)
									{
										outData.Write(buffer, 0, bytesWritten);
									}
									else
									{
										int offset = 0;
										for (int row = 0; row < transferInfo.Rows; row++)
										{
											outData.Write(buffer, offset, bytesPerRow);
											offset += bytesPerRow;
										}
									}

									if (this.cancelTransfer)
									{
										if (imageData != IntPtr.Zero)
										{
											NativeMemory.Free(imageData);
											imageData = IntPtr.Zero;
										}
										this.RaiseScanCanceledEvent();
										return false;
									}

									if (bytesWritten == 0)
										percentDone = 0;
									else
										percentDone = (int)(100f * lineCounter / currentImageInfo.Height);

									if (percentDone < 0)
										percentDone = 0;
									if (percentDone > 100)
										percentDone = 100;

									if (percentDone != prevPercentDone)
									{
										TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText313(), percentDone));

										ImageAcquiringProgressEventArgs progressEventArgs = new ImageAcquiringProgressEventArgs(percentDone);
										this.OnImageAcquiringProgress(progressEventArgs);

										if (this.deviceState != DeviceState.Transferring || this.disableTransfer)
											return false;

										if (progressEventArgs.Cancel)
										{
											if (imageData != IntPtr.Zero)
											{
												NativeMemory.Free(imageData);
												imageData = IntPtr.Zero;
											}
											this.RaiseScanCanceledEvent();
											return false;
										}
										prevPercentDone = percentDone;
									}

									// Any result other than Success here is XferDone, which means
									// the whole page has arrived.
									if (result != ReturnCode.Success)
									{
										// Final signal of the progress.
										if (percentDone != 100)
										{
											this.OnImageAcquiringProgress(new ImageAcquiringProgressEventArgs(100));
											if (this.deviceState != DeviceState.Transferring || this.disableTransfer)
												return false;
										}

										// The actual columns and rows received override the
										// predicted size before the image is built.
										if (columns > 0 && currentImageInfo.Width != columns)
											currentImageInfo.SetWidth(columns);
										if (lineCounter > 0 && currentImageInfo.Height != lineCounter)
											currentImageInfo.SetHeight(lineCounter);

										// If the row size fits a different bit count, the image
										// info and colour table are rebuilt before the image is
										// created.
										int newBitCount = UpdateImageBitnessInRow((int)transferInfo.Columns, transferInfo.BytesPerRow, (short)currentImageInfo.BitCount);
										if (currentImageInfo.BitCount != newBitCount)
										{
											currentImageInfo = PrepareImageInfo(true);
											data = PrepareData(currentImageInfo);
											TwainEnvironment.AddMessage(EncodedStringTable.LoadText314());
										}

										if (this.extendedImageInfo != null && this.extendedImageInfo.Count > 0)
											TransferExtendedImageInfo();

										TwainEnvironment.AddMessage(EncodedStringTable.LoadText297());
										ReturnCode endResult = this.equipmentManager.GetPendingTransfers(
											this.Identity, CapabilityOperation.EndXfer, this.pendingTransfers);
										// The transfer has ended, so a later Disable must not send
										// another end-of-transfer.
										this.areMoreImages = false;

										if (endResult == ReturnCode.Success)
										{
											TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText298(), this.pendingTransfers));
											if (this.pendingTransfers.Count == 0)
											{
												this.SetDeviceState(DeviceState.Enabled);
												if (this.deviceState != DeviceState.Enabled || this.disableTransfer)
													return false;
											}
											else
											{
												this.SetDeviceState(DeviceState.TransferReady);
												if (this.deviceState != DeviceState.TransferReady || this.disableTransfer)
													return false;
											}
										}
										else
										{
											this.areMoreImages = false;
											if (imageData != IntPtr.Zero)
											{
												NativeMemory.Free(imageData);
												imageData = IntPtr.Zero;
											}
											this.RaiseScanFailedEvent(EncodedStringTable.LoadText299());
											return false;
										}

										UpdateEndOfJob(this.pendingTransfers);

										if (outData.Length != 0L)
										{
											bool isGrey = this.greyWasProcessed;
											// The row size measured during transfer is stored in
											// the image info before AcquiredImage is built.
											currentImageInfo.SetBytesPerPixel(bytesPerRow);
											AcquiredImage image = new AcquiredImage(currentImageInfo, data, outData, isGrey);

											outData.Close();
											outData.Dispose();
											outData = null;

											ImageAcquiredEventArgs acquiredEventArgs = new ImageAcquiredEventArgs(image, string.Empty, pendingTransfers.Count, this.isEndOfJob);
											this.OnImageAcquired(acquiredEventArgs);

											if (acquiredEventArgs.Cancel)
											{
												if (imageData != IntPtr.Zero)
												{
													NativeMemory.Free(imageData);
													imageData = IntPtr.Zero;
												}
												this.RaiseScanCanceledEvent();
												return false;
											}

											if (this.inAcquireModalMode)
											{
												if (imageData != IntPtr.Zero)
												{
													NativeMemory.Free(imageData);
													imageData = IntPtr.Zero;
												}
												this.iAcquireModalImageCount = this.pendingTransfers.Count;
												return true;
											}
										}
										else
										{
											if (imageData != IntPtr.Zero)
											{
												NativeMemory.Free(imageData);
												imageData = IntPtr.Zero;
											}
											this.RaiseScanFailedEvent(CapabilityError.SourceDidNotProvideData);
											return false;
										}

										if (this.deviceState == DeviceState.Closed)
											this.OnScanCompleted();
									}
									break;
								case ReturnCode.Cancel:
									TwainEnvironment.AddMessage(EncodedStringTable.LoadText300());
									this.OnScanCanceled();
									return false;
								case ReturnCode.Failure:
									DeviceStatusInfo status = new DeviceStatusInfo();
									this.equipmentManager.GetDeviceStatus(this.Identity, status);

									switch ((ConditionCode)(short)status.Condition)
									{
										case ConditionCode.BadDest:
											this.errorString = EncodedStringTable.LoadText301();
											break;
										case ConditionCode.BadValue:
											this.errorString = EncodedStringTable.LoadText315();
											break;
										case ConditionCode.OperationError:
											this.errorString = EncodedStringTable.LoadText302();
											break;
										case ConditionCode.SeqError:
											this.errorString = EncodedStringTable.LoadSeqErrorText();
											break;
										case ConditionCode.Interlock:
											this.errorString = EncodedStringTable.LoadInterlockText();
											break;
										case ConditionCode.DamagedCorner:
											this.errorString = EncodedStringTable.LoadDamagedCornerText();
											break;
										case ConditionCode.FocusError:
											this.errorString = EncodedStringTable.LoadFocusErrorText();
											break;
										case ConditionCode.DocTooLight:
											this.errorString = EncodedStringTable.LoadDocTooLightText();
											break;
										case ConditionCode.DocTooDark:
											this.errorString = EncodedStringTable.LoadDocTooDarkText();
											break;
										default:
											this.errorString = String.Format(EncodedStringTable.LoadText304(), status.Condition);
											break;
									}
									TwainEnvironment.AddMessage(this.errorString);
									this.OnScanFailed(new ScanFailedEventArgs(this.errorString));
									return false;
							}
						} while (result == ReturnCode.Success);
					} while (this.pendingTransfers.Count != 0);
				}
				catch (OutOfMemoryException)
				{
					if (imageData != IntPtr.Zero)
					{
						NativeMemory.Free(imageData);
						imageData = IntPtr.Zero;
					}

					this.OnScanFailed(new ScanFailedEventArgs(EncodedStringTable.LoadText316()));
					return false;
				}
			}
			finally
			{
				// Every exit path, including returns inside the loop, releases the transfer buffer
				// here.
				if (imageData != IntPtr.Zero)
				{
					NativeMemory.Free(imageData);
					imageData = IntPtr.Zero;
				}
			}

			return true;
		}

		/// <summary>
		/// Detects the bit count that matches the bytes per row of the image.
		/// </summary>
		/// <param name="width">The image width.</param>
		/// <param name="bytesPerRow">The bytes per row.</param>
		/// <param name="bitness">The expected bit count.</param>
		private static short UpdateImageBitnessInRow(int width, uint bytesPerRow, short bitness)
		{
			// A non-positive width cannot be checked, so the expected bit count is kept.
			if (width <= 0)
				return bitness;

			if (SetImageBitnessInRow(width, bytesPerRow, bitness) == true)
				return bitness;

			// Candidates are tried from smallest to largest and the first fit wins. The expected
			// bit count is kept if none fits.
			short[] arrayBitNessDefaultMeanings = new short[] { 1, 4, 8, 16, 24, 48 };
			for (int i = 0; i < arrayBitNessDefaultMeanings.Length; i++)
			{
				if (SetImageBitnessInRow(width, bytesPerRow, arrayBitNessDefaultMeanings[i]) == true)
					return arrayBitNessDefaultMeanings[i];
			}
			return bitness;
		}

		/// <summary>
		/// Checks whether the bytes per row fit the bit count.
		/// </summary>
		/// <param name="width">The image width.</param>
		/// <param name="bytesPerRow">The bytes per row.</param>
		/// <param name="bitness">The bit count.</param>
		private static bool SetImageBitnessInRow(int width, uint bytesPerRow, short bitness)
		{
			// A row fits when its byte count lies between the unpadded pixel bytes and the stride
			// for that bit count, inclusive at both ends.
			int resultbottom = AcquiredImage.GetPixelBytes(width, bitness);
			int resulttop = AcquiredImage.GetStride(width, bitness);
			if (bytesPerRow >= resultbottom && bytesPerRow <= resulttop)
				return true;
			return false;
		}

		private bool AcquireData_File()
		{
			ImageNativeTransferInfo transferInfo = default(ImageNativeTransferInfo);

			if (!this.inAcquireModalMode || this.eAcquireState == AcquireModalState.None)
			{
				this.acquiredImage = null;
				this.SetUnitOfMeasure();
			}

			this.SetDeviceState(DeviceState.TransferReady);

			if (this.deviceState != DeviceState.TransferReady || this.disableTransfer)
				return false;

			ReturnCode result;
			string sName = String.Empty;
			TwainImageFileFormat fileFormat = TwainImageFileFormat.Bmp;
			ImageInfo currentImageInfo = null;

			do
			{
				if (this.cancelTransfer)
				{
					this.RaiseScanCanceledEvent();
					return false;
				}

				// For file transfer, no image info is queried, so handlers receive null info and
				// only set the file name and format.
				ImageAcquiringEventArgs eventArgs = new ImageAcquiringEventArgs(currentImageInfo);
				eventArgs.Filename = this.FileName;
				eventArgs.FileFormat = this.FileFormat;
				this.OnImageAcquiring(eventArgs);

				if (this.deviceState != DeviceState.TransferReady || this.disableTransfer)
					return false;

				if (eventArgs.Cancel)
				{
					this.RaiseScanCanceledEvent();
					return false;
				}

				sName = eventArgs.Filename;
				// An empty or null name falls back to a default file in the current directory.
				// Names longer than 255 characters are rejected, matching the FileName setter.
				if (sName == null || sName.Length == 0)
					sName = Directory.GetCurrentDirectory() + EncodedStringTable.LoadText285();

				if (sName.Length > 255)
				{
					this.RaiseScanFailedEvent(String.Format(EncodedStringTable.LoadText286(), sName));
					return false;
				}

				// Test write access to the output file.
				try
				{
					// Write access is probed by creating and deleting the file, only when it does
					// not exist yet. An existing file is left for the source to overwrite.
					if (!File.Exists(sName))
					{
						FileStream temp = new FileStream(sName, FileMode.CreateNew, FileAccess.ReadWrite);
						temp.Close();
						File.Delete(sName);
					}
				}
				catch (Exception)
				{
					this.RaiseScanFailedEvent(String.Format(EncodedStringTable.LoadText287(), sName));
					return false;
				}

				fileFormat = eventArgs.FileFormat;
				TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText288(), sName));

				FileTransferInfo rSFile = new FileTransferInfo();
				rSFile.FileName = Path.GetFullPath(sName);
				rSFile.Format = (ushort)fileFormat;

				TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText289(), rSFile));

				bool resultSuccess;
				result = this.equipmentManager.SetupFileTransfer(this.Identity, rSFile, out resultSuccess);

				if (result == ReturnCode.Failure)
				{
					if (resultSuccess)
					{
						DeviceStatusInfo status = new DeviceStatusInfo();
						this.equipmentManager.GetDeviceStatus(this.Identity, status);

						switch ((ConditionCode)(short)status.Condition)
						{
							case ConditionCode.BadDest:
								this.errorString = EncodedStringTable.LoadText290();
								break;
							case ConditionCode.BadProtocol:
								this.errorString = EncodedStringTable.LoadText291();
								break;
							case ConditionCode.BadValue:
								this.errorString = EncodedStringTable.LoadText292();
								break;
							case ConditionCode.SeqError:
								this.errorString = EncodedStringTable.LoadSeqErrorText();
								break;
							case ConditionCode.FileWriteError:
								this.errorString = EncodedStringTable.LoadText293();
								break;
							default:
								this.errorString = String.Format(EncodedStringTable.LoadText294(), status.Condition);
								break;
						}

						this.RaiseScanFailedEvent(this.errorString);
					}

					return false;
				}

				this.SetDeviceState(DeviceState.Transferring);
				if (this.deviceState != DeviceState.Transferring || this.disableTransfer)
					return false;

				TwainEnvironment.AddMessage(EncodedStringTable.LoadText295());
				result = this.equipmentManager.TransferImage(this.Identity, DataArgumentType.ImageFileXfer, ref transferInfo, out resultSuccess);

				TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText296(), transferInfo));

				this.isEndOfJob = false;

				switch (result)
				{
					case ReturnCode.XferDone:
						TwainEnvironment.AddMessage(EncodedStringTable.LoadText297());
						result = this.equipmentManager.GetPendingTransfers(
							this.Identity, CapabilityOperation.EndXfer, this.pendingTransfers);

						if (result == ReturnCode.Success)
						{
							TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText298(), this.pendingTransfers));
							if (this.pendingTransfers.Count == 0)
							{
								SetDeviceState(DeviceState.Enabled);
								if (this.deviceState != DeviceState.Enabled || this.disableTransfer)
									return false;
							}
							else
							{
								SetDeviceState(DeviceState.TransferReady);
								if (this.deviceState != DeviceState.TransferReady || this.disableTransfer)
									return false;
							}
						}
						else
						{
							RaiseScanFailedEvent(EncodedStringTable.LoadText299());
							return false;
						}

						UpdateEndOfJob(this.pendingTransfers);

						// For file transfer, the event carries the file name and no image data.
						ImageAcquiredEventArgs acquiredEventArgs = new ImageAcquiredEventArgs(null, sName, pendingTransfers.Count, this.isEndOfJob);
						this.OnImageAcquired(acquiredEventArgs);
						if (acquiredEventArgs.Cancel)
						{
							this.RaiseScanCanceledEvent();
							return false;
						}

						if (this.inAcquireModalMode)
						{
							this.iAcquireModalImageCount = this.pendingTransfers.Count;
							return true;
						}

						if (this.deviceState == DeviceState.Closed)
							OnScanCompleted();
						break;
					case ReturnCode.Cancel:
						TwainEnvironment.AddMessage(EncodedStringTable.LoadText300());
						this.OnScanCanceled();
						return false;
					case ReturnCode.Failure:
						if (!resultSuccess)
							return false;

						DeviceStatusInfo failureStatus = new DeviceStatusInfo();
						this.equipmentManager.GetDeviceStatus(this.Identity, failureStatus);

						switch ((ConditionCode)(short)failureStatus.Condition)
						{
							case ConditionCode.BadDest:
								this.errorString = EncodedStringTable.LoadText301();
								break;
							case ConditionCode.OperationError:
								this.errorString = EncodedStringTable.LoadText302();
								break;
							case ConditionCode.SeqError:
								this.errorString = EncodedStringTable.LoadSeqErrorText();
								break;
							case ConditionCode.FileWriteError:
								this.errorString = EncodedStringTable.LoadText293();
								break;
							case ConditionCode.Interlock:
								this.errorString = EncodedStringTable.LoadInterlockText();
								break;
							case ConditionCode.DamagedCorner:
								this.errorString = EncodedStringTable.LoadDamagedCornerText();
								break;
							case ConditionCode.FocusError:
								this.errorString = EncodedStringTable.LoadFocusErrorText();
								break;
							case ConditionCode.DocTooLight:
								this.errorString = EncodedStringTable.LoadDocTooLightText();
								break;
							case ConditionCode.DocTooDark:
								this.errorString = EncodedStringTable.LoadDocTooDarkText();
								break;
							case ConditionCode.NoMedia:
								this.errorString = EncodedStringTable.LoadText303();
								break;
							default:
								this.errorString = String.Format(EncodedStringTable.LoadText304(), failureStatus.Condition);
								break;
						}
						this.OnScanFailed(new ScanFailedEventArgs(this.errorString));
						return false;
				}
			} while (this.pendingTransfers.Count != 0);

			return true;
		}

		/// <summary>
		/// Updates the end of job flag and disables the device after the last transfer if necessary.
		/// </summary>
		/// <param name="pending">The pending transfers.</param>
		private void UpdateEndOfJob(PendingTransfers pending)
		{
			if (pending.EndOfJob == 0u)
				this.isEndOfJob = false;
			else
				this.isEndOfJob = true;

			// After the last page, the device is disabled when DisableAfterAcquire is set or no UI
			// is shown. WIA sources are never disabled here.
			if (pending.Count == 0)
			{
				if (this.disableAfterAcquire || !this.bShowUI)
				{
					if (!this.deviceInfo.IsWIA)
					{
						Disable();
						this.disabledAfterAcquire = true;
					}
				}
			}
		}

		private byte[] PrepareData(ImageInfo imageInfo)
		{
			byte[] data = null;
			switch (imageInfo.PixelType)
			{
				case PixelType.BW:
					// The BW colour table is two 4-byte entries with the fourth byte 255.
					// Chocolate makes entry 0 black and entry 1 white, and Vanilla makes the
					// reverse.
					data = new byte[8];
					PixelFlavor pixelFlavor = PixelFlavor.Chocolate;
					DeviceCapability deviceCapability = this.Capabilities.Find(DeviceCapabilityId.IPixelFlavor);
					if (deviceCapability != null)
					{
						deviceCapability.GetCurrentValue();

						int currentPixelFlavor = 0;
						switch (deviceCapability.ValueType)
						{
							case TwainValueType.Int16:
								currentPixelFlavor = deviceCapability.GetValue().GetAsInt16();
								break;
							case TwainValueType.UInt16:
								currentPixelFlavor = deviceCapability.GetValue().GetAsUInt16();
								break;
							case TwainValueType.Int32:
								currentPixelFlavor = deviceCapability.GetValue().GetAsInt32();
								break;
							case TwainValueType.UInt32:
								currentPixelFlavor = (int)deviceCapability.GetValue().GetAsUInt32();
								break;
						}

						// A current flavor of 1 selects Vanilla. An unreadable or other value
						// keeps Chocolate.
						if (currentPixelFlavor == 1)
							pixelFlavor = PixelFlavor.Vanilla;
					}

					if (pixelFlavor == PixelFlavor.Chocolate)
					{
						data[3] = 255;
						data[4] = 255;
						data[5] = 255;
						data[6] = 255;
						data[7] = 255;
					}
					else
					{
						data[0] = 255;
						data[1] = 255;
						data[2] = 255;
						data[3] = 255;
						data[7] = 255;
					}
					break;
				case PixelType.Gray:
					data = GetGrayscaleColorTable(imageInfo.BitCount / imageInfo.SamplesPerPixel);
					break;
				case PixelType.Palette:
					PaletteData palette = new PaletteData();
					ReturnCode result = this.equipmentManager.GetPalette(this.Identity, palette);

					// When the source gives no palette or an empty one, a grey ramp is used so the
					// image still has a colour table.
					if (result != ReturnCode.Success || palette.NumColors == 0)
					{
						data = GetGrayscaleColorTable(imageInfo.BitCount / imageInfo.SamplesPerPixel);
					}
					else
					{
						// Each palette entry becomes 4 bytes, with the three channels in source
						// order and 255 last.
						data = new byte[palette.NumColors * 4];
						int j = 0;
						int k = 0;
						while (j < palette.NumColors)
						{
							data[k] = palette.Colors[j].Channel1;
							data[k + 1] = palette.Colors[j].Channel2;
							data[k + 2] = palette.Colors[j].Channel3;
							data[k + 3] = 255;
							j++;
							k += 4;
						}
					}
					break;
			}

			return data;
		}

		private static byte[] GetGrayscaleColorTable(int bitCount)
		{
			byte[] data = null;
			byte grayByte;
			// A 4-bit image gets 16 entries stepping by 16 (0, 16, …, 240) in 64 bytes. Any other
			// bit count gets 256 entries in 1024 bytes.
			if (bitCount == 4)
			{
				data = new byte[64];
				int i = 0;
				int j = 0;
				while (i < 16)
				{
					grayByte = (byte)(i << 4);
					data[j] = grayByte;
					data[j + 1] = grayByte;
					data[j + 2] = grayByte;
					data[j + 3] = 255;
					i++;
					j += 4;
				}
			}
			else
			{
				data = new byte[1024];
				int i = 0;
				int j = 0;
				while (i < 256)
				{
					grayByte = (byte)i;
					data[j] = grayByte;
					data[j + 1] = grayByte;
					data[j + 2] = grayByte;
					data[j + 3] = 255;
					i++;
					j += 4;
				}
			}
			return data;
		}


		/// <summary>
		/// Detects the flatbed.
		/// </summary>
		/// <returns>A value indicating whether flatbed is sensed.</returns>
		private bool QueryFlatbed()
		{
			// The flatbed is probed by toggling feeder-enabled. If the feeder is off, or its value
			// is unreadable, a flatbed is assumed.
			DeviceCapability deviceCapability = this.Capabilities.Find(DeviceCapabilityId.FeederEnabled);
			if (deviceCapability == null)
				return true;

			TwainValueContainerBase containerValue = null;

			try
			{
				containerValue = deviceCapability.GetCurrentValue();
			}
			catch (TwainDeviceCapabilityException)
			{
				return true;
			}

			bool active = false;

			switch (containerValue.ContainerType)
			{
				case TwainValueContainerType.OneValue:
					active = ((TwainOneValueContainer)containerValue).GetAsBool();
					break;
				default:
					// Only a single-value container is understood. Any other form throws.
					throw new ApplicationException();
			}

			if (active == false)
				return true;

			try
			{
				// If the feeder cannot be switched off there is no flatbed. Otherwise it is
				// switched back on, and a failure to restore it is ignored.
				deviceCapability.SetValue(false);
			}
			catch (TwainDeviceCapabilityException)
			{
				return false;
			}

			try
			{
				deviceCapability.SetValue(true);
			}
			catch (TwainDeviceCapabilityException)
			{
			}

			return true;
		}

		/// <summary>
		/// Detects the document feeder.
		/// </summary>
		/// <returns>A value indicating whether feeder is sensed.</returns>
		private bool QueryDataSourceFeeder()
		{
			DeviceCapability deviceCapability = this.Capabilities.Find(DeviceCapabilityId.FeederEnabled);
			if (deviceCapability == null)
				return false;

			TwainValueContainerBase containerValue = null;

			try
			{
				containerValue = deviceCapability.GetCurrentValue();
			}
			catch (TwainDeviceCapabilityException)
			{
				return false;
			}

			bool active = false;

			switch (containerValue.ContainerType)
			{
				case TwainValueContainerType.OneValue:
					active = ((TwainOneValueContainer)containerValue).GetAsBool();
					break;
				default:
					throw new ApplicationException();
			}

			// A feeder that is already enabled is present. Otherwise it is present if it can be
			// switched on, and it is then switched back off.
			if (active == true)
				return true;

			try
			{
				deviceCapability.SetValue(true);
			}
			catch (TwainDeviceCapabilityException)
			{
				return false;
			}

			try
			{
				deviceCapability.SetValue(false);
			}
			catch (TwainDeviceCapabilityException) { }
			return true;
		}

		private void TransferExtendedImageInfo()
		{
			// The extended-info handle is freed whether or not the request succeeded. The
			// collection is filled only on success.
			IntPtr hMem = ExtendedInfoMarshaller.ToHandle(this.extendedImageInfo);

			ReturnCode result = this.equipmentManager.GetExtendedImageInfo(this.Identity, hMem);

			if (result == ReturnCode.Success)
				ExtendedInfoMarshaller.FromHandle(hMem, this.extendedImageInfo);

			NativeMemory.Free(hMem);
			hMem = IntPtr.Zero;
		}

		#endregion

		#region Data source commands

		internal ReturnCode GetDsStatus(DeviceStatusInfo status)
		{
			return this.equipmentManager.GetDeviceStatus(this.Identity, status);
		}

		internal ReturnCode SendDsCommand(CapabilityOperation operation, CapabilityInfo capability)
		{
			return this.equipmentManager.ExecuteCapability(this.Identity, operation, capability);
		}

		internal ReturnCode SendDsDataCommand(CapabilityOperation operation, DsDataRequest request)
		{
			return this.equipmentManager.GetImageLayout(this.Identity, operation, request);
		}

		internal ReturnCode SendDsRefCommand(CapabilityOperation operation, ref DsRefRequest request)
		{
			return this.equipmentManager.ExecuteFileSystem(this.Identity, operation, ref request);
		}

		#endregion

		#region Events

		/// <summary>
		/// Raises the StateChanged event.
		/// </summary>
		/// <param name="e">The <see cref="DeviceStateChangedEventArgs"/> instance containing the event data.</param>
		private void OnStateChanged(DeviceStateChangedEventArgs e)
		{
			if (StateChanged != null)
				StateChanged(this, e);
		}

		/// <summary>
		/// Raises the ImageAcquiring event.
		/// </summary>
		/// <param name="e">The <see cref="ImageAcquiringEventArgs"/> instance containing the event data.</param>
		private void OnImageAcquiring(ImageAcquiringEventArgs e)
		{
			// The acquire state moves to ImageAcquiring before handlers run, which AcquireModal
			// relies on to stop waiting.
			SetAcquireState(AcquireModalState.ImageAcquiring);

			if (this.inAcquireModalMode == false)
			{
				if (ImageAcquiring != null)
					ImageAcquiring(this, e);
			}
			else
			{
				// In modal mode no event is raised. The stored file name and format are copied
				// into the arguments instead.
				e.FileFormat = this.fileFormat;
				e.Filename = this.fileName;
			}
		}

		/// <summary>
		/// Raises the ImageAcquiringProgress event.
		/// </summary>
		/// <param name="e">The <see cref="ImageAcquiringProgressEventArgs"/> instance containing the event data.</param>
		private void OnImageAcquiringProgress(ImageAcquiringProgressEventArgs e)
		{
			if (this.ImageAcquiringProgress != null)
				this.ImageAcquiringProgress(this, e);
		}

		/// <summary>
		/// Raises the ImageAcquired event.
		/// </summary>
		/// <param name="e">The <see cref="ImageAcquiredEventArgs"/> instance containing the event data.</param>
		private void OnImageAcquired(ImageAcquiredEventArgs e)
		{
			TwainEnvironment.AddMessage(EncodedStringTable.LoadText283());

			SetAcquireState(AcquireModalState.ImageAcquired);
			// The last image is stored even in modal mode, where it is the only way the caller
			// receives it.
			this.acquiredImage = e.Image;
			if (this.inAcquireModalMode == false && ImageAcquired != null)
				ImageAcquired(this, e);

			TwainEnvironment.AddMessage(EncodedStringTable.LoadText284());
		}

		private void OnScanCanceled()
		{
			TwainEnvironment.AddMessage(EncodedStringTable.LoadText281());

			// A cancel or failure during transfer disables the device first, which resets any
			// pending pages.
			if (this.deviceState == DeviceState.TransferReady || this.deviceState == DeviceState.Transferring)
				this.Disable();
			SetAcquireState(AcquireModalState.ScanCanceled);
			this.cancelTransfer = false;

			if (this.inAcquireModalMode == false && ScanCanceled != null)
				ScanCanceled(this, EventArgs.Empty);

			TwainEnvironment.AddMessage(EncodedStringTable.LoadText282());
		}

		private void OnScanFailed(ScanFailedEventArgs e)
		{
			this.errorString = e.ErrorString;
			TwainEnvironment.AddMessage(String.Format(EncodedStringTable.LoadText279(), e.ErrorString));
			TwainEnvironment.Indent();

			if (this.deviceState == DeviceState.TransferReady || this.deviceState == DeviceState.Transferring)
				this.Disable();
			SetAcquireState(AcquireModalState.ScanFailed);

			if (this.inAcquireModalMode == false && ScanFailed != null)
				ScanFailed(this, e);

			TwainEnvironment.Unindent();
			TwainEnvironment.AddMessage(EncodedStringTable.LoadText280());
		}

		private void OnScanCompleted()
		{
			TwainEnvironment.AddMessage(EncodedStringTable.LoadText277());

			SetAcquireState(AcquireModalState.ScanCompleted);
			if (this.inAcquireModalMode == false)
			{
				if (ScanCompleted != null)
					ScanCompleted(this, EventArgs.Empty);
				// A UI close deferred while an image was in hand is delivered after ScanCompleted.
				if (this.pendingUserInterfaceClosed)
				{
					this.pendingUserInterfaceClosed = false;
					this.OnUserInterfaceClosed();
				}
			}

			TwainEnvironment.AddMessage(EncodedStringTable.LoadText278());
		}

		private void OnUserInterfaceClosed()
		{
			TwainEnvironment.AddMessage(EncodedStringTable.LoadText275());
			if (this.inAcquireModalMode == false)
			{
				// While an image is in hand, a UI close is deferred so it cannot overtake the
				// completion notice.
				if (this.eAcquireState == AcquireModalState.ImageAcquired)
					this.pendingUserInterfaceClosed = true;
				else if (UserInterfaceClosed != null)
					UserInterfaceClosed(this, EventArgs.Empty);
			}
			else
			{
				if (this.eAcquireState == AcquireModalState.ImageAcquired)
					this.pendingUserInterfaceClosed = true;
				else
					this.SetAcquireState(AcquireModalState.UserInterfaceClosed);
			}

			TwainEnvironment.AddMessage(EncodedStringTable.LoadText276());
		}
		#endregion

		#region Utils

		private bool SetParentFormEnabled(bool enabled)
		{
			// The parent form is toggled only for a modal UI. The return value is true only when
			// its Enabled state actually changed.
			if (this.bModalUI)
			{
				Form pform = this.equipmentManager.ParentForm;
				if (pform != null && pform.Enabled != enabled)
				{
					pform.Enabled = enabled;
					// When the form is re-enabled, it is brought back to front if another form is
					// active.
					if (enabled && Form.ActiveForm != pform)
						pform.BringToFront();

					return true;
				}
			}
			return false;
		}
		#endregion



		#region Dispose

		/// <summary>
		/// Releases unmanaged and optionally managed resources.
		/// </summary>
		/// <param name="disposing">if set to <c>true</c> then release all resources;
		/// otherwise release only unmanaged resources.</param>
		private void Dispose(bool disposing)
		{
			if (this.isDisposed)
				return;

			// The device is closed before the timer is disposed, so Close can still drain queued
			// callback notices.
			if (this.deviceState != DeviceState.Closed)
				this.Close();

			if (this.callbackTimer != null)
			{
				if (this.callbackTimer.Enabled)
					this.callbackTimer.Stop();

				this.callbackTimer.Dispose();
				this.callbackTimer = null;
			}
			StopMessagePump();

			this.isDisposed = true;

			if (disposing)
			{
				// Finalization is suppressed only on an explicit Dispose. The finalizer path
				// swallows any exception from Close.
				GC.SuppressFinalize(this);
			}
		}
		#endregion
	}
}
