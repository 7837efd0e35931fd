namespace Ocr.Interop
{
	/// <summary>
	/// The members of the hidden string table that the callers read and that the table does not hold.
	/// The texts are hidden; these members carry none (they return an empty string).
	/// </summary>
	internal sealed partial class EncodedStrings
	{
		internal static string DecodeLibrary32BitFilename()
		{
			return string.Empty;
		}

		internal static string DecodeLibrary64BitFilename()
		{
			return string.Empty;
		}

		internal static string DecodeBinarizationNotSetMessage()
		{
			return string.Empty;
		}

		internal static string DecodeCustomDictionaryFilenameTemplate()
		{
			return string.Empty;
		}

		internal static string DecodeDoubleQuotationMark()
		{
			return string.Empty;
		}

		internal static string DecodeFalseValue()
		{
			return string.Empty;
		}

		internal static string DecodeFiLigature()
		{
			return string.Empty;
		}

		internal static string DecodeFlLigature()
		{
			return string.Empty;
		}

		internal static string DecodeImageAlreadyInitializedMessage()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode29()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode30()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode31()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode32()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode33()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode34()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode35()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode36()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode37()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode38()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode39()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode40()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode41()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode42()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode43()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode44()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode45()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode46()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode47()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode48()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode49()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode50()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode51()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode52()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode53()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode54()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode55()
		{
			return string.Empty;
		}

		internal static string DecodeLanguageCode56()
		{
			return string.Empty;
		}

		internal static string DecodeLongDash()
		{
			return string.Empty;
		}

		internal static string DecodeMemoryAllocationFailedMessage()
		{
			return string.Empty;
		}

		internal static string DecodeNoImageToClearMessage()
		{
			return string.Empty;
		}

		internal static string DecodeNoImageToRecognizeMessage()
		{
			return string.Empty;
		}

		internal static string DecodeSingleQuotationMark()
		{
			return string.Empty;
		}

		internal static string DecodeTrainedDataMask()
		{
			return string.Empty;
		}

		internal static string DecodeTrueValue()
		{
			return string.Empty;
		}

	}
}
