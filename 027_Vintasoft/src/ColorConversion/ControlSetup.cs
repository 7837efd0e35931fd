namespace ColorConversion {
    using System.Threading;
    using System.Windows.Forms;

    internal static class ControlSetup {
        /// <summary>
        /// Makes sure the creating thread has the WinForms synchronization context the control marshals its calls to.
        /// </summary>
        internal static void Initialize(Control control) {
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext)) {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            }
        }
    }
}
