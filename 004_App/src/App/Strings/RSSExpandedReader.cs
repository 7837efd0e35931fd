/*
 * Holds the fixed tables and setup for reading RSS Expanded barcodes and their stacked form. The
 * static constructor runs once per type before any instance is made, and derives reversed finder
 * patterns and two folded values from them. The instance constructors set scan options on the base
 * decoder. The stacked subclass only sets IsStacked and fills its own offset table.
 */
using System;
using Vintasoft.Barcode;
using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
	/// <summary>
	/// Reader of "RSSExpanded" barcodes.
	/// </summary>
	internal class RssExpandedDecoder : BarcodeDecoder
	{
		#region Constants

		internal const int SegmentBits = 15;
		internal const int ShortBits = 5;
		internal const int MediumBits = 9;
		internal const int LongBits = 17;
		internal const int CheckBits = 8;
		internal const int PairBits = 8;

		#endregion



		#region Fields

		/// <summary>
		/// Left false by the base constructors; only RssExpandedStackedDecoder sets it to true.
		/// </summary>
		internal bool IsStacked;

		#endregion



		#region Static fields

		/// <summary>
		/// Six rows of five widths each. ReversedFinderPatterns is built from these rows in the
		/// same order, so row i of both tables describes the same pattern.
		/// </summary>
		static int[][] FinderPatterns

 = new int[][]{
			 new int[]{1,8,4,1,1},// 0//
			 new int[]{3,6,4,1,1},// 1//
			 new int[]{3,4,6,1,1},// 2//
			 new int[]{3,2,8,1,1},// 3//
			 new int[]{2,6,5,1,1},// 4 //
			 new int[]{2,2,9,1,1} // 5 //
			 };
		static int[][] ReversedFinderPatterns
 = null;

		static int[][] CharacterWeights = new int[][]{
			 new int[]{},
			 new int[]{1,3,9,27,81,32,96,77},
			 new int[]{20,60,180,118,143,7,21,63},
			 new int[]{189,145,13,39,117,140,209,205},
			 new int[]{193,157,49,147,19,57,171,91},
			 new int[]{62,186,136,197,169,85,44,132},
			 new int[]{185,133,188,142,4,12,36,108},
			 new int[]{113,128,173,97,80,29,87,50},
			 new int[]{150,28,84,41,123,158,52,156},
			 new int[]{46,138,203,187,139,206,196,166},
			 new int[]{76,17,51,153,37,111,122,155},
			 new int[]{43,129,176,106,107,110,119,146},
			 new int[]{16,48,144,10,30,90,59,177},
			 new int[]{109,116,137,200,178,112,125,164},
			 new int[]{70,210,208,202,184,130,179,115},
			 new int[]{134,191,151,31,93,68,204,190},
			 new int[]{148,22,66,198,172,94,71,2},
			 new int[]{6,18,54,162,64,192,154,40},
			 new int[]{120,149,25,75,14,42,126,167},
			 new int[]{79,26,78,23,69,207,199,175},
			 new int[]{103,98,83,38,114,131,182,124},
			 new int[]{161,61,183,127,170,88,53,159},
			 new int[]{55,165,73,8,24,72,5,15},
			 new int[]{45,135,194,160,58,174,100,89}
		};

		static int[] FinderSequence2 = new int[]{0,1};
		static int[] FinderSequence3 = new int[]{0,3,2};

		static int[] FinderSequence4 = new int[]{0,5,2,7};

		static int[] FinderSequence5 = new int[]{0,9,2,7,4};
		static int[] FinderSequence6 = new int[]{0,9,2,7,6,11 };
		static int[] FinderSequence7 = new int[]{0,9,2,7,8,11,10};
		static int[] FinderSequence8 = new int[]{0,1,2,3,4,5,6,7};
		static int[] FinderSequence9 = new int[]{0,1,2,3,4,5,6,9,8};

		static int[] FinderSequence10 = new int[]{0,1,2,3,4,5,6,9,10,11};
		static int[] FinderSequence11 = new int[]{0,1,2,3,4,7,6,9,8,11,10};

		/// <summary>
		/// Indexed by a count. Entries 0 to 3 are empty, and from index 4 on each entry holds
		/// (index + 1) / 2 values: 4 gives FinderSequence2, 5 and 6 give FinderSequence3, and 21
		/// and 22 give FinderSequence11.
		/// </summary>
		static int[][] FinderSequences = new int[][]{
			new int[]{},
			new int[]{} ,

			new int[]{} ,
			new int[]{} ,
			FinderSequence2,
			FinderSequence3,
			FinderSequence3,

			FinderSequence4 ,
			FinderSequence4 ,

			FinderSequence5 ,
			FinderSequence5 ,
			FinderSequence6 ,
			FinderSequence6 ,
			FinderSequence7 ,
			FinderSequence7 ,
			FinderSequence8 ,
			FinderSequence8 ,
			FinderSequence9 ,
			FinderSequence9 ,
			FinderSequence10 ,
			FinderSequence10 ,
			FinderSequence11 ,
			FinderSequence11
		};


		/// <summary>
		/// Both values are set once by the static constructor, from row 0 of FinderPatterns and
		/// from its reversed copy, each folded over all five widths.
		/// </summary>
		internal static int FirstPatternValue;
		internal static int FirstPatternReverseValue;

		#endregion



		#region Constructors

		internal RssExpandedDecoder()
		: this(BarcodeType.RSSExpanded)
		{
		}

		internal RssExpandedDecoder(BarcodeType barcodeType)
			: base(barcodeType)
		{
			// Both fields belong to the base decoder. The stacked subclass chains through this
			// constructor, so it gets the same settings.
			_needReverseCheckLine = true;

			_minLineLength = 14;
		}

		static RssExpandedDecoder()
		{
			ReversedFinderPatterns = new int[FinderPatterns.Length][];
			for (int i = 0; i < FinderPatterns.Length; i++)
				ReversedFinderPatterns[i] = SystemHelper.ReversedCopy(FinderPatterns[i]);
			FirstPatternValue = GeometryHelper.DigitsToNumber(0, 5, FinderPatterns[0]);
			FirstPatternReverseValue = GeometryHelper.DigitsToNumber(0, 5, ReversedFinderPatterns[0]);
		}

		#endregion

		[global::System.Runtime.CompilerServices.SpecialName]
		internal override global::System.Boolean ReverseCheckEnabled()
		{
			return true;
		}

		private static int GetCharacterValue(int[] widths)
		{
			// Passes the widths to CheckDigits.bbi with the fixed arguments 17, 4 and true, and
			// returns its result unchanged.
			return CheckDigits.bbi(widths, 17, 4, true);
		}
	}


	/// <summary>
	/// Reader for "RSSExpandedStacked" barcode.
	/// </summary>
	internal class RssExpandedStackedDecoder : RssExpandedDecoder
	{
		#region Static fields

		/// <summary>
		/// Eleven rows whose lengths drop from eleven entries to one. Even-indexed rows are all
		/// false, while odd-indexed rows alternate false and true, starting with false.
		/// </summary>
		static bool[][] SequenceParities = new bool[][]{
			new bool[]{false,false,false,false,false,false,false,false,false,false,false},	//0
			new bool[]{false,true ,false,true ,false,true },				//1
			new bool[]{false,false,false,false},							//2
			new bool[]{false,true ,false },									//3
			new bool[]{false,false,false },									//4
			new bool[]{false,true },										//5
			new bool[]{false,false},										//6
			new bool[]{false,true },										//7
			new bool[]{false,false},										//8
			new bool[]{false,true },										//9
			new bool[]{false},												//10
		};

		static int[] SegmentOffsets = null;

		#endregion



		#region Constructors

		internal RssExpandedStackedDecoder()
		: base(BarcodeType.RSSExpandedStacked)
		{
			IsStacked = true;
		}

		/// <summary>
		/// Starts at 8 and adds 5 + 16 = 21 each step, giving 8, 29, 50 and so on, up to 8 + 11 *
		/// 21 = 239 at index 11.
		/// </summary>
		static RssExpandedStackedDecoder()
		{
			SegmentOffsets = new int[12];

			SegmentOffsets[0] = 8;

			for (int index = 1; index < 12; index++)
				SegmentOffsets[index] = SegmentOffsets[index - 1]+5 + 16;
		}

		#endregion
	}
}
