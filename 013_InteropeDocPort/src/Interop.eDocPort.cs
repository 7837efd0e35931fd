/*
 * Bridges a COM component's connection-point events and coclasses into .NET. The event provider
 * holds the COM container only through a weak reference. The first handler added finds the
 * connection point through Init, and each added delegate gets its own sink helper, registered with
 * Advise and kept in a shared list with its cookie. When the COM source fires start or end, it
 * calls the helper, which invokes its delegate if set. Removing a handler unadvises its helper,
 * and removing the last one releases the connection point so the next add starts over. The coclass
 * wrappers declare only runtime-implemented externs dispatched by DispId.
 */
namespace Interop.eDocPort {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sink object handed to IConnectionPoint.Advise; the provider sets exactly one of its two
    /// delegate fields, so one helper serves one handler of one event.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class IPortEvents_SinkHelper : IPortEvents {
        /// <summary>
        /// Null when this helper was registered for the end event, which makes OnStartDocPort a
        /// no-op for it.
        /// </summary>
        public IPortEvents_OnStartDocPortEventHandler m_OnStartDocPortDelegate;
        public IPortEvents_OnEndDocPortEventHandler m_OnEndDocPortDelegate;
        /// <summary>
        /// Cookie returned by Advise for this helper; remove passes it to Unadvise to disconnect
        /// exactly this sink, and it stays 0 if Advise never succeeded.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Called by the COM source through the connection point; the null check matters because
        /// every advised helper, including those holding only an end delegate, receives start
        /// calls.
        /// </summary>
        public void OnStartDocPort() {
            if ((this.m_OnStartDocPortDelegate != null)) {
                this.m_OnStartDocPortDelegate();
            }
        }

        /// <summary>
        /// Same pattern as OnStartDocPort: helpers added for the start event have no end delegate
        /// and ignore this call.
        /// </summary>
        public void OnEndDocPort() {
            if ((this.m_OnEndDocPortDelegate != null)) {
                this.m_OnEndDocPortDelegate();
            }
        }

