using System.Windows.Forms;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// The system clipboard of Windows Forms as an <see cref="IObjectClipboard"/>.
    /// </summary>
    public class WinFormsSystemClipboard : IObjectClipboard
    {
        /// <summary>
        /// The Windows Forms Clipboard has to be called from a single-threaded apartment thread; a
        /// call from an MTA thread throws.
        /// </summary>
        public void SetData(string format, object data)
        {
            Clipboard.SetData(format, data);
        }

        public object GetData(string format)
        {
            return Clipboard.GetData(format);
        }

        public void Clear()
        {
            Clipboard.Clear();
        }

        public bool Contains(string format)
        {
            return Clipboard.ContainsData(format);
        }
    }
}
