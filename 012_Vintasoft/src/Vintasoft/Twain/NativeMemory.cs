using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Memory and entry point of the TWAIN Data Source Manager. The manager library that
    /// DeviceManager loads from its path (TwainDllPath) is bound here; its DSM_Entry takes the
    /// TWAIN triplet with pointers to the marshalled structures, as the native entry point does.
    /// Memory handles are fixed blocks of the process heap, so a lock returns the block itself.
    /// </summary>
    internal static class NativeMemory
    {
        /// <summary>
        /// DSM_Entry(pOrigin, pDest, DG, DAT, MSG, pData).
        /// </summary>
        internal delegate ushort DsmEntryProc(IntPtr origin, IntPtr destination, uint dg, ushort dat, ushort msg, IntPtr data);

        internal static readonly object DsmLocker = new object();
        internal static readonly object Dsm2Locker = new object();

        static DsmEntryProc entryProc;

        #region Library

        /// <summary>
        /// Loads the manager library and binds its DSM_Entry. Returns IntPtr.Zero when the file holds no entry point.
        /// </summary>
        internal static IntPtr LoadLibrary(string path)
        {
            try
            {
                // These catches handle only a bad image or an IO error (a missing file included)
                // and return IntPtr.Zero; any other exception propagates.
                Assembly library = Assembly.LoadFrom(path);
                foreach (Type type in library.GetExportedTypes())
                {
                    MethodInfo method = type.GetMethod("DSM_Entry", BindingFlags.Public | BindingFlags.Static);
                    if (method == null)
                        continue;
                    // Because throwOnBindFailure is false, a DSM_Entry with another signature
                    // gives null and is skipped.
                    DsmEntryProc proc = (DsmEntryProc)Delegate.CreateDelegate(typeof(DsmEntryProc), method, false);
                    if (proc == null)
                        continue;
                    // Only the last library loaded is called; loading another one replaces this
                    // entry point. The handle keeps the delegate alive until FreeLibrary.
                    entryProc = proc;
                    return GCHandle.ToIntPtr(GCHandle.Alloc(proc));
                }
            }
            catch (BadImageFormatException)
            {
            }
            catch (System.IO.IOException)
            {
            }
            return IntPtr.Zero;
        }

        internal static bool FreeLibrary(IntPtr module)
        {
            if (module == IntPtr.Zero)
                return false;
            GCHandle handle = GCHandle.FromIntPtr(module);
            // The entry point is cleared only when the handle freed is the current one; freeing an
            // older handle leaves it in place.
            if (handle.Target == (object)entryProc)
                entryProc = null;
            handle.Free();
            return true;
        }

        #endregion

        #region Entry

        internal static ReturnCode DsmEntry(DeviceIdentity origin, object destination, DataGroup dg, DataArgumentType dat, CapabilityOperation msg, object data)
        {
            return Call(origin, destination, dg, dat, msg, data);
        }

        internal static ReturnCode Dsm2Entry(DeviceIdentity origin, object destination, DataGroup dg, DataArgumentType dat, CapabilityOperation msg, object data)
        {
            return Call(origin, destination, dg, dat, msg, data);
        }

        internal static ReturnCode DsmEntry<T>(DeviceIdentity origin, object destination, DataGroup dg, DataArgumentType dat, CapabilityOperation msg, ref T data)
            where T : struct
        {
            return CallRef(origin, destination, dg, dat, msg, ref data);
        }

        internal static ReturnCode Dsm2Entry<T>(DeviceIdentity origin, object destination, DataGroup dg, DataArgumentType dat, CapabilityOperation msg, ref T data)
            where T : struct
        {
            return CallRef(origin, destination, dg, dat, msg, ref data);
        }

        static ReturnCode CallRef<T>(DeviceIdentity origin, object destination, DataGroup dg, DataArgumentType dat, CapabilityOperation msg, ref T data)
            where T : struct
        {
            // An IntPtr is written as a bare pointer value rather than marshalled as a structure.
            int size = typeof(T) == typeof(IntPtr) ? IntPtr.Size : Marshal.SizeOf(typeof(T));
            IntPtr pData = Marshal.AllocHGlobal(size);
            try
            {
                if (typeof(T) == typeof(IntPtr))
                    Marshal.WriteIntPtr(pData, (IntPtr)(object)data);
                else
                    Marshal.StructureToPtr(data, pData, false);

                // pData goes through as an IntPtr, so Call neither copies it back nor frees it;
                // the finally below frees it even if the call throws.
                ReturnCode result = Call(origin, destination, dg, dat, msg, pData);

                // the manager writes nothing back into a callback registration
                if (dat != DataArgumentType.Callback)
                {
                    if (typeof(T) == typeof(IntPtr))
                        data = (T)(object)Marshal.ReadIntPtr(pData);
                    else
                        data = (T)Marshal.PtrToStructure(pData, typeof(T));
                }
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(pData);
            }
        }

        static ReturnCode Call(DeviceIdentity origin, object destination, DataGroup dg, DataArgumentType dat, CapabilityOperation msg, object data)
        {
            DsmEntryProc proc = entryProc;
            // With no library bound, this returns Failure without marshalling anything.
            if (proc == null)
                return ReturnCode.Failure;

            IntPtr pOrigin = ToPointer(origin);
            // An IntPtr argument is passed through as it is and stays owned by the caller.
            // Anything else is copied into a new block that is freed below.
            IntPtr pDestination = destination is IntPtr ? (IntPtr)destination : ToPointer(destination);
            IntPtr pData = data is IntPtr ? (IntPtr)data : ToPointer(data);
            try
            {
                ReturnCode result = (ReturnCode)proc(pOrigin, pDestination, (uint)dg, (ushort)dat, (ushort)msg, pData);
                // Writes made by the manager reach the caller only through this copy-back.
                // PtrToStructure(IntPtr, object) accepts only classes with sequential or explicit
                // layout, not boxed structs.
                FromPointer(pOrigin, origin);
                if (!(destination is IntPtr))
                    FromPointer(pDestination, destination);
                if (!(data is IntPtr))
                    FromPointer(pData, data);
                return result;
            }
            finally
            {
                // Null arguments become IntPtr.Zero, and freeing IntPtr.Zero does nothing.
                Marshal.FreeHGlobal(pOrigin);
                if (!(destination is IntPtr))
                    Marshal.FreeHGlobal(pDestination);
                if (!(data is IntPtr))
                    Marshal.FreeHGlobal(pData);
            }
        }

        static IntPtr ToPointer(object structure)
        {
            if (structure == null)
                return IntPtr.Zero;
            IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf(structure));
            // The block is new and uninitialized, so there is no old content to free; that is why
            // the last argument is false.
            Marshal.StructureToPtr(structure, pointer, false);
            return pointer;
        }

        static void FromPointer(IntPtr pointer, object structure)
        {
            if (pointer != IntPtr.Zero && structure != null)
                Marshal.PtrToStructure(pointer, structure);
        }

        #endregion

        #region Memory

        internal static IntPtr Alloc(int size)
        {
            return Marshal.AllocHGlobal(size);
        }

        internal static void Free(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
                Marshal.FreeHGlobal(handle);
        }

        internal static IntPtr GlobalLock(IntPtr handle)
        {
            return handle;
        }

        internal static bool GlobalUnlock(IntPtr handle)
        {
            // A non-zero handle is the only condition checked; nothing tracks locking.
            return handle != IntPtr.Zero;
        }

        internal static IntPtr Lock(IntPtr handle)
        {
            return GlobalLock(handle);
        }

        internal static bool Unlock(IntPtr handle)
        {
            return GlobalUnlock(handle);
        }

        #endregion

        #region Messages

        /// <summary>
        /// Cursor position of the current message: X in the low and Y in the high 16 bits.
        /// </summary>
        internal static int GetMessagePosition()
        {
            System.Drawing.Point position = Control.MousePosition;
            // For example, X=100 and Y=50 give 50*65536+100 = 3276900. A negative X keeps its
            // two's-complement low 16 bits, and a negative Y makes the result negative.
            return (position.Y << 16) | (position.X & 0xFFFF);
        }

        internal static int GetMessageTime()
        {
            // Milliseconds since system start; the value wraps to negative after about 24.9 days.
            return Environment.TickCount;
        }

        #endregion
    }
}
