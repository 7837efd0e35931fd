/*
 * Shows the wait cursor on a control for the length of a using block. The constructor saves the
 * control's cursor and puts in the wait cursor. Restore, or Dispose, puts the saved cursor back.
 */
using System;
using System.Windows.Forms;

namespace NETCommon.UI.Utils
{
    public class WaitCursor: IDisposable
    {

        Control control;
        Cursor cursor;

        public WaitCursor(Control c)
        {
            control = c;
            // A null control throws here, before the cursor is changed.
            cursor = c.Cursor;
            c.Cursor = Cursors.WaitCursor;
        }

        public void Restore()
        {
            if (cursor != null && control != null)
            {
                control.Cursor = cursor;
            }

            // Clearing both fields makes a second Restore or Dispose do nothing.
            cursor = null;
            control = null;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Restore();
        }

        #endregion
    }
}
