// Stand-in for the TWAIN Data Source Manager (TWAINDSM.dll, entry point DSM_Entry) and one scanner
// driver ("Stub Scanner"). It takes the TWAIN triplets with pointers to the TWAIN structures, as
// the native entry point does, and returns pages that it draws.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace TwainDsm
{
    public static class DataSourceManager
    {
        // TWAIN codes used here
        const ushort Success = 0, Failure = 1, Cancel = 3, DSEvent = 4, NotDSEvent = 5, XferDone = 6, EndOfList = 7;
        const ushort CcSuccess = 0, CcBadCap = 6, CcSeqError = 11, CcCapUnsupported = 13, CcNoDS = 3;
        const uint DgControl = 1, DgImage = 2;
        const ushort DatCapability = 1, DatEvent = 2, DatIdentity = 3, DatParent = 4, DatPendingXfers = 5, DatSetupMemXfer = 6,
            DatStatus = 8, DatUserInterface = 9, DatCallback = 0x10, DatEntryPoint = 0x403,
            DatImageInfo = 0x101, DatImageMemXfer = 0x103, DatImageNativeXfer = 0x104;
        const ushort MsgGet = 1, MsgGetCurrent = 2, MsgGetDefault = 3, MsgGetFirst = 4, MsgGetNext = 5, MsgSet = 6, MsgReset = 7, MsgQuerySupport = 8,
            MsgXferReady = 0x101, MsgOpenDsm = 0x301, MsgCloseDsm = 0x302, MsgOpenDs = 0x401, MsgCloseDs = 0x402, MsgUserSelect = 0x403,
            MsgDisableDs = 0x501, MsgEnableDs = 0x502, MsgProcessEvent = 0x601, MsgEndXfer = 0x701, MsgRegisterCallback = 0x902;
        const ushort TwonArray = 3, TwonEnum = 4, TwonOneValue = 5;
        const ushort TwtyInt32 = 2, TwtyUInt16 = 4, TwtyBool = 6, TwtyFix32 = 7;
        const ushort CapXferCount = 0x0001, ICapCompression = 0x0100, ICapPixelType = 0x0101, ICapUnits = 0x0102, ICapXferMech = 0x0103,
            CapSupportedCaps = 0x1005, CapIndicators = 0x100b, ICapXResolution = 0x1118, ICapYResolution = 0x1119, ICapBitDepth = 0x112b;

        const string ScannerName = "Stub Scanner";

        /// <summary>Number of pages one scan returns.</summary>
        public static int PagesPerScan = 2;
        public const int PageWidth = 240;
        public const int PageHeight = 180;
        const float Resolution = 100f;

        delegate ushort CallbackProc(IntPtr origin, IntPtr destination, uint dg, ushort dat, ushort msg, IntPtr data);

        /// <summary>
        /// All state is static and shared, so only one application and one source work at a time.
        /// The real manager keeps a separate record for each application that opens it.
        /// </summary>
        static int state = 1;
        static ushort condition;
        static uint applicationId;
        static Delegate callback;
        static IntPtr sourceIdentity;
        static bool xferReadyPending;
        static int pendingPages;
        static int pageNumber;
        static int memoryRow;
        static ushort transferMechanism;
        static ushort pixelType = 2;
        static ushort indicators = 1;

        public static ushort DSM_Entry(IntPtr origin, IntPtr destination, uint dg, ushort dat, ushort msg, IntPtr data)
        {
            condition = CcSuccess;
            if (dg == DgControl)
            {
                switch (dat)
                {
                    case DatParent: return Parent(origin, msg);
                    // Nothing is written to the entry-point record here. The real manager fills it
                    // with its memory functions.
                    case DatEntryPoint: return Success;
                    case DatIdentity: return Identity(msg, data);
                    case DatStatus:
                        Marshal.WriteInt16(data, 0, (short)condition);
                        Marshal.WriteInt16(data, 2, 0);
                        return Success;
                }
                if (state < 4)
                    return Fail(CcSeqError);
                switch (dat)
                {
                    case DatCallback:
                        if (msg != MsgRegisterCallback)
                            return Fail(CcBadCap);
                        callback = Marshal.GetDelegateForFunctionPointer(Marshal.ReadIntPtr(data), typeof(CallbackProc));
                        return Success;
                    case DatUserInterface: return UserInterface(origin, msg);
                    case DatEvent: return ProcessEvent(msg, data);
                    case DatCapability: return Capability(msg, data);
                    case DatPendingXfers: return PendingXfers(msg, data);
                    case DatSetupMemXfer:
                        int stride = PageWidth * 3;
                        Marshal.WriteInt32(data, 0, stride);
                        Marshal.WriteInt32(data, 4, stride * 64);
                        Marshal.WriteInt32(data, 8, stride * 16);
                        return Success;
                }
            }
            else if (dg == DgImage && state >= 6)
            {
                switch (dat)
                {
                    case DatImageInfo: return ImageInfo(data);
                    case DatImageNativeXfer: return NativeTransfer(data);
                    case DatImageMemXfer: return MemoryTransfer(data);
                }
            }
            // Triplets not handled above end here with a bad-capability condition. TWAIN names a
            // separate bad-protocol condition for an unknown triplet.
            return Fail(CcBadCap);
        }

        static ushort Fail(ushort code)
        {
            condition = code;
            return Failure;
        }

        static ushort Parent(IntPtr origin, ushort msg)
        {
            if (msg == MsgOpenDsm)
            {
                // The application always gets Id 1 here. The real manager gives each opened
                // application its own Id.
                applicationId = 1;
                Marshal.WriteInt32(origin, 0, (int)applicationId);
                uint groups = (uint)Marshal.ReadInt32(origin, 50);
                Marshal.WriteInt32(origin, 50, (int)(groups | 0x10000000));
                state = 3;
                return Success;
            }
            if (msg == MsgCloseDsm)
            {
                state = 2;
                callback = null;
                return Success;
            }
            return Fail(CcBadCap);
        }

        static void WriteString(IntPtr block, int offset, string text)
        {
            for (int i = 0; i < 34; i++)
                Marshal.WriteByte(block, offset + i, i < text.Length ? (byte)text[i] : (byte)0);
        }

        static void WriteScannerIdentity(IntPtr identity)
        {
            Marshal.WriteInt32(identity, 0, 2);
            Marshal.WriteInt16(identity, 4, 1);
            Marshal.WriteInt16(identity, 6, 0);
            Marshal.WriteInt16(identity, 8, 13);
            Marshal.WriteInt16(identity, 10, 1);
            WriteString(identity, 12, "1.0");
            Marshal.WriteInt16(identity, 46, 2);
            Marshal.WriteInt16(identity, 48, 3);
            Marshal.WriteInt32(identity, 50, (int)(DgControl | DgImage | 0x40000000));
            WriteString(identity, 54, "Stand-in");
            WriteString(identity, 88, "Flatbed");
            WriteString(identity, 122, ScannerName);
        }

        static ushort Identity(ushort msg, IntPtr identity)
        {
            if (state < 3)
                return Fail(CcSeqError);
            switch (msg)
            {
                case MsgGetFirst:
                case MsgGetDefault:
                // User select returns the one scanner without a dialog. The real manager shows a
                // source-selection dialog.
                case MsgUserSelect:
                    WriteScannerIdentity(identity);
                    return Success;
                case MsgGetNext:
                    return EndOfList;
                case MsgOpenDs:
                    if (Marshal.PtrToStringAnsi(new IntPtr(identity.ToInt64() + 122)) != ScannerName)
                        return Fail(CcNoDS);
                    WriteScannerIdentity(identity);
                    if (sourceIdentity == IntPtr.Zero)
                        sourceIdentity = Marshal.AllocHGlobal(156);
                    WriteScannerIdentity(sourceIdentity);
                    transferMechanism = 0;
                    state = 4;
                    return Success;
                case MsgCloseDs:
                    if (state != 4)
                        return Fail(CcSeqError);
                    callback = null;
                    state = 3;
                    return Success;
            }
            return Fail(CcBadCap);
        }

        static ushort UserInterface(IntPtr origin, ushort msg)
        {
            // The ShowUI flag of the user-interface record is never read, so no driver dialog
            // appears whether or not one is asked for.
            if (msg == MsgEnableDs && state == 4)
            {
                state = 5;
                pendingPages = PagesPerScan;
                xferReadyPending = true;
                if (callback != null)
                {
                    xferReadyPending = false;
                    state = 6;
                    CallbackProc proc = callback as CallbackProc;
                    if (proc != null)
                        proc(sourceIdentity, origin, DgControl, 0, MsgXferReady, IntPtr.Zero);
                    else
                        // Mono hands back the application's own delegate for a pointer made from a
                        // managed delegate; it is called with the identity records left out.
                        callback.DynamicInvoke(null, null, DgControl, (ushort)0, MsgXferReady, IntPtr.Zero);
                }
                return Success;
            }
            if (msg == MsgDisableDs && state == 5)
            {
                state = 4;
                return Success;
            }
            return Fail(CcSeqError);
        }

        static ushort ProcessEvent(ushort msg, IntPtr eventRecord)
        {
            if (msg != MsgProcessEvent)
                return Fail(CcBadCap);
            if (state == 5 && xferReadyPending)
            {
                xferReadyPending = false;
                Marshal.WriteInt16(eventRecord, IntPtr.Size, (short)MsgXferReady);
                state = 6;
                return DSEvent;
            }
            Marshal.WriteInt16(eventRecord, IntPtr.Size, 0);
            return NotDSEvent;
        }

        #region Capabilities

        static ushort Capability(ushort msg, IntPtr capability)
        {
            ushort cap = (ushort)Marshal.ReadInt16(capability, 0);
            switch (msg)
            {
                case MsgQuerySupport:
                    if (!IsSupported(cap))
                        return Fail(CcCapUnsupported);
                    // Every supported capability reports the same support flags here. A real
                    // driver reports them per capability.
                    SetOneValue(capability, TwtyInt32, 0x1F);
                    return Success;
                case MsgGet:
                case MsgGetCurrent:
                case MsgGetDefault:
                    return GetCapability(cap, msg, capability);
                case MsgSet:
                    if (state != 4)
                        return Fail(CcSeqError);
                    IntPtr container = Marshal.ReadIntPtr(capability, 4);
                    if ((ushort)Marshal.ReadInt16(capability, 2) != TwonOneValue || container == IntPtr.Zero)
                        return Fail(CcBadCap);
                    ushort value = (ushort)Marshal.ReadInt16(container, 2);
                    switch (cap)
                    {
                        case ICapXferMech:
                            if (value != 0 && value != 2)
                                return Fail(CcBadCap);
                            transferMechanism = value;
                            return Success;
                        case ICapPixelType:
                            if (value > 2)
                                return Fail(CcBadCap);
                            pixelType = value;
                            return Success;
                        case CapIndicators:
                            indicators = value;
                            return Success;
                    }
                    return Fail(CcCapUnsupported);
                case MsgReset:
                    // Reset reports the default but leaves the stored value as it was. In TWAIN,
                    // MSG_RESET also makes the default the current value.
                    return GetCapability(cap, MsgGetDefault, capability);
            }
            return Fail(CcBadCap);
        }

        static readonly ushort[] SupportedCaps = { CapXferCount, ICapCompression, ICapPixelType, ICapUnits, ICapXferMech, CapSupportedCaps, CapIndicators, ICapXResolution, ICapYResolution, ICapBitDepth };

        static bool IsSupported(ushort cap)
        {
            return Array.IndexOf(SupportedCaps, cap) >= 0;
        }

        static ushort GetCapability(ushort cap, ushort msg, IntPtr capability)
        {
            bool current = msg != MsgGet;
            switch (cap)
            {
                case CapSupportedCaps:
                    IntPtr array = Marshal.AllocHGlobal(6 + 2 * SupportedCaps.Length);
                    Marshal.WriteInt16(array, 0, (short)TwtyUInt16);
                    Marshal.WriteInt32(array, 2, SupportedCaps.Length);
                    for (int i = 0; i < SupportedCaps.Length; i++)
                        Marshal.WriteInt16(array, 6 + i * 2, (short)SupportedCaps[i]);
                    SetContainer(capability, TwonArray, array);
                    return Success;
                case CapXferCount:
                    // The transfer count is always reported as 0xFFFF, and MSG_SET refuses it.
                    // TWAIN lets the application set this count to limit the pages.
                    SetOneValue(capability, TwtyUInt16, 0xFFFF);
                    return Success;
                case ICapCompression:
                case ICapUnits:
                    SetOneValue(capability, TwtyUInt16, 0);
                    return Success;
                case ICapXferMech:
                    if (current)
                        SetOneValue(capability, TwtyUInt16, msg == MsgGetDefault ? 0u : transferMechanism);
                    else
                        SetEnum(capability, new ushort[] { 0, 2 }, transferMechanism == 2 ? 1 : 0);
                    return Success;
                case ICapPixelType:
                    if (current)
                        SetOneValue(capability, TwtyUInt16, msg == MsgGetDefault ? 2u : pixelType);
                    else
                        SetEnum(capability, new ushort[] { 0, 1, 2 }, pixelType);
                    return Success;
                case CapIndicators:
                    SetOneValue(capability, TwtyBool, indicators);
                    return Success;
                case ICapXResolution:
                case ICapYResolution:
                    SetOneValue(capability, TwtyFix32, (uint)Resolution);
                    return Success;
                case ICapBitDepth:
                    SetOneValue(capability, TwtyUInt16, BitsPerPixel() == 24 ? 8u : (uint)BitsPerPixel());
                    return Success;
            }
            return Fail(CcCapUnsupported);
        }

        static void SetContainer(IntPtr capability, ushort containerType, IntPtr container)
        {
            Marshal.WriteInt16(capability, 2, (short)containerType);
            Marshal.WriteIntPtr(capability, 4, container);
        }

        static void SetOneValue(IntPtr capability, ushort itemType, uint value)
        {
            IntPtr container = Marshal.AllocHGlobal(6);
            Marshal.WriteInt16(container, 0, (short)itemType);
            Marshal.WriteInt32(container, 2, (int)value);
            SetContainer(capability, TwonOneValue, container);
        }

        static void SetEnum(IntPtr capability, ushort[] values, int currentIndex)
        {
            IntPtr container = Marshal.AllocHGlobal(14 + 2 * values.Length);
            Marshal.WriteInt16(container, 0, (short)TwtyUInt16);
            Marshal.WriteInt32(container, 2, values.Length);
            Marshal.WriteInt32(container, 6, currentIndex);
            Marshal.WriteInt32(container, 10, values.Length - 1);
            for (int i = 0; i < values.Length; i++)
                Marshal.WriteInt16(container, 14 + i * 2, (short)values[i]);
            SetContainer(capability, TwonEnum, container);
        }

        #endregion

        #region Transfer

        static int BitsPerPixel()
        {
            return pixelType == 2 ? 24 : pixelType == 1 ? 8 : 1;
        }

        static ushort PendingXfers(ushort msg, IntPtr pending)
        {
            switch (msg)
            {
                case MsgEndXfer:
                    if (state != 7 && state != 6)
                        return Fail(CcSeqError);
                    pendingPages--;
                    break;
                case MsgReset:
                    pendingPages = 0;
                    break;
                case MsgGet:
                    break;
                default:
                    return Fail(CcBadCap);
            }
            if (state >= 6)
                state = pendingPages > 0 ? 6 : 5;
            Marshal.WriteInt16(pending, 0, (short)pendingPages);
            Marshal.WriteInt32(pending, 2, 0);
            return Success;
        }

        static ushort ImageInfo(IntPtr info)
        {
            int bits = BitsPerPixel();
            Marshal.WriteInt32(info, 0, (int)Resolution);
            Marshal.WriteInt32(info, 4, (int)Resolution);
            Marshal.WriteInt32(info, 8, PageWidth);
            Marshal.WriteInt32(info, 12, PageHeight);
            Marshal.WriteInt16(info, 16, (short)(bits == 24 ? 3 : 1));
            for (int i = 0; i < 8; i++)
                Marshal.WriteInt16(info, 18 + i * 2, (short)(i < (bits == 24 ? 3 : 1) ? (bits == 24 ? 8 : bits) : 0));
            Marshal.WriteInt16(info, 34, (short)bits);
            Marshal.WriteInt16(info, 36, 1);
            Marshal.WriteInt16(info, 38, (short)pixelType);
            Marshal.WriteInt16(info, 40, 0);
            return Success;
        }

        /// <summary>
        /// Draws page n: a white sheet with a dark strip along the left edge, lines of "text"
        /// tilted by 3 degrees and a few isolated specks.
        /// </summary>
        public static Bitmap DrawPage(int n)
        {
            Bitmap page = new Bitmap(PageWidth, PageHeight, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, 0, 0, 12, PageHeight);
                g.TranslateTransform(PageWidth / 2, PageHeight / 2);
                g.RotateTransform(3);
                for (int i = 0; i < 5; i++)
                    g.FillRectangle(Brushes.Black, -80, -60 + i * 25 + n * 2, 160, 6);
                g.ResetTransform();
            }
            page.SetPixel(200, 10, Color.Black);
            page.SetPixel(30, 170, Color.Black);
            page.SetPixel(225, 160, Color.Black);
            return page;
        }

        /// <summary>
        /// The pixels of the current page, top-down rows padded to 4 bytes: RGB for 24 bits, the
        /// brightness for 8 bits, set bits for white in 1 bit.
        /// </summary>
        static byte[] PageRows(out int stride, bool bgr)
        {
            int bits = BitsPerPixel();
            stride = ((PageWidth * bits + 31) / 32) * 4;
            byte[] rows = new byte[stride * PageHeight];
            using (Bitmap page = DrawPage(pageNumber))
            {
                for (int y = 0; y < PageHeight; y++)
                {
                    for (int x = 0; x < PageWidth; x++)
                    {
                        Color c = page.GetPixel(x, y);
                        int gray = (c.R * 30 + c.G * 59 + c.B * 11) / 100;
                        if (bits == 24)
                        {
                            rows[y * stride + x * 3] = bgr ? c.B : c.R;
                            rows[y * stride + x * 3 + 1] = c.G;
                            rows[y * stride + x * 3 + 2] = bgr ? c.R : c.B;
                        }
                        else if (bits == 8)
                            rows[y * stride + x] = (byte)gray;
                        else if (gray >= 128)
                            rows[y * stride + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
            }
            return rows;
        }

        static ushort NativeTransfer(IntPtr handleSlot)
        {
            if (state != 6)
                return Fail(CcSeqError);
            int stride;
            byte[] rows = PageRows(out stride, true);
            int bits = BitsPerPixel();
            int paletteSize = bits <= 8 ? (1 << bits) : 0;
            IntPtr dib = Marshal.AllocHGlobal(40 + paletteSize * 4 + rows.Length);
            Marshal.WriteInt32(dib, 0, 40);
            Marshal.WriteInt32(dib, 4, PageWidth);
            Marshal.WriteInt32(dib, 8, PageHeight);
            Marshal.WriteInt16(dib, 12, 1);
            Marshal.WriteInt16(dib, 14, (short)bits);
            Marshal.WriteInt32(dib, 16, 0);
            Marshal.WriteInt32(dib, 20, rows.Length);
            int pixelsPerMeter = (int)(Resolution / 0.0254f);
            Marshal.WriteInt32(dib, 24, pixelsPerMeter);
            Marshal.WriteInt32(dib, 28, pixelsPerMeter);
            Marshal.WriteInt32(dib, 32, paletteSize);
            Marshal.WriteInt32(dib, 36, 0);
            for (int i = 0; i < paletteSize; i++)
            {
                byte level = (byte)(i * 255 / (paletteSize - 1));
                Marshal.WriteInt32(dib, 40 + i * 4, level | (level << 8) | (level << 16));
            }
            int pixels = 40 + paletteSize * 4;
            // DIB rows are stored bottom-up
            for (int y = 0; y < PageHeight; y++)
                Marshal.Copy(rows, y * stride, new IntPtr(dib.ToInt64() + pixels + (PageHeight - 1 - y) * stride), stride);
            Marshal.WriteIntPtr(handleSlot, dib);
            pageNumber++;
            state = 7;
            return XferDone;
        }

        static ushort MemoryTransfer(IntPtr transfer)
        {
            if (state != 6 && state != 7)
                return Fail(CcSeqError);
            if (state == 6)
                memoryRow = 0;
            state = 7;
            int stride;
            byte[] rows = PageRows(out stride, false);
            int bytesPerRow = (PageWidth * BitsPerPixel() + 7) / 8;
            uint length = (uint)Marshal.ReadInt32(transfer, 30);
            IntPtr memory = Marshal.ReadIntPtr(transfer, 34);
            int count = Math.Min((int)(length / bytesPerRow), PageHeight - memoryRow);
            if (count <= 0)
                return Fail(CcBadCap);
            for (int i = 0; i < count; i++)
                Marshal.Copy(rows, (memoryRow + i) * stride, new IntPtr(memory.ToInt64() + i * bytesPerRow), bytesPerRow);
            Marshal.WriteInt16(transfer, 0, 0);
            Marshal.WriteInt32(transfer, 2, bytesPerRow);
            Marshal.WriteInt32(transfer, 6, PageWidth);
            Marshal.WriteInt32(transfer, 10, count);
            Marshal.WriteInt32(transfer, 14, 0);
            Marshal.WriteInt32(transfer, 18, memoryRow);
            Marshal.WriteInt32(transfer, 22, bytesPerRow * count);
            memoryRow += count;
            if (memoryRow < PageHeight)
                return Success;
            pageNumber++;
            return XferDone;
        }

        #endregion
    }
}
