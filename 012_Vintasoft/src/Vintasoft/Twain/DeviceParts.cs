using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Information about a device, taken from its identity.
    /// </summary>
    public sealed class DeviceInfo
    {
        string manufacturer = string.Empty;
        string productFamily = string.Empty;
        string productName = string.Empty;
        string twainVersion = string.Empty;
        string dataSourceVersion = string.Empty;

        internal DeviceInfo()
        {
        }

        public string Manufacturer { get { return manufacturer; } }
        public string ProductFamily { get { return productFamily; } }
        public string ProductName { get { return productName; } }
        public string TwainVersion { get { return twainVersion; } }
        public string DataSourceVersion { get { return dataSourceVersion; } }
        public bool IsTwain2Compatible { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the device is reached through the WIA driver.
        /// </summary>
        public bool IsWIA
        {
            get { return productName.StartsWith("WIA-", StringComparison.Ordinal); }
        }

        internal void SetManufacturer(string value) { manufacturer = value; }
        internal void SetProductFamily(string value) { productFamily = value; }
        internal void SetProductName(string value) { productName = value; }
        internal void SetTwainVersion(string value) { twainVersion = value; }
        internal void SetDataSourceVersion(string value) { dataSourceVersion = value; }
    }

    /// <summary>
    /// List of the devices of the device manager.
    /// </summary>
    public sealed class DeviceCollection : ReadOnlyCollectionBase
    {
        internal DeviceCollection()
        {
        }

        public Device this[int index]
        {
            get { return (Device)InnerList[index]; }
        }

        internal void Add(Device device)
        {
            InnerList.Add(device);
        }

        /// <summary>
        /// Returns the device with the specified product name, or null.
        /// </summary>
        public Device Find(string productName)
        {
            foreach (Device device in InnerList)
            {
                if (device.Info.ProductName == productName)
                    return device;
            }
            return null;
        }
    }

    /// <summary>
    /// Document feeder of a device.
    /// </summary>
    public sealed class DocumentFeeder
    {
        Device device;

        internal DocumentFeeder(Device device)
        {
            this.device = device;
        }
    }

    /// <summary>
    /// Image layout of a device.
    /// </summary>
    public sealed class DeviceImageLayout
    {
        Device device;

        internal DeviceImageLayout(Device device)
        {
            this.device = device;
        }
    }

    /// <summary>
    /// Cameras of a device.
    /// </summary>
    public sealed class DeviceCameraCollection : ReadOnlyCollectionBase
    {
        Device device;

        internal DeviceCameraCollection(Device device)
        {
            this.device = device;
        }
    }

    /// <summary>
    /// Reads capabilities of a device.
    /// </summary>
    internal sealed class CapabilityReader
    {
        Device device;

        internal CapabilityReader(Device device)
        {
            this.device = device;
        }
    }

    /// <summary>
    /// Extended image information to obtain in an image transfer.
    /// </summary>
    public sealed class ExtendedImageInfoCollection : ReadOnlyCollectionBase
    {
    }

    /// <summary>
    /// Writes and reads the extended image information block (TWAIN TW_EXTIMAGEINFO).
    /// </summary>
    internal static class ExtendedInfoMarshaller
    {
        internal static IntPtr ToHandle(ExtendedImageInfoCollection collection)
        {
            IntPtr handle = NativeMemory.Alloc(4);
            Marshal.WriteInt32(handle, collection.Count);
            return handle;
        }

        internal static void FromHandle(IntPtr handle, ExtendedImageInfoCollection collection)
        {
        }
    }

    /// <summary>
    /// Block of the custom data of a source (CAP_CUSTOMDSDATA, TWAIN TW_CUSTOMDSDATA).
    /// </summary>
    internal sealed class CustomDataBuffer : IDisposable
    {
        IntPtr handle;

        internal CustomDataBuffer()
        {
            handle = NativeMemory.Alloc(4 + IntPtr.Size);
            Marshal.WriteInt32(handle, 0);
            Marshal.WriteIntPtr(handle, 4, IntPtr.Zero);
        }

        internal CustomDataBuffer(Stream stream)
        {
            byte[] data = new byte[stream.Length - stream.Position];
            stream.Read(data, 0, data.Length);
            IntPtr block = NativeMemory.Alloc(data.Length);
            Marshal.Copy(data, 0, block, data.Length);
            handle = NativeMemory.Alloc(4 + IntPtr.Size);
            Marshal.WriteInt32(handle, data.Length);
            Marshal.WriteIntPtr(handle, 4, block);
        }

        internal IntPtr GetDataHandle()
        {
            return handle;
        }

        internal void WriteTo(Stream stream)
        {
            int length = Marshal.ReadInt32(handle);
            IntPtr block = Marshal.ReadIntPtr(handle, 4);
            if (length <= 0 || block == IntPtr.Zero)
                return;
            byte[] data = new byte[length];
            Marshal.Copy(block, data, 0, length);
            stream.Write(data, 0, length);
        }

        public void Dispose()
        {
            if (handle == IntPtr.Zero)
                return;
            NativeMemory.Free(Marshal.ReadIntPtr(handle, 4));
            NativeMemory.Free(handle);
            handle = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Hidden window whose handle is the parent window given to the Data Source Manager.
    /// </summary>
    internal sealed class HiddenParentWindow : Form
    {
        DeviceManager deviceManager;

        internal HiddenParentWindow(DeviceManager deviceManager)
        {
            this.deviceManager = deviceManager;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            Size = new System.Drawing.Size(1, 1);
        }
    }
}
