namespace ColorConversion {
	using System.Collections.Generic;

	internal partial class ScanSegment {
		/// <summary>
		/// Sets the component selectors of a scan to be written: component id, DC and AC table ids.
		/// </summary>
		internal void SetComponents(List<ScanComponentSelector> value) {
			this.components = value;
			this.numberOfComponents = (byte)value.Count;
		}

		internal override int GetLength() {
			return this.ExpectedLength;
		}
	}
}
