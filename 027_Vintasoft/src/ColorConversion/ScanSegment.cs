/*
 * Represents a JPEG start-of-scan segment: the components a scan covers with their factor pairs,
 * the spectral range and the successive-approximation values. It is either built from a frame
 * segment, in which case it gets a full-range scan, or parsed from a source by ReadHeader. After
 * parsing, IsValid checks the fields against the length and limits, and Write emits them in the
 * same order ReadHeader reads them.
 */
namespace ColorConversion {
	using System;
	using Vintasoft.Imaging.Codecs.ImageFiles;

	internal partial class ScanSegment:JpegSegment {
		internal ScanSegment(SegmentBase frame)
			: base(JpegMarker.SOS) {
			// Only a SOF0 frame is handled, with spectral range 0 to 63 (0x3F) and both
			// approximation values 0; any other frame marker throws NotImplementedException.
			switch (frame.GetMarker()) {
				case JpegMarker.SOF0:
					this.spectralStart = 0;
					this.spectralEnd = 0x3F;
					this.approximationHigh = 0;
					this.approximationLow = 0;
					break;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanSegment" /> class.
		/// </summary>
		internal ScanSegment(ImageFileSource source)
			: base(source, JpegMarker.SOS) { }

		internal override int ExpectedLength {
			get {
				// The length counts its own 2 bytes, the component count byte, two bytes per
				// component and three trailing bytes for the spectral start, spectral end and
				// approximation: 3 components give 6 + 6 = 12.
				return 6 + 2 * this.numberOfComponents;
			}
		}

		internal byte SpectralStart {
			get {
				return this.spectralStart;
			}
		}

		internal byte SpectralEnd {
			get {
				return this.spectralEnd;
			}
		}

		internal byte ApproximationHigh {
			get {
				return this.approximationHigh;
			}
		}

		internal byte ApproximationLow {
			get {
				return this.approximationLow;
			}
		}

		internal System.Collections.Generic.List<ScanComponentSelector> GetComponents() {
			return this.components;
		}

		internal override void ReadHeader() {
			base.ReadHeader();

			this.numberOfComponents = this.source.ReadByte();
			this.components = new System.Collections.Generic.List<ScanComponentSelector>(numberOfComponents);

			for (int i = 0; i < this.numberOfComponents; i++) {
				// Each component takes two consecutive bytes, which are passed to the selector in
				// stream order.
				this.components.Add(new ScanComponentSelector(this.source.ReadByte(), this.source.ReadByte()));
			}

			this.spectralStart = this.source.ReadByte();
			this.spectralEnd = this.source.ReadByte();

			// The high nibble becomes approximationHigh and the low nibble approximationLow, so
			// 0x21 splits into 2 and 1.
			byte approximation = this.source.ReadByte();
			this.approximationHigh = (byte)(approximation >> 4);
			this.approximationLow = (byte)(approximation & 0xF);
		}

		internal override bool IsValid() {
			if (this.length != this.ExpectedLength) {
				return false;
			}

			if (this.numberOfComponents == 0 || this.numberOfComponents > 4) {
				return false;
			}

			foreach (ScanComponentSelector element in this.components) {
				if (element.GetHorizontalFactor() > 3 || element.GetVerticalFactor() > 3) {
					return false;
				}
			}

			if (this.approximationHigh > 13) {
				return false;
			}

			bool isAcScan = false;

			// A scan that starts above coefficient 0 is treated as an AC scan and may name just
			// one component.
			isAcScan = (this.spectralStart != 0);

			if ((isAcScan) && (this.components.Count > 1)) {
				return false;
			}

			return true;
		}

		internal override void Write(ImageFileSource target) {
			base.Write(target);

			target.WriteByte(this.numberOfComponents);

			foreach (ScanComponentSelector element in this.components) {
				target.WriteByte(element.GetCode());
				// Packs the horizontal factor into the high nibble and the vertical factor into
				// the low nibble, matching the order that IsValid limits to 3 each.
				byte factors = (byte)((element.GetHorizontalFactor() << 4) | element.GetVerticalFactor());
				target.WriteByte(factors);
			}

			target.WriteByte(this.spectralStart);
			target.WriteByte(this.spectralEnd);
			byte approximation = (byte)((this.approximationHigh << 4) | this.approximationLow);
			target.WriteByte(approximation);
		}


		private byte numberOfComponents;
		private System.Collections.Generic.List<ScanComponentSelector> components;
		private byte spectralStart;
		private byte spectralEnd;
		private byte approximationHigh;
		private byte approximationLow;
	}
}