        /// <summary>
        /// Internal, so helpers are created only by the provider in this assembly; the fields are
        /// reset explicitly before Advise assigns the real cookie.
        /// </summary>
        internal IPortEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnStartDocPortDelegate = null;
            this.m_OnEndDocPortDelegate = null;
        }
    }

    internal sealed partial class IPortEvents_EventProvider : IPortEvents_Event, IDisposable {
        /// <summary>
        /// Weak, so the provider does not keep the COM container alive; Init reads Target each time
        /// it needs to locate the connection point.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Helpers for both events share this list; it is null before the first Init and again
        /// after the last helper is removed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null doubles as the "not initialized" flag that the add methods test before calling
        /// Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Must run under the provider's lock; it replaces the helper list with a new empty one,
        /// which is only correct because callers invoke it solely while m_ConnectionPoint is null.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmpConnectionPoint = null;
            Guid tmpIID;
            // The 16 bytes form the IID of the event source interface; FindConnectionPoint takes
            // it by ref and returns the matching connection point of the container.
            tmpIID = new Guid(new byte[] {
                        86,
                        55,
                        19,
                        148,
                        219,
                        57,
                        11,
                        67,
                        154,
                        127,
                        200,
                        253,
                        116,
                        96,
                        59,
                        186});
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            // Stored before the list is created, so callers can treat a non-null connection point
            // as meaning Init has completed.
            this.m_ConnectionPoint = tmpConnectionPoint;
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each call advises a fresh helper, so adding the same delegate twice creates two
        /// connections and the handler runs twice per event until both are removed.
        /// </summary>
        public void add_OnStartDocPort(IPortEvents_OnStartDocPortEventHandler newDelegate) {
            IPortEvents_SinkHelper tmpSinkHelper;
            int tmpCookie;
            try {
                // Locking on this serializes every add and remove, so the list, the connection
                // point and the re-initialization after a last removal cannot interleave.
                System.Threading.Monitor.Enter(this);
                // Covers both the very first subscription and any subscription after the last
                // handler was removed and the state was reset.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new IPortEvents_SinkHelper();
                tmpCookie = 0;
                // Advise runs before the helper is stored; if it throws, the helper is never added
                // to the list, so the list holds only helpers that were advised.
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                // The delegate is set after Advise, so an event raised in between reaches a helper
                // whose delegate is still null and is skipped by the null check.
                tmpSinkHelper.m_OnStartDocPortDelegate = newDelegate;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Performs a linear search and removes only the first helper whose start delegate equals
        /// oldDelegate under Delegate.Equals; with no match or a null list it does nothing.
        /// </summary>
        public void remove_OnStartDocPort(IPortEvents_OnStartDocPortEventHandler oldDelegate) {
            try {
                System.Threading.Monitor.Enter(this);
                if ((this.m_aEventSinkHelpers != null)) {
                    // The count is captured before removal; this is sound because the loop returns
                    // immediately after RemoveAt, so the shifted indexes are never read.
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < tmpCount); i = (i + 1)) {
                        IPortEvents_SinkHelper tmpSinkHelper = ((IPortEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        // Helpers registered for the end event hold a null start delegate, so this
                        // method can never remove an end-event subscription.
                        if ((((tmpSinkHelper.m_OnStartDocPortDelegate != null)
                                    && tmpSinkHelper.m_OnStartDocPortDelegate.Equals(oldDelegate)) 
                                    == true)) {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            // Disconnects the sink with the cookie stored when it was advised.
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // A count of 1 means the list held only this helper and is now empty.
                            // For example, after two adds the first remove sees 2 and keeps the
                            // connection point, while the second sees 1 and releases it, then
                            // resets both fields so the next add calls Init again.
                            if ((tmpCount == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors add_OnStartDocPort but fills the end delegate; helpers for both events go into
        /// the same list under the same lock.
        /// </summary>
        public void add_OnEndDocPort(IPortEvents_OnEndDocPortEventHandler newDelegate) {
            IPortEvents_SinkHelper tmpSinkHelper;
            int tmpCookie;
            try {
                System.Threading.Monitor.Enter(this);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new IPortEvents_SinkHelper();
                tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnEndDocPortDelegate = newDelegate;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_OnStartDocPort, matching only helpers whose end delegate equals
        /// oldDelegate.
        /// </summary>
        public void remove_OnEndDocPort(IPortEvents_OnEndDocPortEventHandler oldDelegate) {
            try {
                System.Threading.Monitor.Enter(this);
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < tmpCount); i = (i + 1)) {
                        IPortEvents_SinkHelper tmpSinkHelper = ((IPortEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if ((((tmpSinkHelper.m_OnEndDocPortDelegate != null)
                                    && tmpSinkHelper.m_OnEndDocPortDelegate.Equals(oldDelegate)) 
                                    == true)) {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // The list is shared by both events, so the connection point survives
                            // as long as a handler of either event remains.
                            if ((tmpCount == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The cast fails with InvalidCastException unless container implements
        /// IConnectionPointContainer; no connection is made until the first handler is added.
        /// </summary>
        public IPortEvents_EventProvider(object container) {
            this.m_wkConnectionPointContainer = new WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container)), false);
        }

        /// <summary>
        /// Runs the finalizer's cleanup directly and then suppresses the GC finalizer so that cleanup does not
        /// run a second time.
        /// </summary>
        public void Dispose() {
            this.Cleanup();
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Runtime-implemented COM coclass: creating it activates the COM class with this Guid, and
    /// each extern method is forwarded to that object, with no managed body.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("CD819A5A-122E-43A9-9F38-63A9DCDBC753"), ClassInterface(ClassInterfaceType.None)]
    public class ActionPageClass : IActionPage, ActionPage {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        public virtual extern void ReadSettings();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        public virtual extern void WriteSettings();
        
        /// <summary>
        /// These DispIds 6 to 8 match those declared on IActionPage below, so a call reaches the
        /// same COM member through the class or the interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        public virtual extern void WriteSettingsEx(int jobID);
    }

    /// <summary>
    /// Coclass wrapper whose string results and arguments are marshaled as BSTR, so managed strings
    /// cross to and from COM without manual conversion.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("952CA73B-20CD-4006-AFDB-3CF44ED7D9E7"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class AddonItemClass : IAddonItem, AddonItem {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetName();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern short GetExtensionCount();
        
        /// <summary>
        /// Takes a short index, the same type that GetExtensionCount returns, so callers can loop
        /// from 0 up to that count.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetExtensionName(short index);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetInputExtension();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetOutputExtension();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        public virtual extern short GetPropertyCount();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetPropertyName(short index);
        
        /// <summary>
        /// Property values are read and written per printer name, and both the value and the name
        /// travel as BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetPropertyValue(short index, [MarshalAs(UnmanagedType.BStr)] string printerName);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        public virtual extern void SetPropertyValue(short index, [MarshalAs(UnmanagedType.BStr)] string value, [MarshalAs(UnmanagedType.BStr)] string printerName);
        
        /// <summary>
        /// Selects an extension by the same short index used by GetExtensionName.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        public virtual extern void SetExtensionIndex(short index);
        
        /// <summary>
        /// Together with LoadXmlString this moves an item's settings for one printer name out to,
        /// and back in from, a single XML string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SaveXmlString([MarshalAs(UnmanagedType.BStr)] string printerName);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        public virtual extern void LoadXmlString([MarshalAs(UnmanagedType.BStr)] string printerName, [MarshalAs(UnmanagedType.BStr)] string xmlString);
    }

    /// <summary>
    /// Coclass wrapper for the add-on list; GetAddon returns the item as a COM interface usable as
    /// an AddonItem.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), Guid("E43B1F74-17BC-47B9-B609-8F30B96F17EB")]
    public class AddonsManagerClass : IAddonsManager, AddonsManager {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        public virtual extern short GetAddonCount();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern AddonItem GetAddon(short index);
        
        /// <summary>
        /// Returns a short rather than a bool, so callers must interpret the numeric result
        /// themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern short IsPDFOptimizerAvailable();
    }

    /// <summary>
    /// Uses the same three settings methods as ActionPageClass but at DispIds 4 to 6, so the
    /// numbering is specific to each class and cannot be copied between them.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("856B5F17-0372-4ED5-B1D0-73CBEA0F8188")]
    public class BmpPageClass : IBmpPage, BmpPage {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern void ReadSettings();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        public virtual extern void WriteSettings();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        public virtual extern void WriteSettingsEx(int jobID);
    }

    /// <summary>
    /// Coclass wrapper for managing named chains of plugins; most methods address a chain by its
    /// name string and a plugin by a short index or its name.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), Guid("A80295CD-057A-4769-BEA1-074BBC9570BC")]
    public class ChainsManagerClass : IChainsManager, ChainsManager {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void ReadSettings();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern void WriteSettings();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern short GetPluginsCount();
        
        /// <summary>
        /// Takes an index into the global plugin list counted by GetPluginsCount, unlike
        /// GetChainPluginName, which indexes within a single chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetPluginName(short pluginIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        public virtual extern short GetChainsCount();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetChainDescription([MarshalAs(UnmanagedType.BStr)] string chainName);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetChainName(short chainIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        public virtual extern short GetChainPluginsCount([MarshalAs(UnmanagedType.BStr)] string chainName);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetChainPluginName([MarshalAs(UnmanagedType.BStr)] string chainName, short pluginIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        public virtual extern void RenameChain([MarshalAs(UnmanagedType.BStr)] string oldName, [MarshalAs(UnmanagedType.BStr)] string newName);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        public virtual extern void SetChainDescription([MarshalAs(UnmanagedType.BStr)] string chainName, [MarshalAs(UnmanagedType.BStr)] string chainDescription);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(13)]
        public virtual extern void RemoveChainPlugin([MarshalAs(UnmanagedType.BStr)] string chainName, [MarshalAs(UnmanagedType.BStr)] string pluginName);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(14)]
        public virtual extern void AppendChainPlugin([MarshalAs(UnmanagedType.BStr)] string chainName, [MarshalAs(UnmanagedType.BStr)] string pluginName);
        
        /// <summary>
        /// The new position is passed as a short, alongside the chain name and plugin name that
        /// identify the entry to move.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(15)]
        public virtual extern void SetChainPluginPosition([MarshalAs(UnmanagedType.BStr)] string chainName, [MarshalAs(UnmanagedType.BStr)] string pluginName, short pluginPosition);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(16)]
        public virtual extern void CreateChain([MarshalAs(UnmanagedType.BStr)] string chainName, [MarshalAs(UnmanagedType.BStr)] string chainDescription);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(17)]
        public virtual extern void DeleteChain([MarshalAs(UnmanagedType.BStr)] string chainName);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(18)]
        public virtual extern void DeleteAllChains();

        /// <summary>
        /// Both the flag and the result are shorts, so the flag is passed numerically rather than
        /// as a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(19)]
        public virtual extern short SetChainDeleteDocumentAfterProcessing([MarshalAs(UnmanagedType.BStr)] string chainName, short deleteDocument);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(20)]
        public virtual extern void SetAskForPluginsChain(short askChain);
    }

    /// <summary>
    /// Same settings trio as the other page classes, here at DispIds 8 to 10.
    /// </summary>
    [Guid("C2AE95BC-BCCF-4B7D-86D3-355D04F3EC41"), ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class DestinationPageClass : IDestinationPage, DestinationPage {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        public virtual extern void ReadSettings();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        public virtual extern void WriteSettings();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        public virtual extern void WriteSettingsEx(int jobID);
    }

    /// <summary>
    /// Exposes only ReadSettings and WriteSettings, with no WriteSettingsEx, plus a setter taking a
    /// DLL path and a library path.
    /// </summary>
    [Guid("013C77E8-6889-45A9-921E-19FDDCC430EE"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComImport]
    public class DocumentPageClass : IDocumentPage, DocumentPage {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        public virtual extern void ReadSettings();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        public virtual extern void WriteSettings();
        
        /// <summary>
        /// Both paths are sent as BSTR and are kept as two separate arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        public virtual extern void SetGhostscriptPaths([MarshalAs(UnmanagedType.BStr)] string dllPath, [MarshalAs(UnmanagedType.BStr)] string libPath);
    }

    /// <summary>
    /// Same settings trio at DispIds 2 to 4.
    /// </summary>
    [Guid("BE529FE4-013F-4626-A4A6-BB6568F134D9"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComImport]
    public class EpsPageClass : IEpsPage, EpsPage {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void ReadSettings();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern void WriteSettings();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern void WriteSettingsEx(int jobID);
    }

    /// <summary>
    /// Dispatch-only interface: calls go through IDispatch by DispId, so these numbers must stay
    /// equal to those on ActionPageClass for both to reach the same COM member.
    /// </summary>
    [ComImport, Guid("7B927134-5F29-41A8-9FAD-8CE3217E57CA"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IActionPage {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        void ReadSettings();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        void WriteSettings();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        void WriteSettingsEx(int jobID);
    }
}
