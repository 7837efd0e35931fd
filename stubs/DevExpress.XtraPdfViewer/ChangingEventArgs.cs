// Stand-in for DevExpress.XtraEditors.Controls.ChangingEventHandler and ChangingEventArgs of the outside viewer
// suite: raised before an editor takes a new value, with the old and the new value; setting Cancel keeps the old.
using System.ComponentModel;

namespace DevExpress.XtraEditors.Controls
{
	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

	public class ChangingEventArgs : CancelEventArgs
	{
		public ChangingEventArgs(object oldValue, object newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}

		public object OldValue { get; private set; }

		public object NewValue { get; private set; }
	}
}
