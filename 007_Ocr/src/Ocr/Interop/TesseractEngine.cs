using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using Vintasoft.Imaging.Ocr.Results;

namespace Ocr.Interop
{
	/// <summary>
	/// The engine behind TesseractOcr: calls the C API of the system's Tesseract library.
	/// </summary>
	internal class TesseractEngine : IDisposable
	{
		/// <summary>
		/// The name the library is loaded by.
		/// </summary>
		internal const string LibraryName = "libtesseract.so.5";

		/// <summary>
		/// DllImport needs a constant, so the name is repeated here.
		/// </summary>
		const string Lib = LibraryName;

		IntPtr _library;
		IntPtr _api;
		bool _useCustomDictionaries;
		string _customDictionarySuffix;

		/// <summary>
		/// Takes over the library handle, which is freed in Dispose; the API handle is created at
		/// once.
		/// </summary>
		internal TesseractEngine(IntPtr libraryHandle)
		{
			_library = libraryHandle;
			_api = TessBaseAPICreate();
		}

		/// <summary>
		/// The custom dictionary settings are only stored when set, so they take effect at the next
		/// Init. user_words_suffix is passed only when dictionaries are on and the suffix is
		/// non-empty.
		/// </summary>
		internal int Init(string dataPath, string language, int oem, bool setOnlyNonDebugParams)
		{
			List<string> names = new List<string>();
			List<string> values = new List<string>();
			if (_useCustomDictionaries && !string.IsNullOrEmpty(_customDictionarySuffix))
			{
				names.Add("user_words_suffix");
				values.Add(_customDictionarySuffix);
			}
			// No config files are passed. The variable count goes as UIntPtr to match the native
			// size_t.
			return TessBaseAPIInit4(_api, dataPath, language, oem, null, 0,
				names.ToArray(), values.ToArray(), new UIntPtr((uint)names.Count), setOnlyNonDebugParams ? 1 : 0);
		}

		/// <summary>
		/// bytesPerLine is the row stride, e.g. 1000 pixels at 3 bytes each gives 3000.
		/// </summary>
		internal void SetRecognizedRegionAndMemory(IntPtr data, int width, int height, int bytesPerPixel, int bytesPerLine, int dpi)
		{
			TessBaseAPISetImage(_api, data, width, height, bytesPerPixel, bytesPerLine);
			TessBaseAPISetSourceResolution(_api, dpi);
		}

		/// <summary>
		/// In pixels of the image set last.
		/// </summary>
		internal void SetRecognizedRegion(int x, int y, int width, int height)
		{
			TessBaseAPISetRectangle(_api, x, y, width, height);
		}

		/// <summary>
		/// Recognizes the image; the callback gets the progress (0..100), and a non-zero answer cancels.
		/// </summary>
		internal int Recognize(IntPtr progressCallback)
		{
			// Mono gives back the caller's own delegate for a pointer made from one, so it is called untyped.
			Delegate callback = progressCallback == IntPtr.Zero ? null :
				Marshal.GetDelegateForFunctionPointer(progressCallback, typeof(ProgressCallback));
			// A new monitor for each call, deleted in the finally block.
			IntPtr monitor = TessMonitorCreate();
			// Tesseract calls this as it works; each call reads the progress and passes it on, and
			// a non-zero answer from the callback returns 1 to cancel.
			CancelFunc cancel = delegate(IntPtr cancelThis, int words)
			{
				return callback != null && (byte)callback.DynamicInvoke(TessMonitorGetProgress(monitor)) != 0 ? 1 : 0;
			};
			try
			{
				TessMonitorSetCancelFunc(monitor, cancel);
				return TessBaseAPIRecognize(_api, monitor);
			}
			finally
			{
				// Keeps the delegate reachable until recognition returns, so the collector cannot
				// free it while native code still holds its pointer.
				GC.KeepAlive(cancel);
				TessMonitorDelete(monitor);
			}
		}

