/*
 * Builds a PNG error message from the processing stage at which the error happened.
 */
using System;
using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Png
{
    /// <summary>
    /// The exception that is thrown when a Portable Graphic Format (PNG) file error occurs.
    /// </summary>
    [Serializable]
    public class PngFileException : ImageFileException
    {
		internal PngFileException(ProcessingStage parameter, string text) : base(PngFileException.GetErrorMessage(parameter, text))
		{
		}

		internal PngFileException(ProcessingStage parameter) : base(PngFileException.GetErrorMessage(parameter, null))
		{
		}

		/// <summary>
		/// Each stage picks a fixed message, and only Unsupported appends the caller's text. The
		/// one-argument constructor passes that text as null, so its message is the fixed text
		/// alone. Stages not listed get the unknown-error message.
		/// </summary>
		private static string GetErrorMessage(ProcessingStage parameter, string text)
		{
			ProcessingStage stage = parameter;
			switch (stage)
			{
			case ProcessingStage.Signature:
				return StringTable.SignatureErrorMessage();
			case ProcessingStage.Header:
				return StringTable.HeaderErrorMessage();
			case ProcessingStage.Compression:
				return StringTable.CompressionErrorMessage();
			case ProcessingStage.Palette:
				return StringTable.PaletteErrorMessage();
			case ProcessingStage.ImageData:
				return StringTable.ImageDataErrorMessage();
			case ProcessingStage.Unsupported:
				return StringTable.UnsupportedFeatureMessage() + text;
			default:
				return StringTable.UnknownErrorMessage();
			}
		}
	}
}
