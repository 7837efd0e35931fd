namespace ColorConversion {
	/// <summary>
	/// The component's place in an MCU as the colour converters read it (BlockColorConverterBase):
	/// a sample plane of BlockWidth x BlockHeight per MCU, row after row.
	/// </summary>
	internal partial class JpegComponentInfo {
		private int columnShift;
		private int rowShift;

		/// <summary>
		/// Sets the shifts from the frame's largest sampling factors: a pixel column (row) of the MCU
		/// shifted right by them gives the component's sample column (row).
		/// </summary>
		internal void SetMaxSampling(int maxHorizontalSampling, int maxVerticalSampling) {
			this.columnShift = 0;
			while ((this.horizontalSampling << this.columnShift) < maxHorizontalSampling)
				this.columnShift++;
			this.rowShift = 0;
			while ((this.verticalSampling << this.rowShift) < maxVerticalSampling)
				this.rowShift++;
		}

		/// <summary>Shift from a pixel column of the MCU to the sample column.</summary>
		internal int GetColumnShift() {
			return this.columnShift;
		}

		/// <summary>Shift from a pixel row of the MCU to the sample row.</summary>
		internal int GetRowShift() {
			return this.rowShift;
		}

		/// <summary>Shift from a sample row to its first index in the plane (log2 of BlockWidth).</summary>
		internal int GetRowIndexShift() {
			return this.horizontalShift;
		}

		/// <summary>Number of MCUs in a line of the image.</summary>
		internal int GetMcusPerLine() {
			return this.blocksPerLine;
		}

		internal int GetTileCount() {
			return this.GetMcusPerLine();
		}

		internal int GetHorizontalOffset() {
			return this.GetColumnShift();
		}

		internal int GetVerticalOffset() {
			return this.GetRowShift();
		}

		internal int GetBlocksPerLine() {
			return this.GetRowIndexShift();
		}
	}
}