		/// <summary>
		/// Walks the results symbol by symbol and gives each block, paragraph, line and word where it
		/// begins, before its children.
		/// </summary>
		internal RawOcrResult[] GetRecognitionResults()
		{
			// Null when there are no results to iterate, which differs from an empty array.
			IntPtr ri = TessBaseAPIGetIterator(_api);
			if (ri == IntPtr.Zero)
				return null;
			List<RawOcrResult> results = new List<RawOcrResult>();
			try
			{
				IntPtr pi = TessResultIteratorGetPageIterator(ri);
				int left, top, right, bottom;
				// When there is no first symbol, the result is an empty array.
				if (TessPageIteratorBoundingBox(pi, PageIteratorLevel.RIL_SYMBOL, out left, out top, out right, out bottom) == 0)
					return results.ToArray();
				do
				{
					// Relies on the levels being consecutive from RIL_BLOCK to RIL_SYMBOL. The
					// first symbol of a page gives five results (block, paragraph, line, word,
					// symbol), and a symbol inside a word gives one.
					for (PageIteratorLevel level = PageIteratorLevel.RIL_BLOCK; level <= PageIteratorLevel.RIL_SYMBOL; level++)
					{
						if (level == PageIteratorLevel.RIL_SYMBOL || TessPageIteratorIsAtBeginningOf(pi, level) != 0)
							results.Add(ReadResult(ri, pi, level));
					}
				}
				while (TessResultIteratorNext(ri, PageIteratorLevel.RIL_SYMBOL) != 0);
			}
			finally
			{
				// pi comes from ri and is not deleted on its own.
				TessResultIteratorDelete(ri);
			}
			return results.ToArray();
		}

		/// <summary>
		/// Results already read are copied into managed strings, so they stay valid after this.
		/// </summary>
		internal void FreeRecognitionResults()
		{
			TessBaseAPIClear(_api);
		}

		/// <summary>
		/// Returns whether the variable exists; any non-zero native value reads as true.
		/// </summary>
		internal bool GetVariable(string name, out bool value)
		{
			int v;
			bool found = TessBaseAPIGetBoolVariable(_api, name, out v) != 0;
			value = v != 0;
			return found;
		}

		internal bool GetVariable(string name, out int value)
		{
			return TessBaseAPIGetIntVariable(_api, name, out value) != 0;
		}

		internal bool GetVariable(string name, out double value)
		{
			return TessBaseAPIGetDoubleVariable(_api, name, out value) != 0;
		}

		internal bool GetVariable(string name, out string value)
		{
			// The string belongs to Tesseract and is not freed here, unlike recognized text.
			IntPtr text = TessBaseAPIGetStringVariable(_api, name);
			value = ReadUtf8(text);
			return text != IntPtr.Zero;
		}

		internal bool SetVariable(string name, string value)
		{
			return TessBaseAPISetVariable(_api, name, value) != 0;
		}

		internal void UseCustomDictionaries(bool use)
		{
			_useCustomDictionaries = use;
		}

		internal void SetCustomDictinarySuffix(string suffix)
		{
			_customDictionarySuffix = suffix;
		}

		internal string GetCustomDictinarySuffix()
		{
			return _customDictionarySuffix;
		}

		/// <summary>
		/// Ends the API but keeps its handle, so Init can be called again before Dispose.
		/// </summary>
		internal void DeInit()
		{
			TessBaseAPIEnd(_api);
		}

		public void Dispose()
		{
			// The API is deleted before the library is freed, since its functions live there.
			// Zeroing the handles makes a second Dispose do nothing.
			if (_api != IntPtr.Zero)
			{
				TessBaseAPIDelete(_api);
				_api = IntPtr.Zero;
			}
			if (_library != IntPtr.Zero)
			{
				NativeMethods.FreeLibrary(_library);
				_library = IntPtr.Zero;
			}
		}

