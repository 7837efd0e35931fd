/*
 * Chooses the output subfolder for one split document and stores it in the split command's
 * OutputSubFolder. The subfolder-creation flag is checked first. Next comes a licensed template
 * branch that builds the name from the current time or from the barcode text. Last is a licensed
 * script branch that hands the command to a script runner. The template branch returns as soon as
 * it has set a value, so the script branch only runs when the template branch is off or
 * unlicensed. Names built from the barcode pass through ToFolderName, which drops characters that
 * are not allowed in file names.
 */
using BarcodeOCR.Contracts;
using BarcodeOCR.Contracts.Models;
using System;
using System.IO;

namespace Licensing
{
    internal static class SubfolderResolver
    {
        /// <summary>
        /// splitCommand is passed by ref so that the assigned subfolder, and any change the script
        /// runner makes to the command, reach the caller. customBarcodes is only passed on to the
        /// script runner.
        /// </summary>
        internal static void ResolveOutputSubfolder(QueueData queueData, CustomBarcode[] customBarcodes, ref SplitCommandTableModel splitCommand)
        {
            Localizer.LogDebug(StringTable.Get(66669));
            // Clearing the subfolder here does not end the method, so the template or script
            // branch below can still assign one.
            if (!queueData.ConfigData.CreateSubFolders)
            {
                Localizer.LogDebug(StringTable.Get(66807));
                splitCommand.OutputSubFolder = string.Empty;
            }
            if (queueData.ConfigData.UseSubfolderTemplate && LicenceManager.IsFeatureEnabled(StringTable.Get(33794)))
            {
                Localizer.LogDebug(StringTable.Get(66910));
                string subFolder = string.Empty;
                // A SelectedTemplate outside 0 to 8 matches no case and leaves subFolder empty.
                switch (queueData.ConfigData.SelectedTemplate)
                {
                    // Cases 0 to 4 format the current local time with a format string taken from
                    // the string table.
                    case 0:
                        Localizer.LogDebug(StringTable.Get(67001));
                        subFolder = DateTime.Now.ToString(StringTable.Get(67120));
                        break;
                    case 1:
                        Localizer.LogDebug(StringTable.Get(67137));
                        subFolder = DateTime.Now.ToString(StringTable.Get(67250));
                        break;
                    case 2:
                        Localizer.LogDebug(StringTable.Get(67261));
                        subFolder = DateTime.Now.ToString(StringTable.Get(67380));
                        break;
                    case 3:
                        Localizer.LogDebug(StringTable.Get(67403));
                        subFolder = DateTime.Now.ToString(StringTable.Get(67492));
                        break;
                    case 4:
                        Localizer.LogDebug(StringTable.Get(67497));
                        subFolder = DateTime.Now.ToString(StringTable.Get(67588));
                        break;
                    case 5:
                        Localizer.LogDebug(StringTable.Get(67593));
                        Localizer.LogDebug(StringTable.Get(67783) + queueData.ConfigData.SubfolderTemplateParameter);
                        try
                        {
                            // Each character of the parameter acts as a separator, so a parameter
                            // of "-_" splits "A-B_C" into A, B and C.
                            string[] parts = splitCommand.BarcodeText.Split(queueData.ConfigData.SubfolderTemplateParameter.ToCharArray());
                            string joined = string.Empty;
                            // The start, end offset and step of this walk come from the numeric
                            // configuration, so that configuration decides which parts are kept.
                            for (int index = ConfigNumbers.Get(9693); index < parts.Length - ConfigNumbers.Get(9701); index += ConfigNumbers.Get(9697))
                            {
                                string part = ToFolderName(parts[index]); joined += part + StringTable.Get(35055);
                            }
                            // subFolder is assigned only after the loop completes, so an exception
                            // leaves it empty instead of half built.
                            subFolder = joined;
                        }
                        catch (Exception ex)
                        {
                            Localizer.LogDebug(StringTable.Get(67846) + ex.ToString());
                        }
                        break;
                    case 6:
                        Localizer.LogDebug(StringTable.Get(67951));
                        Localizer.LogDebug(StringTable.Get(67783) + queueData.ConfigData.SubfolderTemplateParameter);
                        try
                        {
                            // The parameter is used as a custom DateTime format. An invalid format
                            // throws FormatException, which is logged and leaves subFolder empty.
                            subFolder = DateTime.Now.ToString(queueData.ConfigData.SubfolderTemplateParameter);
                        }
                        catch (Exception ex)
                        {
                            Localizer.LogDebug(StringTable.Get(67846) + ex.ToString());
                        }
                        break;
                    case 7:
                        Localizer.LogDebug(StringTable.Get(68123));
                        Localizer.LogDebug(StringTable.Get(67783) + queueData.ConfigData.SubfolderTemplateParameter);
                        Localizer.LogDebug(StringTable.Get(68301) + splitCommand.BarcodeText);
                        try
                        {
                            // A non-numeric parameter throws here. A negative one passes the
                            // length test but makes Substring throw. Both are caught below.
                            int length = Convert.ToInt32(queueData.ConfigData.SubfolderTemplateParameter);
                            if (splitCommand.BarcodeText.Length >= length)
                            {
                                // The start offset is configured, so a barcode that is long enough
                                // for the length alone can still overrun and throw, which is
                                // caught below.
                                subFolder = ToFolderName(splitCommand.BarcodeText.Substring(ConfigNumbers.Get(9705), length));
                            }
                        }
                        catch (Exception ex)
                        {
                            Localizer.LogDebug(StringTable.Get(67846) + ex.ToString());
                        }
                        break;
                    case 8:
                        Localizer.LogDebug(StringTable.Get(68364));
                        Localizer.LogDebug(StringTable.Get(67783) + queueData.ConfigData.SubfolderTemplateParameter);
                        Localizer.LogDebug(StringTable.Get(68301) + splitCommand.BarcodeText);
                        try
                        {
                            int length = Convert.ToInt32(queueData.ConfigData.SubfolderTemplateParameter);
                            if (splitCommand.BarcodeText.Length >= length)
                            {
                                // Takes the last length characters, so barcode ABC12345 with
                                // parameter 4 gives 2345.
                                subFolder = ToFolderName(splitCommand.BarcodeText.Substring(splitCommand.BarcodeText.Length - length, length));
                            }
                        }
                        catch (Exception ex)
                        {
                            Localizer.LogDebug(StringTable.Get(67846) + ex.ToString());
                        }
                        break;
                }
                // Trims the configured characters from both ends of the result before it is
                // stored. This runs for every template, including the empty fallback.
                char[] trimChars;  trimChars = new char[ConfigNumbers.Get(9709)]; trimChars[ConfigNumbers.Get(9713)] = (char)ConfigNumbers.Get(9717); subFolder = subFolder.Trim(trimChars);
                Localizer.LogDebug(StringTable.Get(68540) + subFolder + StringTable.Get(35872));
                splitCommand.OutputSubFolder = subFolder;
                // Returning here keeps the script branch from overriding a template result.
                return;
            }
            if (queueData.ConfigData.UseSubfolderScript && LicenceManager.IsFeatureEnabled(StringTable.Get(33831)))
            {
                Localizer.LogDebug(StringTable.Get(68599) + queueData.ConfigData.SubfolderScriptPath + StringTable.Get(35872));
                try
                {
                    Localizer.LogDebug(StringTable.Get(68700));
                    // The runner receives the command by ref and may set both OutputSubFolder and
                    // FileNameWithExtension, which are logged afterwards.
                    ScriptRunner.RunSubfolderScript(queueData, customBarcodes, ref splitCommand);
                    Localizer.LogDebug(StringTable.Get(68787) + splitCommand.OutputSubFolder + StringTable.Get(35872));
                    Localizer.LogDebug(StringTable.Get(68866) + splitCommand.FileNameWithExtension + StringTable.Get(35872));
                }
                catch (Exception ex)
                {
                    string message = StringTable.Get(68945);
                    Exception exception = ex;
                    string details;
                    if (ex == null)
                    {
                        details = null;
                    }
                    else
                    {
                        details = exception.ToString();
                    }
                    Localizer.LogDebug(message + details + StringTable.Get(35872));
                    Localizer.LogDebug(StringTable.Get(69062));
                    // A failing script leaves no subfolder, whatever it may have set before
                    // throwing.
                    splitCommand.OutputSubFolder = string.Empty;
                }
            }
        }

        /// <summary>
        /// Removes every character the platform rejects in file names, so A/B becomes AB. A result
        /// made only of dots and spaces, such as "..", becomes empty, while any other result is
        /// returned untrimmed.
        /// </summary>
        private static string ToFolderName(string value)
        {
            string name = string.Concat(value.Split(Path.GetInvalidFileNameChars()));
            return name.Trim('.', ' ').Length == 0 ? string.Empty : name;
        }
    }
}
