/*
 * Works out where each split document row is written, both in the destination folder and in the
 * error folder, from the queue's configuration. ResolveOutputPath is the main entry: it builds a
 * file name with GetOutputFileName, picks the extension and folder, and settles name clashes.
 * GetOutputFileName applies replacements, prepend and append text through ParseRenameTemplate,
 * which expands tokens such as {DATE}, {TIME} and {Checksum}, then optionally cleans invalid
 * characters. Rows that are errors, or that fail the name check or the duplicate rules, go through
 * GetErrorFilePath instead. When a numbered copy is wanted, both paths use GetIncrementorFileName.
 */
using BarcodeOCR.Contracts.Models;
using BarcodeOCR.Contracts.Models.Renaming;
using NLog;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;

namespace Licensing
{
    /// <summary>
    /// Provides the methods for rename management.
    /// </summary>
    static class ErrorFileNamer
    {
        /// <summary>
        /// Shared NLog logger named after this class, used by every method for Debug and Trace
        /// messages.
        /// </summary>
        static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Parses the rename template.
        /// </summary>
        private static string ParseRenameTemplate(QueueData queue, string template, string filepath, SplitCommandTableModel splitRow, bool firstPage)
        {
            // Tokens are replaced by exact, case-sensitive text, so a template without any tokens
            // comes back unchanged.
            logger.Debug("Parsing Rename Template: " + template + "...");
            // Each date token reads the local clock on its own; {YEAR} gives four digits, for
            // example 2024.
            template = template.Replace("{YEAR}", DateTime.Now.Year.ToString());
            // Months below ten get a leading zero, so March becomes "03" while November stays
            // "11"; {DAY} below does the same for the day.
            template = template.Replace("{MONTH}", DateTime.Now.Month.ToString().Length == 1 ? "0" + DateTime.Now.Month.ToString() : DateTime.Now.Month.ToString());
            template = template.Replace("{DAY}", DateTime.Now.Day.ToString().Length == 1 ? "0" + DateTime.Now.Day.ToString() : DateTime.Now.Day.ToString());
            // ToShortDateString follows the current culture, so the result may contain '/' or
            // other separators that are later caught by ReplaceInvalidCharacters or the
            // invalid-name check.
            template = template.Replace("{DATE}", DateTime.Now.ToShortDateString());
            // Blocks the calling thread for one second on every call, so every template parse,
            // whether replacement, prepend or append, adds at least that delay.
            System.Threading.Thread.Sleep(1000);
            // The lowercase test only decides whether to ask ValueFormatter for a value; Replace
            // itself matches "{RandomNumber}" exactly as written.
            if (template.ToLower().Contains("randomnumber"))
            {
                template = template.Replace("{RandomNumber}", ValueFormatter.GenerateNumber(queue.ConfigData, firstPage).ToString());
            }

            if (template.ToLower().Contains("randomtext"))
            {
                template = template.Replace("{RandomText}", ValueFormatter.GetGeneratedText(firstPage).ToString());
            }

            // {PAGENUM} is the number of pages in the split row, for example "3" for a three-page
            // row, and "1" when there is no row.
            if (splitRow != null)
            {
                template = template.Replace("{PAGENUM}", splitRow.PageNumbers.Count.ToString());
            }
            else
            {
                template = template.Replace("{PAGENUM}", "1");
            }

            // The "0000" format pads the millisecond to four digits, so 42 becomes "0042".
            string millisecond = DateTime.Now.Millisecond.ToString("0000");
            // Colons are swapped for dashes so the time can sit in a file name; "14:05:09" with 42
            // ms gives "14-05-09-0042".
            template = template.Replace("{TIME}", DateTime.Now.ToLongTimeString().Replace(":", "-") + "-" + millisecond);
            template = template.Replace("{FILENAME}", Path.GetFileNameWithoutExtension(filepath));

            // The checksum is an MD5 hash of the file's bytes, so filepath must point to a
            // readable file whenever the template mentions it.
            if (template.ToLower().Contains("checksum"))
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(filepath))
                    {
                        var hash = md5.ComputeHash(stream);
                        // BitConverter gives "AB-CD-…"; removing dashes and lowercasing yields 32
                        // lowercase hex characters.
                        template = template.Replace("{Checksum}", BitConverter.ToString(hash).Replace("-", "").ToLower());
                    }
                }
            }

            logger.Debug("Finsihed Raw Template: " + template + "...");
            return template;
        }

        /// <summary>
        /// Applies the file name replacements.
        /// </summary>
        internal static void ApplyFileNameReplacements(QueueData queue, ref string outputFilename, SplitCommandTableModel splitRow, bool firstPage)
        {
            // Replacements run in list order on the current name, so a later entry sees the text
            // produced by earlier ones.
            foreach (Replacement repl in queue.ConfigData.FileNameReplacements)
            {
                // Destination is treated as a template, so tokens in it are expanded against the
                // queue's source file before every occurrence of Source is swapped.
                if (outputFilename.Contains(repl.Source))
                {
                    string replacementString = ParseRenameTemplate(queue, repl.Destination, queue.FilePath, splitRow, firstPage);
                    outputFilename = outputFilename.Replace(repl.Source, replacementString);
                }
            }
        }
        /// <summary>
        /// Replaces the invalid characters.
        /// </summary>
        internal static void ReplaceInvalidCharacters(QueueData queue, ref string outputFilename)
        {
            // Rebuilds the name one character at a time, swapping each path separator, wildcard,
            // quote, angle bracket, pipe, tab, carriage return or line feed for the configured
            // text.
            logger.Debug("Removing invalid text from " + outputFilename + "...");
            string cleaned = string.Empty;
            string test = outputFilename;
            for (int i = 0; i < test.Length; i++)
            {
                var chr = test[i];
                if (chr.Equals('\\') ||
                    chr.Equals('/') ||
                    chr.Equals(':') ||
                    chr.Equals('*') ||
                    chr.Equals('?') ||
                    chr.Equals('"') ||
                    chr.Equals('<') ||
                    chr.Equals('>') ||
                    chr.Equals('|') ||
                    chr.Equals('\t') ||
                    chr.Equals('\r') ||
                    chr.Equals('\n') ||
                    chr.Equals(Environment.NewLine))
                {
                    // ReplaceText may be several characters or empty; with "_" the name "a/b:c"
                    // becomes "a_b_c", and with an empty string those characters are simply
                    // dropped.
                    cleaned += queue.ConfigData.ReplaceText;
                }
                else
                {
                    cleaned += chr;
                }
            }
            outputFilename = cleaned;
        }

        /// <summary>
        /// Parse a complete Output File Filename based on Queue settings.
        /// </summary>
        static string GetOutputFileName(QueueData queue, string barcodeText, SplitCommandTableModel splitRow, bool firstPage)
        {
            // The name is built in a fixed order: base name, pattern override, replacements,
            // prepend, append, then character cleanup last, so the cleanup also covers prepended
            // and appended text.
            logger.Debug("Getting Output File Name for " + barcodeText + "...");

            // The base name is either the source file's name without extension or the barcode
            // text, depending on UseOriginalFileName.
            string outputFilename = queue.ConfigData.UseOriginalFileName ? Path.GetFileNameWithoutExtension(queue.FilePath) : barcodeText;
            // A non-empty FileNameWithExtension on the row takes precedence over both choices
            // above.
            if (!string.IsNullOrEmpty(splitRow?.FileNameWithExtension))
            {
                Localizer.LogDebug($"The file name has been overwritten by the {{BARCODE}} Pattern: {splitRow.FileNameWithExtension}");
                logger.Trace($"Barcode found using Pattern Matching, overwriting FileName: {splitRow.FileNameWithExtension}...");
                outputFilename = splitRow.FileNameWithExtension;
            }

            //replacements
            if (queue.ConfigData.FileNameReplacements.Count > 0)
            {
                ApplyFileNameReplacements(queue, ref outputFilename, splitRow, firstPage);
            }

            //Prepend
            if (queue.ConfigData.Prepend)
            {
                // Prepend and append text are templates too, so each adds the one-second pause
                // from ParseRenameTemplate; they are added after replacements and so are not
                // subject to them.
                outputFilename = ParseRenameTemplate(queue, queue.ConfigData.PrependText, queue.FilePath, splitRow, firstPage) + outputFilename;
            }

            //Append
            if (queue.ConfigData.Append)
            {
                outputFilename += ParseRenameTemplate(queue, queue.ConfigData.AppendText, queue.FilePath, splitRow, firstPage);
            }

            if (queue.ConfigData.ReplaceInvalidCharacters)
            {
                ReplaceInvalidCharacters(queue, ref outputFilename);
            }
            logger.Trace("Finished Getting Output File Name from " + barcodeText + " OutputFilename:" + outputFilename + "...");
            return outputFilename;
        }


        /// <summary>
        /// Gets the error file path.
        /// </summary>
        internal static string GetErrorFilePath(QueueData queue, ErrorReason error, SplitCommandTableModel splitRow)
        {
            // Builds the full path for a document sent to the error folder, including the
            // duplicate handling set for errors.
            logger.Debug("Getting Error File Path..." + error.ToString());


            // The starting name is the source file name when RenameFilesInErrorFolder is set,
            // otherwise a fixed reason code such as "ERRORNOTEXTFOUND"; GetOutputFileName can
            // still swap it for the source name or the row's FileNameWithExtension.
            string outputFilename = queue.ConfigData.RenameFilesInErrorFolder ? Path.GetFileNameWithoutExtension(queue.FilePath) : GetErrorReasonName(error);

            //apply replacements but not nump since we don't know those errors yet
            outputFilename = GetOutputFileName(queue, outputFilename, splitRow, true);

            //Handle extensions
            if (splitRow != null && queue.ConfigData.ConvertImagesToPdf && (Path.GetExtension(queue.FilePath).ToLower().Contains(".tif") || Path.GetExtension(queue.FilePath).ToLower().Contains(".jpg")))
            {
                // For converted TIFF or JPG sources the extension comes from the row's existing
                // FullOutputPath, so that path must already carry the converted extension.
                outputFilename += Path.GetExtension(splitRow.FullOutputPath);
            }
            else
            {
                outputFilename += Path.GetExtension(queue.FilePath);
            }

            string outputPath = queue.ConfigData.ErrorFolderPath;

            if (splitRow != null && !string.IsNullOrEmpty(splitRow.OutputSubFolder))
            {
                logger.Trace($"Appending output subfolder to error path...");
                // A row's subfolder is mirrored under the error folder, so errors keep the same
                // layout as the destination.
                outputPath = Path.Combine(queue.ConfigData.ErrorFolderPath, splitRow.OutputSubFolder);//append folder to error path
                logger.Trace($"New Error path: {outputPath}");
            }

            outputFilename = Path.Combine(outputPath, outputFilename);

            // When the file exists and neither OverwriteErrorDups nor ErrorDuplicatesID is set,
            // the existing path is returned unchanged.
            if (File.Exists(outputFilename))
            {
                if (queue.ConfigData.OverwriteErrorDups)
                {
                    if (File.Exists(outputFilename))
                    {
                        // The existing error file is deleted here, before the caller writes the
                        // new one.
                        File.Delete(outputFilename);
                    }
                    return outputFilename;
                }
                else if (queue.ConfigData.ErrorDuplicatesID)
                {
                    // Gives a numbered name such as "ERRORNOTEXTFOUND_1.pdf" next to the existing
                    // file.
                    return GetIncrementorFileName(outputFilename, outputFilename);
                }
            }

            logger.Trace("Finsihed Getting Error File Path..." + outputFilename);
            return outputFilename;
        }

        /// <summary>
        /// Appends a number on the end of this filename until it is unique.
        /// </summary>
        static string GetIncrementorFileName(string originalFilename, string targetFilename)
        {
            bool fileExists;
            // The extension comes from originalFilename and the folder and base name from
            // targetFilename; both callers pass the same path.
            string destinationFilenameExtension = Path.GetExtension(originalFilename);
            string destinationFilename;

            string destinationFilenameNoExtension = Path.GetFileNameWithoutExtension(targetFilename);
            fileExists = true;

            int incrementer = 1;


            // For an existing "C:\err\scan.pdf" the base becomes "scan_", and numbering starts at
            // 1.
            if (File.Exists(targetFilename))
            {

                if (!destinationFilenameNoExtension.EndsWith("_"))
                {
                    destinationFilenameNoExtension += "_";//add underscore
                }
            }
            else
            {
                Localizer.LogDebug($"{targetFilename} does not exists. Return original targetpath.");
                if (!destinationFilenameNoExtension.EndsWith("_"))
                {
                    // A free target whose name does not end in "_" is returned as is; one ending
                    // in "_" still goes through the loop and gets a number.
                    return targetFilename;
                }

            }

            // Tries scan_1.pdf, scan_2.pdf and so on, stopping at the first name with no file;
            // there is no upper limit on the counter.
            do
            {
                destinationFilename = Path.Combine(Path.GetDirectoryName(targetFilename),
                    destinationFilenameNoExtension + incrementer.ToString() + destinationFilenameExtension);

                if (File.Exists(destinationFilename))
                {
                    incrementer++;
                }
                else
                {
                    fileExists = false;
                }
            } while (fileExists);



            logger.Debug("Get Non-Existing File Name: " + destinationFilename + "...");
            Localizer.LogDebug($"New Filename for duplicate: {destinationFilename} ");
            return destinationFilename;
        }

        /// <summary>
        /// Determines whether the specified file path is an image file.
        /// </summary>
        internal static bool IsImageFile(string filePath)
        {
            // Null or empty input throws ArgumentException rather than returning false.
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentException("Filepath param is null or empty");

            // The ToUpper call makes the match case-insensitive; a path with no extension gives an
            // empty string and falls to the default case.
            string extension = Path.GetExtension(filePath).ToUpper();
            switch (extension)
            {
                // Despite the method's name, PDF, RTF, DOC and DOCX count as true here alongside
                // the bitmap formats.
                case ".PDF":
                case ".TIF":
                case ".TIFF":
                case ".RTF":
                case ".DOCX":
                case ".DOC":
                case ".JPG":
                case ".JPEG":
                case ".BMP":
                case ".PNG":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether the specified file path is a supported document file.
        /// </summary>
        internal static bool IsSupportedDocumentFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentException("Filepath param is null or empty");

            // Accepts the same extensions as IsImageFile plus the RAR, ZIP and 7Z archive types.
            string extension = Path.GetExtension(filePath).ToUpper();
            switch (extension)
            {
                case ".PDF":
                case ".TIF":
                case ".TIFF":
                case ".RTF":
                case ".DOC":
                case ".DOCX":
                case ".JPG":
                case ".JPEG":
                case ".BMP":
                case ".PNG":
                case ".RAR":
                case ".ZIP":
                case ".7Z":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the output filepath. Note: This method does NOT save any output file, it just parses the 
        /// proper output file path.
        /// </summary>
        internal static SplitCommandTableModel ResolveOutputPath(QueueData queue, SplitCommandTableModel splitRow, bool firstPage)
        {
            // Logs the method name taken from the current stack frame along with the row.
            logger.Debug($"{new StackFrame().GetMethod().Name} '{splitRow}'");
            // The row is changed in place and also returned, so callers can use either reference.
            if (splitRow.IsErrorDocument)
            {
                //this tells the engine this is an error and we need to move it
                //to the error directory, the filename will be automatic and we dont need the actual 
                //document form config.
                splitRow.FullOutputPath = GetErrorFilePath(queue, splitRow.ErrorReason, splitRow);
                return splitRow;
            }

            //parse text
            string outputFileName = GetOutputFileName(queue, splitRow.BarcodeText, splitRow, firstPage);

            // Path.GetInvalidFileNameChars includes path separators; when ReplaceInvalidCharacters
            // is off, a barcode such as "A/B" is caught here and the row becomes an error
            // document.
            if (outputFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                splitRow.ErrorReason = ErrorReason.BarcodeOcrTextContainsInvalidFileNameChars;
                splitRow.IsErrorDocument = true;
                splitRow.FullOutputPath = GetErrorFilePath(queue, splitRow.ErrorReason, splitRow);
                return splitRow;
            }

            // Contains(".tif") also matches ".tiff", while ".jpeg" sources fail the ".jpg" test
            // and keep their own extension.
            string destinationPath;
            if (string.IsNullOrEmpty(splitRow.OutputSubFolder))
            {
                //Note: For PDF to JPG conversions the original extension will get converted so we'll need to 
                //fix that here.
                if (queue.ConfigData.ConvertImagesToPdf && (Path.GetExtension(queue.FilePath).ToLower().Contains(".tif") || Path.GetExtension(queue.FilePath).ToLower().Contains(".jpg")))
                {
                    // Converted sources take the extension already set on the row's
                    // FullOutputPath, which must be assigned before this call.
                    destinationPath = Path.Combine(queue.ConfigData.DestinationFolderPath, outputFileName + Path.GetExtension(splitRow.FullOutputPath));
                }
                else
                {
                    destinationPath = Path.Combine(queue.ConfigData.DestinationFolderPath, outputFileName + Path.GetExtension(queue.FilePath));

                }
            }
            else
            {
                // Only this subfolder branch creates directories; the destination folder itself is
                // expected to exist.
                destinationPath = Path.Combine(queue.ConfigData.DestinationFolderPath, splitRow.OutputSubFolder);

                //see comment above
                if (queue.ConfigData.ConvertImagesToPdf && (Path.GetExtension(queue.FilePath).ToLower().Contains(".tif") || Path.GetExtension(queue.FilePath).ToLower().Contains(".jpg")))
                {
                    destinationPath = Path.Combine(destinationPath, outputFileName + Path.GetExtension(splitRow.FullOutputPath));
                }
                else
                {
                    destinationPath = Path.Combine(destinationPath, outputFileName + Path.GetExtension(queue.FilePath));
                }

                //make sure the directory exists
                if (!Directory.Exists(Path.GetDirectoryName(destinationPath)))
                {
                    // CreateDirectory also builds any missing parent folders, so nested subfolder
                    // names work.
                    Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                }
            }
            //Before we return it let's check for dups and modify according to settings
            if (File.Exists(destinationPath))
            {
                Localizer.LogDebug($"The destination file exists: {destinationPath}");
                logger.Trace($"The destination file exists: {destinationPath}, checking dups...");
                // Duplicate options are checked in a fixed order: overwrite, numbered copy, move
                // to error, append; the first one set wins.
                if (queue.ConfigData.OverwriteTargetDuplicates)
                {
                    if (File.Exists(destinationPath))
                    {
                        // Deleting the existing target here means the later save writes a new file
                        // instead of failing on the clash.
                        File.Delete(destinationPath);
                    }
                    splitRow.FullOutputPath = destinationPath;
                    return splitRow;
                }
                else if (queue.ConfigData.TargetDuplicatesWithID)
                {
                    //changes the name but leaves the file alone,the service will copy this
                    //file to the new location
                    splitRow.FullOutputPath = GetIncrementorFileName(destinationPath, destinationPath);
                    return splitRow;
                }
                else if (queue.ConfigData.MoveDuplicatesFromTargetToError)
                {
                    //split row needs to be moved in this cass
                    splitRow.ErrorReason = ErrorReason.BarcodeOcrDuplicateTarget;
                    // The row is turned into an error with reason BarcodeOcrDuplicateTarget, and
                    // its path then uses that reason's name "ERRORBARCODEDUPLICATETARGET".
                    splitRow.IsErrorDocument = true;
                    splitRow.FullOutputPath = GetErrorFilePath(queue, splitRow.ErrorReason, splitRow);
                    return splitRow;
                }
                else if (queue.ConfigData.AppendPagesToExistingFile)
                {
                    //NOTE: Can't do this here because the split function will not save the file,
                    //the append function will worry about that since it's a COM object
                    //we'll just return the split row and let the engine handle it after the saving.
                    Localizer.LogDebug($"Appending option is enabled...{destinationPath}");
                    // The path of the existing file is returned unchanged, leaving the page append
                    // to whoever saves the row.
                    splitRow.FullOutputPath = destinationPath;
                    return splitRow;
                }
            }

            //no errors of above options
            splitRow.FullOutputPath = destinationPath;

            // With none of the duplicate options set, an existing destination path is still
            // returned as is.
            logger.Trace($"Finished Getting  Outputpath: " + splitRow?.ToString() + " FullOutputPath: " + destinationPath);
            return splitRow;
        }

        /// <summary>
        /// Converts the string error to a filename part.
        /// </summary>
        internal static string GetErrorReasonName(ErrorReason reason)
        {
            // Reason codes become the file name stem for error files; any reason not listed maps
            // to "ERRORBARCODEOCRUNKNOWN".
            switch (reason)
            {
                case ErrorReason.NoTextFoundOnPage:
                    return "ERRORNOTEXTFOUND";

                case ErrorReason.BarcodeOcrFileMissing:
                    return "ERRORBARCODEOCRFILEMISSING";
                case ErrorReason.BarcodeOcrDuplicateTarget:
                    return "ERRORBARCODEDUPLICATETARGET";
                case ErrorReason.BarcodeOcrFileLocked:
                    return "ERRORBARCODEOCRFILELOCKED";
                case ErrorReason.BarcodeOcrInvalidFileType:
                    return "ERRORBARCODEOCRINALIDFILETYPE";
                case ErrorReason.BarcodeOcrTextContainsInvalidFileNameChars:
                    return "ERRORBARCODEOCRTEXTCONTAINSINVALIDFILENAMECHARS";

                default:
                    return "ERRORBARCODEOCRUNKNOWN";
            }
        }
    }
}