		static RawOcrResult ReadResult(IntPtr ri, IntPtr pi, PageIteratorLevel level)
		{
			RawOcrResult result = new RawOcrResult();
			result.ApiLevel = level;
			result.RegionType = TessPageIteratorBlockType(pi);
			// Recognized text must be freed with TessDeleteText once copied.
			IntPtr text = TessResultIteratorGetUTF8Text(ri, level);
			result.Text = ReadUtf8(text);
			if (text != IntPtr.Zero)
				TessDeleteText(text);
			result.Confidence = TessResultIteratorConfidence(ri, level);
			TessPageIteratorBoundingBox(pi, level, out result.Left, out result.Top, out result.Right, out result.Bottom);
			TessPageIteratorBaseline(pi, level, out result.BaseLine_X1, out result.BaseLine_Y1, out result.BaseLine_X2, out result.BaseLine_Y2);
			int orientation, writingDirection, textlineOrder;
			float deskewAngle;
			TessPageIteratorOrientation(pi, out orientation, out writingDirection, out textlineOrder, out deskewAngle);
			result.ClassifierStepsCount = (OcrObjectOrientation)orientation;
			result.ClassifierTimeCount = (OcrObjectWritingDirection)writingDirection;
			if (level == PageIteratorLevel.RIL_WORD)
			{
				int bold, italic, underlined, monospace, serif, smallcaps, pointSize, fontId;
				// The font name belongs to Tesseract and is not freed here.
				result.FontName = ReadUtf8(TessResultIteratorWordFontAttributes(ri, out bold, out italic, out underlined,
					out monospace, out serif, out smallcaps, out pointSize, out fontId));
				result.FontBold = bold != 0;
				result.FontItalic = italic != 0;
				result.FontSerif = serif != 0;
				result.FontFixedPitch = monospace != 0;
				result.FontAntialisization = underlined != 0;
				result.FontSize = smallcaps != 0;
				result.WordDictionaryPermutation = TessResultIteratorWordIsNumeric(ri) != 0;
				result.IsWordFromDictionary = TessResultIteratorWordIsFromDictionary(ri) != 0;
			}
			else if (level == PageIteratorLevel.RIL_SYMBOL)
			{
				result.IsLigature = TessResultIteratorSymbolIsDropcap(ri) != 0;
				result.ConfidenceNext = TessResultIteratorSymbolIsSubscript(ri) != 0;
				result.ChoicesCount = TessResultIteratorSymbolIsSuperscript(ri) != 0;
			}
			return result;
		}

		/// <summary>
		/// Reads bytes up to the terminating zero, then decodes them all at once, so multi-byte
		/// characters stay whole. A null pointer gives null, and a lone zero byte gives "".
		/// </summary>
		static string ReadUtf8(IntPtr text)
		{
			if (text == IntPtr.Zero)
				return null;
			int length = 0;
			while (Marshal.ReadByte(text, length) != 0)
				length++;
			byte[] bytes = new byte[length];
			Marshal.Copy(text, bytes, 0, length);
			return Encoding.UTF8.GetString(bytes);
		}

		/// <summary>
		/// Receives the progress; a non-zero return cancels recognition.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate byte ProgressCallback(int progress);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate int CancelFunc(IntPtr cancelThis, int words);

