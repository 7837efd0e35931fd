/*
 * Table layout panel whose double buffering is chosen once, at construction.
 */
using System.Windows.Forms;
using Licensing;

namespace AsposeTest;

public class DBLayoutPanel : TableLayoutPanel
{
	public DBLayoutPanel()
	{
		// Any nonzero lookup result enables double buffering.
		DoubleBuffered = Licensing.ConfigNumbers.ca3ce32f4fa0d7e4c78001496e157cf83(0) != 0;
	}
}
