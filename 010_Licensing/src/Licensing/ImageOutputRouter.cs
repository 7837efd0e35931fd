/*
 * Chooses how an image file from the queue is split or converted. Both methods test three cases in
 * order. First, when image-to-PDF conversion is on and the extension contains a configured string,
 * the output name and path get a new extension and PdfProcessor converts the file. Second, a file
 * that queueData flags as a multi-page TIFF goes to DocumentSplitter. Anything else goes to
 * PdfProcessor. The secondary method differs only in calling SplitTiffWithoutBarcode and in the
 * configured flags it passes to ConvertToPdf.
 */
using System.IO;
using BarcodeOCR.Contracts.Models;
using NLog;

namespace Licensing
{
	internal static class ImageOutputRouter
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		internal static bool SplitImageFile(QueueData queueData, SplitCommandTableModel splitCommand, CustomBarcode[] barcodes)
		{
			// This is a substring match on an extension that includes its leading dot, not an
			// equality test.
			if (queueData.ConfigData.ConvertImagesToPdf && Path.GetExtension(queueData.FilePath).Contains(StringTable.Get(50949)))
			{
				Logger logger = ImageOutputRouter.Log;
				string message = StringTable.Get(59390);

				logger.Trace(message);
				// The name and the full path are both changed so they keep matching extensions.
				splitCommand.FileNameWithExtension = Path.ChangeExtension(splitCommand.FileNameWithExtension, StringTable.Get(59548));
				splitCommand.FullOutputPath = Path.ChangeExtension(splitCommand.FullOutputPath, StringTable.Get(59548));

				return new PdfProcessor().ConvertToPdf(queueData, splitCommand, barcodes, ConfigNumbers.Get(9481) != 0, ConfigNumbers.Get(9485) != 0);
			}
			if (queueData.ImageIsMultiPageTiffFile)
			{
				Log.Trace(StringTable.Get(59557));
				return DocumentSplitter.SplitTiff(queueData, splitCommand, barcodes);
			}
			Log.Trace(StringTable.Get(59674));
			return new PdfProcessor().ConvertToPdf(queueData, splitCommand, barcodes, ConfigNumbers.Get(9489) != 0, ConfigNumbers.Get(9493) != 0);
		}

		internal static bool SplitImageFileSecondary(QueueData queueData, SplitCommandTableModel splitCommand, CustomBarcode[] barcodes)
		{
			// Same test as the primary method, so both route a given file the same way.
			if (queueData.ConfigData.ConvertImagesToPdf && Path.GetExtension(queueData.FilePath).Contains(StringTable.Get(50949)))
			{
				Logger logger = ImageOutputRouter.Log;
				string message = StringTable.Get(59789);
				logger.Trace(message);
				splitCommand.FileNameWithExtension = Path.ChangeExtension(splitCommand.FileNameWithExtension, StringTable.Get(59548));
				splitCommand.FullOutputPath = Path.ChangeExtension(splitCommand.FullOutputPath, StringTable.Get(59548));
				return new PdfProcessor().ConvertToPdf(queueData, splitCommand, barcodes, ConfigNumbers.Get(9497) != 0, ConfigNumbers.Get(9501) != 0);
			}
			if (queueData.ImageIsMultiPageTiffFile)
			{
				Logger logger = ImageOutputRouter.Log;
				string message = StringTable.Get(59943);

				logger.Trace(message);

				return DocumentSplitter.SplitTiffWithoutBarcode(queueData, splitCommand, barcodes);
			}
			Log.Trace(StringTable.Get(60056));
			return new PdfProcessor().ConvertToPdf(queueData, splitCommand, barcodes, ConfigNumbers.Get(9505) != 0, ConfigNumbers.Get(9509) != 0);
		}
	}
}