		[DllImport(Lib)] static extern IntPtr TessBaseAPICreate();
		[DllImport(Lib)] static extern void TessBaseAPIDelete(IntPtr handle);
		[DllImport(Lib)] static extern int TessBaseAPIInit4(IntPtr handle, string datapath, string language, int oem,
			string[] configs, int configsSize, string[] varsVec, string[] varsValues, UIntPtr varsVecSize, int setOnlyNonDebugParams);
		[DllImport(Lib)] static extern void TessBaseAPISetImage(IntPtr handle, IntPtr imagedata, int width, int height, int bytesPerPixel, int bytesPerLine);
		[DllImport(Lib)] static extern void TessBaseAPISetSourceResolution(IntPtr handle, int ppi);
		[DllImport(Lib)] static extern void TessBaseAPISetRectangle(IntPtr handle, int left, int top, int width, int height);
		[DllImport(Lib)] static extern int TessBaseAPIRecognize(IntPtr handle, IntPtr monitor);
		[DllImport(Lib)] static extern IntPtr TessBaseAPIGetIterator(IntPtr handle);
		[DllImport(Lib)] static extern void TessBaseAPIClear(IntPtr handle);
		[DllImport(Lib)] static extern void TessBaseAPIEnd(IntPtr handle);
		[DllImport(Lib)] static extern int TessBaseAPISetVariable(IntPtr handle, string name, string value);
		[DllImport(Lib)] static extern int TessBaseAPIGetIntVariable(IntPtr handle, string name, out int value);
		[DllImport(Lib)] static extern int TessBaseAPIGetBoolVariable(IntPtr handle, string name, out int value);
		[DllImport(Lib)] static extern int TessBaseAPIGetDoubleVariable(IntPtr handle, string name, out double value);
		[DllImport(Lib)] static extern IntPtr TessBaseAPIGetStringVariable(IntPtr handle, string name);
		[DllImport(Lib)] static extern IntPtr TessMonitorCreate();
		[DllImport(Lib)] static extern void TessMonitorDelete(IntPtr monitor);
		[DllImport(Lib)] static extern void TessMonitorSetCancelFunc(IntPtr monitor, CancelFunc cancelFunc);
		[DllImport(Lib)] static extern int TessMonitorGetProgress(IntPtr monitor);
		[DllImport(Lib)] static extern void TessDeleteText(IntPtr text);
		[DllImport(Lib)] static extern IntPtr TessResultIteratorGetPageIterator(IntPtr ri);
		[DllImport(Lib)] static extern void TessResultIteratorDelete(IntPtr ri);
		[DllImport(Lib)] static extern int TessResultIteratorNext(IntPtr ri, PageIteratorLevel level);
		[DllImport(Lib)] static extern IntPtr TessResultIteratorGetUTF8Text(IntPtr ri, PageIteratorLevel level);
		[DllImport(Lib)] static extern float TessResultIteratorConfidence(IntPtr ri, PageIteratorLevel level);
		[DllImport(Lib)] static extern IntPtr TessResultIteratorWordFontAttributes(IntPtr ri, out int isBold, out int isItalic,
			out int isUnderlined, out int isMonospace, out int isSerif, out int isSmallcaps, out int pointsize, out int fontId);
		[DllImport(Lib)] static extern int TessResultIteratorWordIsFromDictionary(IntPtr ri);
		[DllImport(Lib)] static extern int TessResultIteratorWordIsNumeric(IntPtr ri);
		[DllImport(Lib)] static extern int TessResultIteratorSymbolIsSuperscript(IntPtr ri);
		[DllImport(Lib)] static extern int TessResultIteratorSymbolIsSubscript(IntPtr ri);
		[DllImport(Lib)] static extern int TessResultIteratorSymbolIsDropcap(IntPtr ri);
		[DllImport(Lib)] static extern int TessPageIteratorIsAtBeginningOf(IntPtr pi, PageIteratorLevel level);
		[DllImport(Lib)] static extern int TessPageIteratorBoundingBox(IntPtr pi, PageIteratorLevel level, out int left, out int top, out int right, out int bottom);
		[DllImport(Lib)] static extern int TessPageIteratorBaseline(IntPtr pi, PageIteratorLevel level, out int x1, out int y1, out int x2, out int y2);
		[DllImport(Lib)] static extern PolyBlockType TessPageIteratorBlockType(IntPtr pi);
		[DllImport(Lib)] static extern void TessPageIteratorOrientation(IntPtr pi, out int orientation, out int writingDirection, out int textlineOrder, out float deskewAngle);
	}
}
