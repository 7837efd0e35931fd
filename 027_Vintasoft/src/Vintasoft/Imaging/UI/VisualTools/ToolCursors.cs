using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// Cursors of the visual tools. The hand cursor images are in no file, so each is a blank placeholder: the
    /// default cursor.
    /// </summary>
    internal static class ToolCursors
    {
        internal static Cursor OpenHandCursor
        {
            get { return Cursors.Default; }
        }

        internal static Cursor CloseHandCursor
        {
            get { return Cursors.Default; }
        }
    }
}
