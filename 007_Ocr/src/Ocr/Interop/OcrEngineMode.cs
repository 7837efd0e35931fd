	namespace Ocr.Interop
	{
		/// <summary>
		/// Produce output from tesseract, cube or use all.
		/// </summary>
		internal enum OcrEngineMode
		{
			/// <summary>
			/// Run Tesseract only.
			/// </summary>
			TesseractOnly,

			/// <summary>
			/// Run cube only.
			/// </summary>
			CubeOnly,

			/// <summary>
			/// Run both and combine results - not used at present.
			/// </summary>
			TesseractAndCube,

			/// <summary>
			/// Specify this mode when cube and tesseract are configured combined, and only Tesseract Data Files are needed.
			/// </summary>
			Default
		}
}
