using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Arguments of the DeviceManager.StateChanged event.
    /// </summary>
    public sealed class DeviceManagerStateChangedEventArgs : EventArgs
    {
        DeviceManagerState newState;
        DeviceManagerState oldState;

        /// <summary>
        /// The new state comes first and the old state second; swapping them at a call site still
        /// compiles, because both arguments have the same type.
        /// </summary>
        internal DeviceManagerStateChangedEventArgs(DeviceManagerState newState, DeviceManagerState oldState)
        {
            this.newState = newState;
            this.oldState = oldState;
        }

        public DeviceManagerState NewState { get { return newState; } }
        public DeviceManagerState OldState { get { return oldState; } }
    }

    /// <summary>
    /// Arguments of the Device.StateChanged event.
    /// </summary>
    public sealed class DeviceStateChangedEventArgs : EventArgs
    {
        DeviceState newState;
        DeviceState oldState;

        /// <summary>
        /// Same argument order as the device manager arguments: the new state first, then the old
        /// state.
        /// </summary>
        internal DeviceStateChangedEventArgs(DeviceState newState, DeviceState oldState)
        {
            this.newState = newState;
            this.oldState = oldState;
        }

        public DeviceState NewState { get { return newState; } }
        public DeviceState OldState { get { return oldState; } }
    }

    /// <summary>
    /// Arguments of the DeviceManager.OpenedDeviceChanging and OpenedDeviceChanged events.
    /// </summary>
    public sealed class OpenedDeviceChangedEventArgs : EventArgs
    {
        Device device;

        internal OpenedDeviceChangedEventArgs(Device device)
        {
            this.device = device;
        }

        public Device Device { get { return device; } }
    }

    /// <summary>
    /// Arguments of the Device.ImageAcquiring event.
    /// </summary>
    public sealed class ImageAcquiringEventArgs : EventArgs
    {
        ImageInfo imageInfo;

        internal ImageAcquiringEventArgs(ImageInfo imageInfo)
        {
            this.imageInfo = imageInfo;
        }

        public ImageInfo ImageInfo { get { return imageInfo; } }
        /// <summary>
        /// Until a handler sets them, Cancel is false, FileFormat is the enum's zero value and
        /// Filename is null.
        /// </summary>
        public bool Cancel { get; set; }
        public TwainImageFileFormat FileFormat { get; set; }
        public string Filename { get; set; }
    }

    /// <summary>
    /// Arguments of the Device.ImageAcquiringProgress event.
    /// </summary>
    public sealed class ImageAcquiringProgressEventArgs : EventArgs
    {
        int progress;

        internal ImageAcquiringProgressEventArgs(int progress)
        {
            this.progress = progress;
        }

        /// <summary>
        /// Progress is stored as given, with no range check.
        /// </summary>
        public int Progress { get { return progress; } }
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Arguments of the Device.ImageAcquired event.
    /// </summary>
    public sealed class ImageAcquiredEventArgs : EventArgs
    {
        AcquiredImage image;
        string filename;
        int pendingImages;
        bool isEndOfJob;

        /// <summary>
        /// The pending count and the end-of-job flag come in separately, and nothing here makes
        /// them agree.
        /// </summary>
        internal ImageAcquiredEventArgs(AcquiredImage image, string filename, int pendingImages, bool isEndOfJob)
        {
            this.image = image;
            this.filename = filename;
            this.pendingImages = pendingImages;
            this.isEndOfJob = isEndOfJob;
        }

        public AcquiredImage Image { get { return image; } }
        public string Filename { get { return filename; } }
        public int PendingImages { get { return pendingImages; } }
        public bool IsEndOfJob { get { return isEndOfJob; } }
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Arguments of the Device.ScanFailed event.
    /// </summary>
    public sealed class ScanFailedEventArgs : EventArgs
    {
        string errorString;

        internal ScanFailedEventArgs(string errorString)
        {
            this.errorString = errorString;
        }

        public string ErrorString { get { return errorString; } }
    }
}
