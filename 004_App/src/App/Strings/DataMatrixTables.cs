/*
 * Builds, once, a fixed table of Data Matrix symbol layouts and three lookups over it: by symbol
 * type, by a size key formatted from width and height, and an array reordered by capacity. The
 * type lookup is filled before the sort and the size lookup after it, so only the array's order
 * changes. Dictionary.Add throws on a duplicate key, so each type and each formatted size key must
 * occur once in the table.
 */
using System;
using System.Collections.Generic;

using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
	internal class DataMatrixTables
	{
		static DataMatrixTables()
		{
			// The size-key format comes from stored text and must be read before the size lookup
			// is filled at the end.
			DataMatrixTables.sizeKeyFormat = BlobTextReader.ReadText284();
			DataMatrixTables.symbolsBySize = new Dictionary<string, DataMatrixSymbol>();
			// Each entry gives the type, then either a data-region size and regions per side
			// (square forms) or data columns, data rows, region columns and region rows
			// (rectangular forms), then error-correction codewords and, where given, interleave
			// count. For example, Row32Col32 uses 14-module regions, two per side: (14 + 2) * 2 =
			// 32.
			List<DataMatrixSymbol> source = new List<DataMatrixSymbol>
			{
				new DataMatrixSymbol(DataMatrixSymbolType.Row10Col10, 8, 1, 5),
				new DataMatrixSymbol(DataMatrixSymbolType.Row12Col12, 10, 1, 7),
				new DataMatrixSymbol(DataMatrixSymbolType.Row14Col14, 12, 1, 10),
				new DataMatrixSymbol(DataMatrixSymbolType.Row16Col16, 14, 1, 12),
				new DataMatrixSymbol(DataMatrixSymbolType.Row18Col18, 16, 1, 14),
				new DataMatrixSymbol(DataMatrixSymbolType.Row20Col20, 18, 1, 18),
				new DataMatrixSymbol(DataMatrixSymbolType.Row22Col22, 20, 1, 20),
				new DataMatrixSymbol(DataMatrixSymbolType.Row24Col24, 22, 1, 24),
				new DataMatrixSymbol(DataMatrixSymbolType.Row26Col26, 24, 1, 28),
				new DataMatrixSymbol(DataMatrixSymbolType.Row8Col18, 16, 6, 1, 1, 7),
				new DataMatrixSymbol(DataMatrixSymbolType.Row12Col26, 24, 10, 1, 1, 14),
				new DataMatrixSymbol(DataMatrixSymbolType.Row8Col32, 14, 6, 2, 1, 11),
				new DataMatrixSymbol(DataMatrixSymbolType.Row12Col36, 16, 10, 2, 1, 18),
				new DataMatrixSymbol(DataMatrixSymbolType.Row16Col36, 16, 14, 2, 1, 24),
				new DataMatrixSymbol(DataMatrixSymbolType.Row16Col48, 22, 14, 2, 1, 28),
				new DataMatrixSymbol(DataMatrixSymbolType.Row32Col32, 14, 2, 36),
				new DataMatrixSymbol(DataMatrixSymbolType.Row36Col36, 16, 2, 42),
				new DataMatrixSymbol(DataMatrixSymbolType.Row40Col40, 18, 2, 48),
				new DataMatrixSymbol(DataMatrixSymbolType.Row44Col44, 20, 2, 56),
				new DataMatrixSymbol(DataMatrixSymbolType.Row48Col48, 22, 2, 68),
				new DataMatrixSymbol(DataMatrixSymbolType.Row52Col52, 24, 2, 84, 2),
				new DataMatrixSymbol(DataMatrixSymbolType.Row64Col64, 14, 4, 112, 2),
				new DataMatrixSymbol(DataMatrixSymbolType.Row72Col72, 16, 4, 144, 4),
				new DataMatrixSymbol(DataMatrixSymbolType.Row80Col80, 18, 4, 192, 4),
				new DataMatrixSymbol(DataMatrixSymbolType.Row88Col88, 20, 4, 224, 4),
				new DataMatrixSymbol(DataMatrixSymbolType.Row96Col96, 22, 4, 272, 4),
				new DataMatrixSymbol(DataMatrixSymbolType.Row104Col104, 24, 4, 336, 6),
				new DataMatrixSymbol(DataMatrixSymbolType.Row120Col120, 18, 6, 408, 6),
				new DataMatrixSymbol(DataMatrixSymbolType.Row132Col132, 20, 6, 496, 8),
				new DataMatrixSymbol(DataMatrixSymbolType.Row144Col144, 22, 6, 620, 10)
			};
			DataMatrixTables.symbols = source.ToArray();
			DataMatrixTables.symbolsByType = new Dictionary<DataMatrixSymbolType, DataMatrixSymbol>();
			foreach (DataMatrixSymbol dataMatrixSymbol in DataMatrixTables.symbols)
			{
				DataMatrixTables.symbolsByType.Add(dataMatrixSymbol.SymbolType, dataMatrixSymbol);
			}
			DataMatrixTables.sortKeys = new int[DataMatrixTables.symbols.Length];
			int i;
			for (i = 0; i < DataMatrixTables.symbols.Length; i++)
			{
				// Rectangular symbols get key -1, so the sort puts them first, and squares sort by
				// data capacity. For example, Row10Col10 has 8 * 8 / 8 - 5 = 3 data codewords.
				DataMatrixTables.sortKeys[i] = (DataMatrixTables.symbols[i].IsSquare ? DataMatrixTables.symbols[i].DataCodewords : -1);
			}
			// Sorts keys and symbols together. Array.Sort is not stable, so rectangles, which
			// share key -1, may not keep their listed order.
			Array.Sort<int, DataMatrixSymbol>(DataMatrixTables.sortKeys, DataMatrixTables.symbols);
			// The last key is the largest square capacity: for Row144Col144, 22 * 22 * 36 / 8 =
			// 2178 total codewords minus 620 gives 1558.
			DataMatrixTables.maxSquareDataCodewords = DataMatrixTables.sortKeys[DataMatrixTables.sortKeys.Length - 1];
			for (i = 0; i < DataMatrixTables.symbols.Length; i++)
			{
				DataMatrixTables.symbolsBySize.Add(string.Format(DataMatrixTables.sizeKeyFormat, DataMatrixTables.symbols[i].SymbolWidth, DataMatrixTables.symbols[i].SymbolHeight), DataMatrixTables.symbols[i]);
			}
		}

		/// <summary>
		/// Same value as the height that GetDataCodewordsPerBlock treats specially.
		/// </summary>
		internal const int LargeSymbolHeight = 144;

		/// <summary>
		/// Same value as the block index from which GetDataCodewordsPerBlock returns 155 instead of
		/// 156.
		/// </summary>
		internal const int SpecialBlockThreshold = 8;

		private static int maxSquareDataCodewords;

		private static string sizeKeyFormat;

		private static Dictionary<string, DataMatrixSymbol> symbolsBySize;

		private static DataMatrixSymbol[] symbols;

		private static Dictionary<DataMatrixSymbolType, DataMatrixSymbol> symbolsByType;

		private static int[] sortKeys;
	}
}
