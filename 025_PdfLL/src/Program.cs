/*
 * Runs as a command-line helper that does nothing unless its parent process has one of two
 * expected names. The number of arguments picks the job. Two arguments re-encode a TIFF in place
 * with JPEG compression. Four arguments start with a switch: append or prepend the pages of one
 * TIFF to another, or merge two PDFs into a new file. Three arguments write each PDF page's text
 * to a file, but only when the third argument matches a checksum of the source path. Failures
 * inside each job are caught and ignored, so the process just exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using Log2.Common;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Pdf;

namespace PdfLL
{
    static class Program
    {
        /// <summary>
        /// Returns the value of the first argument whose text, with '/' trimmed from both ends,
        /// starts with param (case-insensitive) and contains '=' after its first character. For
        /// example, "/Out=\"a.tif\"" with param "out" gives a.tif. It returns an empty string when
        /// no argument matches.
        /// </summary>
        static string GetParam(string[] args, string param)
        {
            string res = "";
            foreach (string arg in args)
            {
                string a = arg.Trim('/');
                if (a.ToLower().StartsWith(param.ToLower()))
                {
                    int i = a.IndexOf('=');
                    if (i > 0)
                    {
                        // Only the first '=' splits the argument, so "Key=a=b" yields "a=b";
                        // surrounding double quotes are removed from the value.
                        res = a.Substring(i + 1).Trim('"');
                        break;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            LogFileEx.Init("debug_log2");
            {
                String pname = "";

                // The WMI query selects the parent id of this process, which is looked up again to
                // get its name.
                string query = string.Format(
                                  "SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = {0}",
                                  Process.GetCurrentProcess().Id);
                // WMI is not there under Mono on Linux: /proc gives the parent's name.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    pname = ParentProcess.GetName(Process.GetCurrentProcess().Id);
                else
                using (ManagementObjectSearcher searcher =
                       new ManagementObjectSearcher("root\\CIMV2", query))
                using (var results = searcher.Get().GetEnumerator())
                {
                    // The first result is read without checking what MoveNext returned.
                    results.MoveNext();

                    using (var queryObj = results.Current)
                    {
                        // WMI reports ParentProcessId as an unsigned 32-bit value, so it is
                        // unboxed as uint before the int cast.
                        uint ppid = (uint)queryObj["ParentProcessId"];
                        using (Process ppp = Process.GetProcessById((int)ppid))
                        {
                            pname = ppp.ProcessName;
                        }
                    }
                }

                // The name comparison is case-insensitive. Any other parent ends the program
                // before any file is touched.
                if (pname.ToLower() != "edoc" && pname.ToLower() != "ipaperpdf")
                    return;

                // First application provided file name to convert it into TIFF with requested options. Let's convert it.
                if (args.Length == 2)
                {
                    try
                    {
                        // The output goes to a uniquely named temporary file so the source TIFF
                        // stays readable while it is re-encoded.
                        string tifname = Path.GetTempPath() + Guid.NewGuid().ToString() + ".tif";
                        if(File.Exists(tifname))
                        {
                            File.Delete(tifname);
                        }

                        using (var src = new TiffFile(args[0]))
                        {
                            using (var images = new ImageCollection())
                            {
                                // Every page is decoded to an image, so all pages are held in
                                // memory until they are saved.
                                for (int i = 0; i < src.Pages.Count; i++)
                                {
                                    images.Add(src.Pages[i].GetImage());
                                }

                                using (TiffEncoder encoder = new TiffEncoder())
                                {
                                    encoder.Settings.Compression = Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffCompression.Jpeg;
                                    // args[1] is the JPEG quality. A non-numeric value throws
                                    // here, and the catch below swallows it, leaving the source
                                    // untouched.
                                    encoder.Settings.JpegQuality = Int32.Parse(args[1]);
                                    using (var stream = new FileStream(tifname, FileMode.Create))
                                    {
                                        encoder.SaveImages(images, stream);
                                    }//end using
                                }
                                // The page images were created by GetImage, so they are disposed
                                // here rather than only removed.
                                images.ClearAndDisposeItems();
                            }
                        }
                        // The original is deleted and the temporary file takes its name only after
                        // the encoding has finished without an exception.
                        File.Delete(args[0]);
                        File.Move(tifname, args[0]);
                        return;
                    }
                    catch
                    {
                    }
                }

                // With four arguments, args[0] picks one operation. Since the switches differ, at
                // most one of the three branches below runs.
                if (args.Length == 4)
                {
                    if (args[0] == "-at")
                    {
                        try
                        {
                            // "-at" appends every page of args[2] to the end of args[1] and saves
                            // args[1] in place; args[3] is not read.
                            using (Stream fsource1 = new FileStream(args[1],FileMode.Open))
                            {
                                using (var src1 = new TiffFile(fsource1))
                                {
                                    using (Stream fsource2 = new FileStream(args[2], FileMode.Open))
                                    {
                                        using (var src2 = new TiffFile(fsource2))
                                        {
                                            foreach (TiffPage page in src2.Pages)
                                            {
                                                src1.Pages.Add(page);
                                            }

                                            // SaveChanges writes the modified page list back
                                            // through fsource1, which is why the source stream is
                                            // opened for reading and writing.
                                            src1.SaveChanges();
                                            fsource1.Close();
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                    }

                    if (args[0] == "-it")
                    {
                        try
                        {
                            using (Stream fsource1 = new FileStream(args[1], FileMode.Open))
                            {
                                using (var src1 = new TiffFile(fsource1))
                                {
                                    // "-it" puts the pages of args[2] in front of those of
                                    // args[1]. The original pages are copied aside and the list is
                                    // cleared so they can be re-added after the new ones.
                                    List<TiffPage> buffer1 = new List<TiffPage>();
                                    buffer1.AddRange(src1.Pages);
                                    src1.Pages.Clear();

                                    using (Stream fsource2 = new FileStream(args[2], FileMode.Open))
                                    {
                                        using (var src2 = new TiffFile(fsource2))
                                        {
                                            foreach (TiffPage page in src2.Pages)
                                            {
                                                src1.Pages.Add(page);
                                            }

                                            // For example, if args[1] has pages A,B and args[2]
                                            // has C, the saved order is C,A,B.
                                            foreach (TiffPage page in buffer1)
                                            {
                                                src1.Pages.Add(page);
                                            }

                                            src1.SaveChanges();
                                            fsource1.Close();
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                    }

                    if (args[0] == "-p")
                    {
                        // Merge two PDF files and save the result in the file given as fourth argument
                        try
                        {
                            // Both source PDFs stay open while saving, because pages taken from
                            // pdfDoc2 are added to pdfDoc1 and written out to args[3].
                            using (var fsource1 = new FileStream(args[1], FileMode.Open))
                            using (var pdfDoc1 = new PdfDocument(fsource1))
                            using (var fsource2 = new FileStream(args[2], FileMode.Open))
                            using (var pdfDoc2 = new PdfDocument(fsource2))
                            {
                                pdfDoc1.Pages.AddRange(pdfDoc2.Pages.ToArray());
                                // The author and producer fields of the merged document are
                                // overwritten with a fixed string.
                                pdfDoc1.DocumentInformation.Author = "eDocPrintPro - PDF printer driver - www.printer-vendor.example";
                                pdfDoc1.DocumentInformation.Producer = "eDocPrintPro - PDF printer driver - www.printer-vendor.example";
                                pdfDoc1.Save(args[3]);
                            }
                        }
                        catch(Exception)
                        {
                        }
                    }
                }

                // Three arguments mean: source PDF, target text file, and a numeric key.
                if (args.Length == 3)
                {
                    string fsource = args[0];
                    string ftarget = args[1];
                    int ikey = 0;
                    // Extract text from PDF document
                    if (Int32.TryParse(args[2], out ikey))
                    {
                        // Validate key
                        int sum = 17;
                        // The checksum is based only on the source path string, so the caller must
                        // compute the same value from the same path. The path must be non-empty,
                        // since its length is the modulus.
                        int applen = fsource.Length;
                        // Each of the 91 rounds adds the character at position sum % length. For
                        // example, for the path "ab", sum starts at 17, index 1 adds 'b' (98) to
                        // give 115, and index 115 % 2 = 1 adds 98 again.
                        for (int i = 0; i < 91; i++)
                        {
                            int index = sum % applen;
                            sum += fsource[index];
                        }

                        // A wrong or unparsable key makes the program exit silently without
                        // reading the PDF.
                        if (ikey == sum)
                        {
                            try
                            {
                                using (var pdfDoc1 = new PdfDocument(fsource))
                                {
                                    List<string> line = new List<string>();
                                    for (int i = 0; i < pdfDoc1.Pages.Count; i++)
                                    {
                                        // Each page's text is trimmed and added as one entry, so a
                                        // page containing line breaks still spans several lines in
                                        // the output.
                                        line.Add(pdfDoc1.Pages[i].TextRegion.TextContent.Trim());
                                    }
                                    // The target file is created or overwritten with the collected
                                    // page texts.
                                    File.WriteAllLines(ftarget, line.ToArray());
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
        }
    }
}
