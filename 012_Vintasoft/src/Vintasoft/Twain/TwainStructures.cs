using System;
using System.Runtime.InteropServices;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Version of a product (TWAIN TW_VERSION).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal struct ProductVersion
    {
        public ushort MajorNum;
        public ushort MinorNum;
        public ushort Language;
        public ushort Country;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        public string Info;
    }

    /// <summary>
    /// Identity of an application or a source (TWAIN TW_IDENTITY).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal class DeviceIdentity
    {
        public uint Id;
        public ProductVersion Version;
        public ushort ProtocolMajor;
        public ushort ProtocolMinor;
        public uint SupportedGroups;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        public string Manufacturer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        public string ProductFamily;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        public string ProductName;

        public override string ToString()
        {
            return string.Format("{0} ({1}, {2}), Id {3}, TWAIN {4}.{5}", ProductName, Manufacturer, ProductFamily, Id, ProtocolMajor, ProtocolMinor);
        }
    }

    /// <summary>
    /// Fixed-point number: signed whole part and unsigned fraction of 1/65536 (TWAIN TW_FIX32).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class Fix32
    {
        public short Whole;
        public ushort Frac;

        public Fix32()
        {
        }

        public Fix32(float value)
        {
            int fixedValue = (int)Math.Round(value * 65536.0);
            Whole = (short)(fixedValue >> 16);
            Frac = (ushort)(fixedValue & 0xFFFF);
        }

        public Fix32(short whole, ushort frac)
        {
            Whole = whole;
            Frac = frac;
        }

        public float ToFloat()
        {
            return Whole + Frac / 65536f;
        }

        public override string ToString()
        {
            return ToFloat().ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Four fixed-point numbers of a native frame (TWAIN TW_FRAME).
    /// </summary>
    internal class FrameValue
    {
        public Fix32 Left = new Fix32();
        public Fix32 Top = new Fix32();
        public Fix32 Right = new Fix32();
        public Fix32 Bottom = new Fix32();

        public FrameValue()
        {
        }

        public FrameValue(System.Drawing.RectangleF value)
        {
            Left = new Fix32(value.Left);
            Top = new Fix32(value.Top);
            Right = new Fix32(value.Right);
            Bottom = new Fix32(value.Bottom);
        }
    }

    /// <summary>
    /// A rectangle in the device units, as four fixed-point numbers.
    /// </summary>
    public struct Frame
    {
        Fix32 left;
        Fix32 top;
        Fix32 right;
        Fix32 bottom;

        public Frame(Fix32 left, Fix32 top, Fix32 right, Fix32 bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        internal Frame(FrameValue value)
            : this(value.Left, value.Top, value.Right, value.Bottom)
        {
        }

        public Fix32 Left { get { return left; } }
        public Fix32 Top { get { return top; } }
        public Fix32 Right { get { return right; } }
        public Fix32 Bottom { get { return bottom; } }

        public override string ToString()
        {
            return string.Format("({0}; {1}; {2}; {3})", left, top, right, bottom);
        }
    }

    /// <summary>
    /// Header of a one-value container (TWAIN TW_ONEVALUE).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class OneValueHeader
    {
        public short ItemType;
        public uint Item;

        public OneValueHeader(short itemType)
        {
            ItemType = itemType;
        }
    }

    /// <summary>
    /// Header of an array container (TWAIN TW_ARRAY without the items).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class ArrayValueHeader
    {
        public short ItemType;
        public int NumberOfItems;

        public ArrayValueHeader(short itemType)
        {
            ItemType = itemType;
        }
    }

    /// <summary>
    /// Header of an enumeration container (TWAIN TW_ENUMERATION without the items).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class EnumValueHeader
    {
        public short ItemType;
        public int NumberOfItems;
        public int CurrentIndex;
        public int DefaultIndex;

        public EnumValueHeader(short itemType)
        {
            ItemType = itemType;
        }
    }

    /// <summary>
    /// Range container (TWAIN TW_RANGE).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class RangeValueHeader
    {
        public short ItemType;
        public int MinValue;
        public int MaxValue;
        public int StepSize;
        public int DefaultValue;
        public int CurrentValue;

        public RangeValueHeader(short itemType)
        {
            ItemType = itemType;
        }
    }

    /// <summary>
    /// A capability request (TWAIN TW_CAPABILITY). The container is allocated with NativeMemory and freed on Dispose.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class CapabilityInfo : IDisposable
    {
        public ushort Cap;
        public ushort ConType;
        public IntPtr hContainer;

        public CapabilityInfo(ushort cap, TwainValueContainerType containerType)
        {
            Cap = cap;
            ConType = (ushort)containerType;
        }

        /// <summary>
        /// Puts one value into a new one-value container.
        /// </summary>
        public void SetValue(TwainValueType itemType, object value)
        {
            FreeContainer();
            ConType = (ushort)TwainValueContainerType.OneValue;
            int size = 2 + 4;
            if (value is FrameValue)
                size = 2 + 16;
            hContainer = NativeMemory.Alloc(size);
            Marshal.WriteInt16(hContainer, (short)itemType);
            IntPtr item = new IntPtr(hContainer.ToInt64() + 2);
            Marshal.WriteInt32(item, 0);
            if (value is FrameValue)
            {
                FrameValue frame = (FrameValue)value;
                Marshal.StructureToPtr(frame.Left, item, false);
                Marshal.StructureToPtr(frame.Top, new IntPtr(item.ToInt64() + 4), false);
                Marshal.StructureToPtr(frame.Right, new IntPtr(item.ToInt64() + 8), false);
                Marshal.StructureToPtr(frame.Bottom, new IntPtr(item.ToInt64() + 12), false);
            }
            else if (value is Fix32)
                Marshal.StructureToPtr(value, item, false);
            else if (value is bool)
                Marshal.WriteInt16(item, (short)((bool)value ? 1 : 0));
            else if (value is sbyte)
                Marshal.WriteByte(item, (byte)(sbyte)value);
            else if (value is byte)
                Marshal.WriteByte(item, (byte)value);
            else if (value is short || value is ushort)
                Marshal.WriteInt16(item, unchecked((short)Convert.ToInt32(value)));
            else
                Marshal.WriteInt32(item, unchecked((int)Convert.ToInt64(value)));
        }

        void FreeContainer()
        {
            if (hContainer != IntPtr.Zero)
            {
                NativeMemory.Free(hContainer);
                hContainer = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            FreeContainer();
        }
    }

    /// <summary>
    /// User interface request (TWAIN TW_USERINTERFACE).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class UserInterfaceInfo
    {
        public ushort ShowUI;
        public ushort ModalUI;
        public IntPtr ParentHandle;
    }

    /// <summary>
    /// Status of a source or of the manager (TWAIN TW_STATUS).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class DeviceStatusInfo
    {
        public ushort Condition;
        public ushort Reserved;

        public ConditionCode ConditionCode
        {
            get { return (ConditionCode)(short)Condition; }
        }
    }

    /// <summary>
    /// Pending transfers (TWAIN TW_PENDINGXFERS).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class PendingTransfers
    {
        public short Count;
        public uint EndOfJob;

        public override string ToString()
        {
            return string.Format("Count={0}, EndOfJob={1}", Count, EndOfJob);
        }
    }

    /// <summary>
    /// Description of the image to transfer (TWAIN TW_IMAGEINFO).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class ImageInfoBuffer
    {
        int xResolution;
        int yResolution;
        public int ImageWidth;
        public int ImageLength;
        public short SamplesPerPixel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public short[] BitsPerSample = new short[8];
        public short BitsPerPixel;
        public ushort Planar;
        public short PixelType;
        public ushort Compression;

        public Fix32 XResolution
        {
            get { return new Fix32((short)(xResolution & 0xFFFF), (ushort)(xResolution >> 16)); }
        }

        public Fix32 YResolution
        {
            get { return new Fix32((short)(yResolution & 0xFFFF), (ushort)(yResolution >> 16)); }
        }
    }

    /// <summary>
    /// Buffer sizes of a memory transfer (TWAIN TW_SETUPMEMXFER).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class ImageMemoryInfo
    {
        public uint MinBufSize;
        public uint MaxBufSize;
        public uint Preferred;

        public override string ToString()
        {
            return string.Format("Min={0}, Max={1}, Preferred={2}", MinBufSize, MaxBufSize, Preferred);
        }
    }

    /// <summary>
    /// One strip of a memory transfer (TWAIN TW_IMAGEMEMXFER with its TW_MEMORY).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct ImageNativeTransferInfo
    {
        public ushort Compression;
        public uint BytesPerRow;
        public uint Columns;
        public uint Rows;
        public uint XOffset;
        public uint YOffset;
        public uint BytesWritten;
        public uint MemoryFlags;
        public uint MemoryLength;
        public IntPtr MemoryHandle;
    }

    /// <summary>
    /// File of a file transfer (TWAIN TW_SETUPFILEXFER).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal class FileTransferInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string FileName;
        public ushort Format;
        public short VRefNum;
    }

    /// <summary>
    /// Palette of an 8-bit image (TWAIN TW_PALETTE8).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class PaletteData
    {
        public ushort NumColors;
        public ushort PaletteType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public PaletteElement[] Colors = new PaletteElement[256];
    }

    /// <summary>
    /// One palette entry (TWAIN TW_ELEMENT8).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PaletteElement
    {
        public byte Index;
        public byte Channel1;
        public byte Channel2;
        public byte Channel3;
    }

    /// <summary>
    /// A window message passed to the source (TWAIN TW_EVENT).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct EventInfo
    {
        public IntPtr EventPointer;
        public ushort Message;
    }

    /// <summary>
    /// A window message (Windows MSG).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TwainEventMessage
    {
        public IntPtr HWnd;
        public int Message;
        public IntPtr WParam;
        public IntPtr LParam;
        public int Time;
        public int X;
        public int Y;
    }

    /// <summary>
    /// Callback that the manager calls with messages of the source.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate ushort TwainCallbackDelegate(DeviceIdentity origin, DeviceIdentity destination, uint dg, ushort dataArgumentType, ushort msg, IntPtr data);

    /// <summary>
    /// Callback registration (TWAIN TW_CALLBACK).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct CallbackInfo
    {
        public TwainCallbackDelegate CallbackProc;
        public uint RefCon;
        public short Message;
    }

    /// <summary>
    /// Entry points of the manager (TWAIN TW_ENTRYPOINT).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class CustomEventInfo
    {
        public uint Size = (uint)(4 + 5 * IntPtr.Size);
        public IntPtr DsmEntry;
        public IntPtr MemAllocate;
        public IntPtr MemFree;
        public IntPtr MemLock;
        public IntPtr MemUnlock;
    }

    /// <summary>
    /// Image layout request (TWAIN TW_IMAGELAYOUT).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class DsDataRequest
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
        public uint DocumentNumber;
        public uint PageNumber;
        public uint FrameNumber;
    }

    /// <summary>
    /// File system request (TWAIN TW_FILESYSTEM, the leading fields).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal struct DsRefRequest
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string InputName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string OutputName;
        public IntPtr Context;
    }
}
