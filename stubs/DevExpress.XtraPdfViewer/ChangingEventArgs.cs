// Stand-in for DevExpress.XtraEditors.Controls.ChangingEventHandler and ChangingEventArgs of the outside viewer
// suite: raised before an editor takes a new value.
using System;

namespace DevExpress.XtraEditors.Controls
{
	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

	public class ChangingEventArgs : EventArgs
	{
	}
}
