/*
 * Pair of a scan component's id and the table selector byte read for it from the scan header.
 */
namespace ColorConversion
{
	internal class ScanComponent
	{
		private byte componentId;

		private byte tableSelector;

		internal ScanComponent(byte componentId, byte tableSelector)
		{
			this.componentId = componentId;
			this.tableSelector = tableSelector;
		}

		internal byte ComponentId()
		{
			return this.componentId;
		}

		internal byte TableSelector()
		{
			return this.tableSelector;
		}
	}
}
