/*
 * Describes an Aztec symbol layout and picks one that fits a message. Create first fills, once,
 * shared tables of compact symbols with 1 to 4 layers and full-range symbols with 1 to 32 layers.
 * It then either checks a requested layer count against the cached entry for that count, or
 * searches upward from the smallest count GetMinimumLayers finds, trying compact before full range
 * when the type is Undefined. A null result means no layout meets the size and error-correction
 * demands.
 */
using System;

using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
	public class AztecSymbol
	{
		internal const int LayerGroupSize = 3;

		internal const int MaxCompactLayers = 4;

		internal const int MaxFullRangeLayers = 32;

		internal const int DefaultMessageLength = 6;

		private AztecSymbolType symbolType;

		private int dataLayers;

		private int size;

		private int codewordSize;

		private int errorCorrectionWords;

		private int totalWords;

		internal int dataBits;

		internal int stuffedBits;

		private int[,] bitMatrix;

		private GaloisFieldSpec galoisField;

		/// <summary>
		/// Guards the one-time fill of the two cached tables in Create.
		/// </summary>
		private static object syncRoot = new object();

		/// <summary>
		/// Indexed by layer count minus one and filled together with fullRangeSymbols.
		/// </summary>
		private static AztecSymbol[] compactSymbols = null;

		private static AztecSymbol[] fullRangeSymbols = null;

		private static AztecSymbol runeSymbol = null;

		internal AztecSymbol() : this(AztecSymbolType.Undefined, -1, -1)
		{
		}

		internal AztecSymbol(AztecSymbolType symbolType, int dataLayers) : this(symbolType, dataLayers, -1)
		{
		}

		internal AztecSymbol(AztecSymbolType symbolType, int dataLayers, int errorCorrectionCodeWords)
		{
			this.symbolType = symbolType;
			this.dataLayers = dataLayers;
			this.errorCorrectionWords = errorCorrectionCodeWords;
		}

		public AztecSymbolType SymbolType
		{
			get
			{
				return this.symbolType;
			}
		}

		public int DataLayers
		{
			get
			{
				return this.dataLayers;
			}
		}

		public int Size
		{
			get
			{
				return this.size;
			}
		}

		public double ErrorCorrectionData
		{
			get
			{
				// Passes total and data words to GeometryHelper.Percentage; DataWords is
				// TotalWords minus ErrorCorrectionWords.
				return GeometryHelper.Percentage(TotalWords, DataWords);
			}
		}

		internal static AztecSymbol RuneSymbol
		{
			get
			{
				// Created on first read with zero layers and 4 error-correction words, then
				// reused.
				if (AztecSymbol.runeSymbol == null)
				{
					AztecSymbol.runeSymbol = new AztecSymbol(AztecSymbolType.Rune, 0, 4);
				}
				return AztecSymbol.runeSymbol;
			}
		}

		internal int CodewordSize
		{
			get
			{
				return this.codewordSize;
			}
		}

		internal int ErrorCorrectionWords
		{
			get
			{
				return this.errorCorrectionWords;
			}
			set
			{
				this.errorCorrectionWords = value;
			}
		}

		internal int TotalWords
		{
			get
			{
				return this.totalWords;
			}
		}

		internal int DataBits
		{
			get
			{
				return this.dataBits;
			}
		}

		internal int StuffedBits
		{
			get
			{
				return this.stuffedBits;
			}
		}

		internal int DataWords
		{
			get
			{
				return this.totalWords - this.errorCorrectionWords;
			}
		}

		internal int[,] BitMatrix
		{
			get
			{
				return this.bitMatrix;
			}
		}

		internal int GetModeBits()
		{
			// Full-range symbols take 3 mode bits; compact symbols and every other type take 2.
			if (this.symbolType != AztecSymbolType.FullRange)
			{
				return 2;
			}
			return 3;
		}

		internal GaloisFieldSpec GaloisField
		{
			get
			{
				return this.galoisField;
			}
		}

		public override string ToString()
		{
			AztecSymbolType symbolType = this.SymbolType;
			if (symbolType == AztecSymbolType.FullRange)
			{
				return string.Format(BlobTextReader.ReadText286(), this.Size, GeometryHelper.RoundToInt(this.ErrorCorrectionData));
			}
			if (symbolType == AztecSymbolType.Compact)
			{
				return string.Format(BlobTextReader.ReadText287(), this.Size, GeometryHelper.RoundToInt(this.ErrorCorrectionData));
			}
			// Rune symbols and any other type return fixed stored text with no size or
			// error-correction figures.
			if (symbolType != AztecSymbolType.Rune)
			{
				return BlobTextReader.ReadText289();
			}
			return BlobTextReader.ReadText288();
		}

		/// <summary>
		/// Scans the cached table of the given type from one layer upward. It returns the first
		/// 1-based layer count whose StuffedBits exceeds dataCodewords plus three codewords' worth
		/// of bits, or -1 if none does. It throws ArgumentException for types other than Compact
		/// and FullRange, and it needs the tables that Create fills.
		/// </summary>
		private static int GetMinimumLayers(AztecSymbolType symbolType, int dataCodewords)
		{
			AztecSymbolType aztecSymbolType = symbolType;
			if (aztecSymbolType != AztecSymbolType.FullRange)
			{
				if (aztecSymbolType != AztecSymbolType.Compact)
				{
					throw new ArgumentException();
				}
				for (int i = 0; i < AztecSymbol.compactSymbols.Length; i++)
				{
					if (dataCodewords + AztecSymbol.compactSymbols[i].CodewordSize * 3 < AztecSymbol.compactSymbols[i].StuffedBits)
					{
						return i + 1;
					}
				}
			}
			else
			{
				for (int i = 0; i < AztecSymbol.fullRangeSymbols.Length; i++)
				{
					if (dataCodewords + AztecSymbol.fullRangeSymbols[i].CodewordSize * 3 < AztecSymbol.fullRangeSymbols[i].StuffedBits)
					{
						return i + 1;
					}
				}
			}
			return -1;
		}

		internal static AztecSymbol Create(int dataBytes, AztecSymbolType symbolType, int dataLayers, double errorCorrectionRatio)
		{
			// An empty message is sized as 6 bytes, the DefaultMessageLength value.
			if (dataBytes == 0)
			{
				dataBytes = 6;
			}
			// Double-checked fill: fullRangeSymbols is published last with a volatile write, so a
			// reader that sees it non-null also sees the filled compactSymbols.
			if (AztecSymbol.fullRangeSymbols == null)
			{
				lock (AztecSymbol.syncRoot)
				{
					if (AztecSymbol.fullRangeSymbols == null)
					{
						AztecSymbol.compactSymbols = new AztecSymbol[4];
						for (int i = 0; i < AztecSymbol.compactSymbols.Length; i++)
						{
							AztecSymbol.compactSymbols[i] = new AztecSymbol(AztecSymbolType.Compact, i + 1);
						}
						AztecSymbol[] array = new AztecSymbol[32];
						for (int i = 0; i < array.Length; i++)
						{
							array[i] = new AztecSymbol(AztecSymbolType.FullRange, i + 1);
						}
						System.Threading.Volatile.Write(ref AztecSymbol.fullRangeSymbols, array);
					}
				}
			}
			// Rune needs no sizing and returns the shared rune symbol.
			if (symbolType == AztecSymbolType.Rune)
			{
				return AztecSymbol.RuneSymbol;
			}
			if (dataLayers > 0)
			{
				// With layers given but no type, compact is tried first. A null result, including
				// the one for more than 4 layers, falls through to full range.
				if (symbolType == AztecSymbolType.Undefined)
				{
					AztecSymbol aztecSymbol = AztecSymbol.Create(dataBytes, AztecSymbolType.Compact, dataLayers, errorCorrectionRatio);
					if (aztecSymbol != null)
					{
						return aztecSymbol;
					}
					symbolType = AztecSymbolType.FullRange;
				}
				if ((dataLayers > 32 && symbolType == AztecSymbolType.FullRange) || (dataLayers > 4 && symbolType == AztecSymbolType.Compact))
				{
					return null;
				}
				AztecSymbol aztecSymbol2 = AztecSymbol.GetCachedSymbol(symbolType, dataLayers);
				// Codewords are dataBytes divided by CodewordSize, rounded up: 20 bytes with 6-bit
				// words gives 3 remainder 2, so 4.
				int codewords = dataBytes / aztecSymbol2.CodewordSize;
				if (dataBytes % aztecSymbol2.CodewordSize != 0)
				{
					codewords++;
				}
				// Three words of the total are held back, so a codeword count above TotalWords - 3
				// does not fit.
				if (codewords > aztecSymbol2.TotalWords - 3)
				{
					return null;
				}
				if (codewords == 0)
				{
					codewords = 1;
				}
				// Rejected when the Percentage of TotalWords and codewords exceeds what the
				// requested error-correction ratio leaves; for a ratio of 23 the limit is 77.
				if (GeometryHelper.Percentage(aztecSymbol2.TotalWords, codewords) > 100.0 - errorCorrectionRatio)
				{
					return null;
				}
				// The computed codeword count is passed as the third constructor argument.
				return new AztecSymbol(symbolType, dataLayers, codewords);
			}
			else
			{
				double ratio = errorCorrectionRatio / 100.0;
				// Total words needed so that the ratio's share is error correction, that is
				// dataBytes / (1 - ratio), rounded up below. For example, 30 bytes at 23 percent
				// gives 38.96, so 39.
				double exactTotal = dataBytes + dataBytes * ratio / (1.0 - ratio);
				int roundedTotal = (int)exactTotal;
				if (exactTotal != roundedTotal)
				{
					roundedTotal++;
				}
				if (symbolType == AztecSymbolType.Undefined)
				{
					symbolType = AztecSymbolType.Compact;
					// Tries each compact layer count from the minimum up to 4; each Create call
					// here takes the layers-given branch above.
					dataLayers = AztecSymbol.GetMinimumLayers(symbolType, roundedTotal);
					while (dataLayers > 0)
					{
						AztecSymbol aztecSymbol3 = AztecSymbol.Create(dataBytes, symbolType, dataLayers, errorCorrectionRatio);
						if (aztecSymbol3 != null)
						{
							return aztecSymbol3;
						}
						if (dataLayers < 4)
						{
							dataLayers++;
						}
						else
						{
							// Setting -1 ends the loop once 4 layers have failed.
							dataLayers = -1;
						}
					}
					symbolType = AztecSymbolType.FullRange;
					// Runs the same upward search over full range, up to 32 layers.
					dataLayers = AztecSymbol.GetMinimumLayers(symbolType, roundedTotal);
					while (dataLayers > 0)
					{
						AztecSymbol aztecSymbol4 = AztecSymbol.Create(dataBytes, symbolType, dataLayers, errorCorrectionRatio);
						if (aztecSymbol4 != null)
						{
							return aztecSymbol4;
						}
						if (dataLayers < 32)
						{
							dataLayers++;
						}
						else
						{
							dataLayers = -1;
						}
					}
					// Both searches ended without a fit, either at -1 from GetMinimumLayers or
					// after the last layer count.
					if (dataLayers < 0)
					{
						return null;
					}
				}
				else
				{
					// With an explicit type only the minimum layer count is checked; if that count
					// fails, no larger count is tried.
					dataLayers = AztecSymbol.GetMinimumLayers(symbolType, roundedTotal);
					if (dataLayers < 0)
					{
						return null;
					}
				}
				return AztecSymbol.Create(dataBytes, symbolType, dataLayers, errorCorrectionRatio);
			}
		}

		private static AztecSymbol GetCachedSymbol(AztecSymbolType symbolType, int dataLayers)
		{
			AztecSymbolType aztecSymbolType = symbolType;
			if (aztecSymbolType == AztecSymbolType.FullRange)
			{
				// Layer counts are 1-based, so layer n sits at index n - 1; this needs the tables
				// that Create fills.
				return AztecSymbol.fullRangeSymbols[dataLayers - 1];
			}
			if (aztecSymbolType != AztecSymbolType.Compact)
			{
				throw new ArgumentException();
			}
			return AztecSymbol.compactSymbols[dataLayers - 1];
		}
	}
}
