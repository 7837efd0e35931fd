using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Document;
using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Imaging.Pdf;

namespace ImageProcessingLibrary
{
    /// <summary>
    /// A processing profile (.ipx) applied to image and PDF files with the imaging library's
    /// document cleanup commands, page by page.
    /// </summary>
    /// <remarks>
    /// The profile file is a list of steps; a step names a command of
    /// Vintasoft.Imaging.ImageProcessing.Document without its "Command" suffix and carries
    /// the command's settings as attributes:
    /// <code>
    /// &lt;Profile&gt;
    ///   &lt;Step Name="Deskew" BorderColorType="White" /&gt;
    ///   &lt;Step Name="Despeckle" /&gt;
    /// &lt;/Profile&gt;
    /// </code>
    /// </remarks>
    public class VSImageProcessing
    {
        /// <summary>The resolution PDF pages are rendered at.</summary>
        const float PdfRenderingResolution = 200;

        readonly List<XmlElement> _steps = new List<XmlElement>();

        /// <summary>
        /// Reads the steps of the profile file.
        /// </summary>
        public void FromXmlFile(string fileName)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(fileName);

            _steps.Clear();
            foreach (XmlElement step in xml.DocumentElement.SelectNodes("Step"))
                _steps.Add(step);
        }

        /// <summary>
        /// The command type a profile step names.
        /// </summary>
        static Type GetCommandType(XmlElement step)
        {
            string name = step.GetAttribute("Name");
            Type type = typeof(DeskewCommand).Assembly.GetType(typeof(DeskewCommand).Namespace + "." + name + "Command");
            if (type == null)
                throw new InvalidDataException("Unknown processing step: " + name);
            return type;
        }

        /// <summary>
        /// Creates the command a profile step names and sets the settings the step carries.
        /// </summary>
        static ProcessingCommandBase CreateCommand(XmlElement step)
        {
            ProcessingCommandBase command = (ProcessingCommandBase)Activator.CreateInstance(GetCommandType(step));
            foreach (XmlAttribute setting in step.Attributes)
            {
                if (setting.Name == "Name")
                    continue;
                PropertyDescriptor property = TypeDescriptor.GetProperties(command)[setting.Name];
                if (property == null)
                    throw new InvalidDataException("Unknown setting of " + step.GetAttribute("Name") + ": " + setting.Name);
                property.SetValue(command, property.Converter.ConvertFromInvariantString(setting.Value));
            }
            return command;
        }

        /// <summary>
        /// Applies the profile's steps to each page of <paramref name="inFile"/> (a PDF, or an image
        /// file the codecs read) and writes the pages to <paramref name="outFile"/>.
        /// </summary>
        /// <param name="inFile">The file to process.</param>
        /// <param name="outFile">The file to write; its extension names the format.</param>
        /// <param name="pagesProcessed">The indices of the pages a step changed.</param>
        /// <param name="skewAngles">The skew angle the deskew step found on each page (0 without one).</param>
        /// <param name="toPdf">Whether an output whose extension no image encoder writes is written as PDF.</param>
        public void ProcessFile(string inFile, string outFile, out int[] pagesProcessed, out float[] skewAngles, bool toPdf)
        {
            bool pdfIn = IsPdf(inFile);
            List<ProcessingCommandBase> commands = _steps.ConvertAll(CreateCommand);
            List<int> processed = new List<int>();

            using (ImageCollection pages = new ImageCollection())
            {
                if (pdfIn)
                {
                    using (PdfDocument document = new PdfDocument(inFile))
                    {
                        PdfRenderingSettings settings = new PdfRenderingSettings();
                        settings.Resolution = new Resolution(PdfRenderingResolution, PdfRenderingResolution);
                        for (int i = 0; i < document.Pages.Count; i++)
                            pages.Add(document.Pages[i].Render(settings, null, null));
                    }
                }
                else
                {
                    pages.Add(inFile);
                }

                skewAngles = new float[pages.Count];
                for (int i = 0; i < pages.Count; i++)
                {
                    VintasoftImage page = pages[i];
                    bool changed = false;
                    foreach (ProcessingCommandBase command in commands)
                    {
                        command.Results = new ProcessingCommandResults();
                        if (command.ExecuteInPlace(page))
                            changed = true;
                        if (command is DeskewCommand)
                            foreach (ProcessingCommandResult result in command.Results)
                                if (result is GetRotationAngleCommandResult)
                                    skewAngles[i] = (float)((GetRotationAngleCommandResult)result).Angle;
                    }
                    if (changed)
                        processed.Add(i);
                }

                EncoderBase encoder = CreateEncoder(outFile);
                if (encoder == null)
                {
                    if (!toPdf)
                        throw new NotSupportedException("No encoder for " + outFile);
                    encoder = new PdfEncoder(true);
                }
                using (encoder)
                using (FileStream stream = new FileStream(outFile, FileMode.Create, FileAccess.ReadWrite))
                {
                    if (encoder is PdfEncoder)
                        SavePdf(pages, stream, (PdfEncoder)encoder);
                    else
                        pages.SaveSync(stream, encoder);
                }
                pages.ClearAndDisposeItems();
            }
            pagesProcessed = processed.ToArray();
        }

        /// <summary>
        /// Writes the pages as a new PDF document, one image page each.
        /// </summary>
        static void SavePdf(ImageCollection pages, Stream stream, PdfEncoder encoder)
        {
            using (PdfDocument document = new PdfDocument())
            {
                foreach (VintasoftImage page in pages)
                    document.Pages.Add(encoder.EncodeImage(document, page, null));
                document.Save(stream);
            }
        }

        /// <summary>
        /// The encoder of the format the file's extension names, or null.
        /// </summary>
        static EncoderBase CreateEncoder(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".pdf":
                    return new PdfEncoder(true);
                case ".tif":
                case ".tiff":
                    return new TiffEncoder();
                case ".jpg":
                case ".jpeg":
                    return new JpegEncoder();
                case ".png":
                    return new PngEncoder();
            }
            return null;
        }

        static bool IsPdf(string fileName)
        {
            return string.Equals(Path.GetExtension(fileName), ".pdf", StringComparison.OrdinalIgnoreCase);
        }
    }
}
