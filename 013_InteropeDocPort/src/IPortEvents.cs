using System;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    /// <summary>
    /// The port's source interface: the component calls it when a document starts and ends. The
    /// IID is the one IPortEvents_EventProvider.Init asks the connection point container for.
    /// </summary>
    [ComImport, Guid("94133756-39DB-430B-9A7F-C8FD74603BBA"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPortEvents
    {
        void OnStartDocPort();
        void OnEndDocPort();
    }

    public delegate void IPortEvents_OnStartDocPortEventHandler();

    public delegate void IPortEvents_OnEndDocPortEventHandler();

    /// <summary>
    /// The managed face of IPortEvents. IPortEvents_EventProvider implements the add and remove
    /// accessors as plain methods, so they are declared as methods here.
    /// </summary>
    [ComEventInterface(typeof(IPortEvents), typeof(IPortEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface IPortEvents_Event
    {
        void add_OnStartDocPort(IPortEvents_OnStartDocPortEventHandler newDelegate);
        void remove_OnStartDocPort(IPortEvents_OnStartDocPortEventHandler oldDelegate);
        void add_OnEndDocPort(IPortEvents_OnEndDocPortEventHandler newDelegate);
        void remove_OnEndDocPort(IPortEvents_OnEndDocPortEventHandler oldDelegate);
    }

    internal sealed partial class IPortEvents_EventProvider
    {
        /// <summary>
        /// Unadvises every sink still in the list and releases the connection point. Dispose and
        /// the finalizer both end here; a failure of the component is not passed on.
        /// </summary>
        private void Cleanup()
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                if (this.m_ConnectionPoint != null)
                {
                    foreach (IPortEvents_SinkHelper tmpSinkHelper in this.m_aEventSinkHelpers)
                        this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        ~IPortEvents_EventProvider()
        {
            this.Cleanup();
        }
    }
}
