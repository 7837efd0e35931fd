using Vintasoft.Imaging.Ocr.Results;

namespace Ocr.Interop
{
	/// <summary>
	/// One result of the walk over the engine's results: a block, paragraph, line, word or symbol,
	/// given parent before child. The members carry the names the callers read; where a name and
	/// the place it is passed to differ, the member holds what that place takes (said at the member).
	/// </summary>
	internal class RawOcrResult
	{
		internal PageIteratorLevel ApiLevel;
		internal PolyBlockType RegionType;
		internal string Text;
		internal int Left;
		internal int Top;
		internal int Right;
		internal int Bottom;
		internal int BaseLine_X1;
		internal int BaseLine_Y1;
		internal int BaseLine_X2;
		internal int BaseLine_Y2;
		internal float Confidence;
		/// <summary>Passed as the orientation of the object.</summary>
		internal OcrObjectOrientation ClassifierStepsCount;
		/// <summary>Passed as the writing direction of the object.</summary>
		internal OcrObjectWritingDirection ClassifierTimeCount;
		internal string FontName;
		internal bool FontBold;
		internal bool FontItalic;
		internal bool FontSerif;
		internal bool FontFixedPitch;
		/// <summary>Passed as the underlined flag of the font.</summary>
		internal bool FontAntialisization;
		/// <summary>Passed as the small-caps flag of the font.</summary>
		internal bool FontSize;
		/// <summary>Passed as the numeric flag of the word.</summary>
		internal bool WordDictionaryPermutation;
		internal bool IsWordFromDictionary;
		/// <summary>Passed as the drop-cap flag of the symbol.</summary>
		internal bool IsLigature;
		/// <summary>Passed as the subscript flag of the symbol.</summary>
		internal bool ConfidenceNext;
		/// <summary>Passed as the superscript flag of the symbol.</summary>
		internal bool ChoicesCount;
	}
}
