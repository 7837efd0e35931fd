/*
 * Describes one Data Matrix layout and derives its geometry and codeword budget from a few
 * arguments. The public constructors forward to one private constructor, which computes region
 * count, data-area size, full symbol size, ECC type, and total and data codewords. The
 * width-and-height constructor only records a size and leaves every other field at zero, Unknown
 * or Undefined. The block methods split codewords across InterleaveCount blocks.
 */
using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
	public class DataMatrixSymbol
	{
		private int symbolWidth;

		private int symbolHeight;

		private DataMatrixSymbolType symbolType;

		private int totalCodewords;

		private int errorCorrectionCodewords;

		private DataMatrixSymbolECCType symbolEccType;

		private int dataRegionWidth;

		private int dataRegionHeight;

		private int dataColumns;

		private int dataRows;

		private int regionCount;

		private int regionColumns;

		private int regionRows;

		private int dataCodewords;

		private int interleaveCount;

		internal DataMatrixSymbol(DataMatrixSymbolType symbolType, int dataColumns, int dataRows, int regionColumns, int regionRows, int errorCorrectionCodewords) : this(symbolType, dataColumns, dataRows, regionColumns, regionRows, errorCorrectionCodewords, 1)
		{
		}

		/// <summary>
		/// Square form: one region size and one regions-per-side count, used for both axes, with
		/// interleave 1.
		/// </summary>
		internal DataMatrixSymbol(DataMatrixSymbolType symbolType, int regionSize, int regionsPerSide, int errorCorrectionCodewords) : this(symbolType, regionSize, regionSize, regionsPerSide, regionsPerSide, errorCorrectionCodewords, 1)
		{
		}

		internal DataMatrixSymbol(DataMatrixSymbolType symbolType, int regionSize, int regionsPerSide, int errorCorrectionCodewords, int interleaveCount) : this(symbolType, regionSize, regionSize, regionsPerSide, regionsPerSide, errorCorrectionCodewords, interleaveCount)
		{
		}

		internal DataMatrixSymbol(int symbolWidth, int symbolHeight)
		{
			this.symbolWidth = symbolWidth;
			this.symbolHeight = symbolHeight;
			this.symbolEccType = DataMatrixSymbolECCType.Unknown;
			this.symbolType = DataMatrixSymbolType.Undefined;
		}

		private DataMatrixSymbol(DataMatrixSymbolType symbolType, int dataColumns, int dataRows, int regionColumns, int regionRows, int errorCorrectionCodewords, int interleaveCount)
		{
			this.symbolType = symbolType;
			this.dataColumns = dataColumns;
			this.dataRows = dataRows;
			this.regionColumns = regionColumns;
			this.regionRows = regionRows;
			this.regionCount = regionColumns * regionRows;
			this.dataRegionWidth = dataColumns * regionColumns;
			this.dataRegionHeight = dataRows * regionRows;
			// Each region adds two modules on each axis. For example, Row8Col18 has 16 data
			// columns in one region: (16 + 2) * 1 = 18.
			this.symbolWidth = (dataColumns + 2) * regionColumns;
			this.symbolHeight = (dataRows + 2) * regionRows;
			// An even width selects ECC200 and an odd width ECC050.
			this.symbolEccType = ((this.symbolWidth % 2 == 0) ? DataMatrixSymbolECCType.ECC200 : DataMatrixSymbolECCType.ECC050);
			// Eight data modules form one codeword: Row10Col10 has 8 * 8 * 1 / 8 = 8 in total, and
			// with 5 used for error correction, 3 remain for data.
			this.totalCodewords = dataColumns * dataRows * this.regionCount / 8;
			this.errorCorrectionCodewords = errorCorrectionCodewords;
			this.dataCodewords = this.totalCodewords - errorCorrectionCodewords;
			this.interleaveCount = interleaveCount;
		}

		public int SymbolWidth
		{
			get
			{
				return this.symbolWidth;
			}
		}

		public int SymbolHeight
		{
			get
			{
				return this.symbolHeight;
			}
		}

		public DataMatrixSymbolType SymbolType
		{
			get
			{
				return this.symbolType;
			}
		}

		public int TotalCodewords
		{
			get
			{
				return this.totalCodewords;
			}
		}

		public int ErrorCorrectionCodewords
		{
			get
			{
				return this.errorCorrectionCodewords;
			}
		}

		public DataMatrixSymbolECCType SymbolECCType
		{
			get
			{
				return this.symbolEccType;
			}
		}

		internal bool IsSquare
		{
			get
			{
				return this.symbolWidth == this.symbolHeight;
			}
		}

		internal int DataRegionWidth
		{
			get
			{
				return this.dataRegionWidth;
			}
		}

		internal int DataRegionHeight
		{
			get
			{
				return this.dataRegionHeight;
			}
		}

		internal int DataColumns
		{
			get
			{
				return this.dataColumns;
			}
		}

		internal int DataRows
		{
			get
			{
				return this.dataRows;
			}
		}

		internal int RegionCount
		{
			get
			{
				return this.regionCount;
			}
		}

		internal int RegionColumns
		{
			get
			{
				return this.regionColumns;
			}
		}

		internal int RegionRows
		{
			get
			{
				return this.regionRows;
			}
		}

		internal int DataCodewords
		{
			get
			{
				return this.dataCodewords;
			}
		}

		internal int InterleaveCount
		{
			get
			{
				return this.interleaveCount;
			}
		}

		public override string ToString()
		{
			return string.Format(BlobTextReader.ReadText285(), new object[]
			{
				this.SymbolHeight,
				this.SymbolWidth,
				this.SymbolECCType
			});
		}

		internal int GetDataCodewordsPerBlock(int blockIndex)
		{
			// Row144Col144 splits its 1558 data codewords unevenly over ten blocks: blocks 0 to 7
			// get 156 and blocks 8 and 9 get 155, since 8 * 156 + 2 * 155 = 1558.
			if (this.SymbolHeight == 144)
			{
				if (blockIndex >= 8)
				{
					return 155;
				}
				return 156;
			}
			else
			{
				// Other sizes split evenly by integer division. For example, Row52Col52 has 288 -
				// 84 = 204 data codewords over 2 blocks, 102 each.
				return this.DataCodewords / this.InterleaveCount;
			}
		}

		internal int GetErrorCorrectionCodewordsPerBlock(int blockIndex)
		{
			// Every block gets the same share and blockIndex is not used; Row144Col144 gives 620 /
			// 10 = 62.
			return this.ErrorCorrectionCodewords / this.InterleaveCount;
		}

		internal int GetRectangularIndicator()
		{
			// Returns 1 only for the four types listed below and 0 for every other type.
			switch (this.SymbolType)
			{
			case DataMatrixSymbolType.Row10Col10:
			case DataMatrixSymbolType.Row12Col12:
			case DataMatrixSymbolType.Row8Col18:
			case DataMatrixSymbolType.Row8Col32:
				return 1;
			default:
				return 0;
			}
		}

		internal int[] GetErrorCorrectionBlockSizes()
		{
			// One entry per interleaved block, so the array length is InterleaveCount.
			int[] array = new int[this.InterleaveCount];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = this.GetErrorCorrectionCodewordsPerBlock(i);
			}
			return array;
		}
	}
}
