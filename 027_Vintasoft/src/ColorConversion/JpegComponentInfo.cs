/*
 * Describes one component of a JPEG image. The constructor copies the sampling factors, size and
 * table ids from a ComponentSpec, then derives the block size, block counts, blocks per MCU and a
 * horizontal shift from them. The DcTable and AcTable setters keep a cached table index in step
 * with each table. McuIndex and DcPredictor are settable values that callers change while coding.
 * Clone copies the layout values, and GetBlockPosition turns a block number into pixel
 * coordinates.
 */
namespace ColorConversion {
	using System;

	internal partial class JpegComponentInfo:ICloneable {
		internal JpegComponentInfo(ComponentSpec spec, QuantizationTable owner, int index) {
			this.dcTableIndex = -1;
			this.acTableIndex = -1;
			this.componentId = spec.GetComponentId();
			this.index = index;
			this.owner = owner;
			this.horizontalSampling = spec.GetHorizontalSampling();
			this.verticalSampling = spec.GetVerticalSampling();
			// A block spans 8 pixels per sampling unit, so a horizontal sampling of 2 gives a
			// 16-pixel-wide block; the byte cast keeps only the low 8 bits of the product.
			this.blockWidth = (byte)(this.horizontalSampling * 8);
			this.blockHeight = (byte)(this.verticalSampling * 8);
			this.width = spec.GetWidth();
			this.height = spec.GetHeight();
			// Rounds up so a partial block at the right or bottom edge still counts: a width of
			// 100 with blockWidth 16 gives ceil(6.25) = 7 blocks per line.
			this.blocksPerLine = (int)Math.Ceiling((double)this.width / this.blockWidth);
			this.blocksPerColumn = (int)Math.Ceiling((double)this.height / this.blockHeight);
			this.quantTableId = spec.GetQuantTableId();
			this.huffmanDcTableId = spec.GetDcTableId();
			this.huffmanAcTableId = spec.GetAcTableId();
			this.mcuBlocksWide = spec.GetMcuBlocksWide();
			this.mcuBlocksHigh = spec.GetMcuBlocksHigh();
			this.blocksPerMcu = (byte)(this.mcuBlocksWide * this.mcuBlocksHigh);
			this.pixelsPerBlock = this.blockWidth * this.blockHeight;

			// For sampling 1, 2 and 4 the shift is log2 of blockWidth (8, 16 and 32 pixels).
			// Sampling 3 gives a 24-pixel block, which is not a power of two, so it leaves the
			// shift at 0, as does any other value.
			switch (this.horizontalSampling) {
				default:
					break;
				case 1:
					this.horizontalShift = 3;
					break;
				case 2:
					this.horizontalShift = 4;
					break;
				case 3:
					break;
				case 4:
					this.horizontalShift = 5;
					break;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JpegComponentInfo" /> class.
		/// </summary>
		internal JpegComponentInfo(ComponentSpec spec, QuantizationTable owner, int index, HuffmanTable dcTable, HuffmanTable acTable)
			: this(spec, owner, index) {
			// Assigns through the properties rather than the fields so that DcTableIndex and
			// AcTableIndex are refreshed from the given tables.
			this.DcTable = dcTable;
			this.AcTable = acTable;
		}


		/// <summary>
		/// -1 means no table is assigned. Outside the constructors, only the DcTable and AcTable
		/// setters change these fields.
		/// </summary>
		int dcTableIndex = -1;
		int acTableIndex = -1;

		/// <summary>
		/// Used only by Clone, which sets the fields itself.
		/// </summary>
		private JpegComponentInfo() { }


		internal byte ComponentId {
			get {
				return this.componentId;
			}
		}

		internal int Index {
			get {
				return this.index;
			}
		}

		internal byte HorizontalSampling {
			get {
				return this.horizontalSampling;
			}
		}

		internal byte VerticalSampling {
			get {
				return this.verticalSampling;
			}
		}

		internal ushort Width {
			get {
				return this.width;
			}
		}

		internal ushort Height {
			get {
				return this.height;
			}
		}

		internal byte BlockWidth {
			get {
				return this.blockWidth;
			}
		}

		internal byte BlockHeight {
			get {
				return this.blockHeight;
			}
		}

		internal byte HorizontalShift {
			get {
				return this.horizontalShift;
			}
		}

		internal int BlocksPerLine {
			get {
				return this.blocksPerLine;
			}
		}

		internal int BlocksPerColumn {
			get {
				return this.blocksPerColumn;
			}
		}

		internal byte QuantTableId {
			get {
				return this.quantTableId;
			}
		}

		/// <summary>
		/// Unlike the layout values, McuIndex and DcPredictor can be set, so they can change as
		/// callers move through the data; Clone carries both over.
		/// </summary>
		internal int McuIndex {
			get {
				return this.mcuIndex;
			}
			set {
				this.mcuIndex = value;
			}
		}

		internal int DcPredictor {
			get {
				return this.dcPredictor;
			}
			set {
				this.dcPredictor = value;
			}
		}

		internal byte HuffmanDcTableId {
			get {
				return this.huffmanDcTableId;
			}
		}

		internal byte HuffmanAcTableId {
			get {
				return this.huffmanAcTableId;
			}
		}

		internal byte McuBlocksWide {
			get {
				return this.mcuBlocksWide;
			}
		}

		internal byte McuBlocksHigh {
			get {
				return this.mcuBlocksHigh;
			}
		}

		internal byte BlocksPerMcu {
			get {
				return this.blocksPerMcu;
			}
		}

		internal QuantizationTable Owner {
			get {
				return this.owner;
			}
			set {
				this.owner = value;
			}
		}

		internal HuffmanTable DcTable {
			get {
				return this.dcTable;
			}
			set {
				this.dcTable = value;

				// A null table resets the cached index to -1, so DcTableIndex does not keep the
				// index of a table that has been removed.
				if (value == null) {
					this.dcTableIndex = -1;
				} else {
					this.dcTableIndex = value.GetIndex();
				}
			}
		}

		internal int DcTableIndex {
			get {
				return this.dcTableIndex;
			}
		}

		internal HuffmanTable AcTable {
			get {
				return this.acTable;
			}
			set {
				this.acTable = value;

				// Mirrors the DcTable setter: the AC index follows the assigned table, or is -1
				// when the table is null.
				if (value == null) {
					this.acTableIndex = -1;
				} else {
					this.acTableIndex = value.GetIndex();
				}
			}
		}

		internal int AcTableIndex {
			get {
				return this.acTableIndex;
			}
		}

		internal ConditioningTableSpec QuantTable {
			get {
				return this.quantTable;
			}
			set {
				this.quantTable = value;
			}
		}

		internal ConditioningTableSpec SecondaryQuantTable {
			get {
				return this.secondaryQuantTable;
			}
			set {
				this.secondaryQuantTable = value;
			}
		}

		internal int PixelsPerBlock {
			get {
				return this.pixelsPerBlock;
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// 
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public object Clone() {
			// Copies the scalar layout fields and shares the Owner reference. dcTable, acTable,
			// quantTable and secondaryQuantTable are not copied, so the copy starts with null
			// tables and both table indices at -1 from the field initializers.
			JpegComponentInfo copy = new JpegComponentInfo();

			copy.index = this.index;
			copy.pixelsPerBlock = this.pixelsPerBlock;
			copy.quantTableId = this.quantTableId;
			copy.dcPredictor = this.dcPredictor;
			copy.mcuIndex = this.mcuIndex;
			copy.height = this.height;
			copy.huffmanDcTableId = this.huffmanDcTableId;
			copy.horizontalSampling = this.horizontalSampling;
			copy.mcuBlocksWide = this.mcuBlocksWide;
			copy.componentId = this.componentId;
			copy.blockHeight = this.blockHeight;
			copy.blocksPerLine = this.blocksPerLine;
			copy.blocksPerColumn = this.blocksPerColumn;
			copy.blockWidth = this.blockWidth;
			copy.horizontalShift = this.horizontalShift;
			copy.owner = this.owner;
			copy.blocksPerMcu = this.blocksPerMcu;
			copy.verticalSampling = this.verticalSampling;
			copy.huffmanAcTableId = this.huffmanAcTableId;
			copy.mcuBlocksHigh = this.mcuBlocksHigh;
			copy.width = this.width;

			return copy;
		}

		internal void GetBlockPosition(int blockIndex, out int x, out int y) {
			// Blocks are numbered row by row. With blocksPerLine 7, blockWidth 16 and blockHeight
			// 8, block 9 is at column 2, row 1, which gives x = 32 and y = 8. blocksPerLine must
			// be nonzero, which requires a nonzero width.
			x = blockIndex % this.blocksPerLine * this.blockWidth;
			y = blockIndex / this.blocksPerLine * this.blockHeight;
		}


		private byte componentId;
		private int index;
		private byte horizontalSampling;
		private byte verticalSampling;
		private ushort width;
		private ushort height;
		private byte blockWidth;
		private byte blockHeight;
		private byte horizontalShift;
		private int blocksPerLine;
		private int blocksPerColumn;
		private byte quantTableId;
		private int mcuIndex;
		private int dcPredictor;
		private byte huffmanDcTableId;
		private byte huffmanAcTableId;
		private byte mcuBlocksWide;
		private byte mcuBlocksHigh;
		private byte blocksPerMcu;
		private QuantizationTable owner;
		private HuffmanTable dcTable;
		private HuffmanTable acTable;
		private ConditioningTableSpec quantTable;
		private ConditioningTableSpec secondaryQuantTable;
		private int pixelsPerBlock;
	}
}
