/*
 * Hosts a hidden, borderless DevExpress PdfViewer that loads a PDF file and prints it with
 * settings built from the caller's options. Callers take the shared instance from GetCurrent, call
 * LoadDocument and then PrintDocument, and read LastError when either returns false. CloseDocument
 * or Cleanup release the document afterwards. Printing turns system printer settings into PDF
 * printer settings and hooks a per-page handler for orientation and caller callbacks. It can show
 * MyPageSetup so the user can adjust the settings before printing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

using NETCommon;
using DevExpress.XtraPdfViewer;
using DevExpress.XtraPdfViewer.Forms;
using DevExpress.Pdf;
using System.Diagnostics;

namespace PrintServer.Core
{
    public class PdfPrintForm : Form
    {
        public PdfPrintForm() : base()
        {
            InitializeComponent();
            // The viewer is not added to the form's controls here; it serves only to load and
            // print.
            this.pdfViewer = new DevExpress.XtraPdfViewer.PdfViewer();
            this.pdfViewer.DetachStreamAfterLoadComplete = false;
            this.pdfViewer.DocumentChanged += (e , s ) => {
                if(loaded)
                {
                }
            };
        }

        DevExpress.XtraPdfViewer.PdfViewer pdfViewer;
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            loaded = true;
        }

        static PdfPrintForm _current = null;
        /// <summary>
        /// Creates the instance on the first call and returns the same one on every later call.
        /// </summary>
        public static PdfPrintForm GetCurrent()
        {
            if (_current == null)
            {
                _current = new PdfPrintForm();
            }
            return _current;
        }
        
        /// <summary>
        /// Returns true once the viewer loads the file. An OutOfMemoryException on the first
        /// attempt triggers exactly one retry with second set to true; any other failure, or a
        /// second OutOfMemoryException, stores its message in LastError and returns false.
        /// </summary>
        public bool LoadDocument(string filePath, bool second = false )
        {
            bool isPasswordError = false;
            try
            {
                pdfViewer.RenderPageContentWithDirectX = false;
                pdfViewer.ShowPrintStatusDialog = false;
                pdfViewer.LoadDocument(filePath);

                return true;
            }
            catch(OutOfMemoryException exOOM)
            {
                if( isPasswordError)
                {
                    return false;
                }
                else if( second)
                {
                    LastError = Utils.GetExceptionMessage(exOOM);
                    return false;
                }
                else
                {
                    // retry 1 more time, umfortunelety devexpress error in Async read often
                    return LoadDocument(filePath, true);
                }
            }
            catch (Exception ex)
            {
                LastError = Utils.GetExceptionMessage(ex);
                if (isPasswordError)
                {
                    LastError = "The document is password protected.";
                }
                return false;
            }
        }

        private bool loaded = false;
        
        public string LastError = "";

        /// <summary>
        /// Returns true after the print call returns. A cancelled preview returns false with an
        /// empty LastError; an exception returns false with its message and a stack trace.
        /// </summary>
        public bool PrintDocument(string printerName, bool preview, int copies, PdfPrintPageOrientation orientation = PdfPrintPageOrientation.Auto,
            PdfPrintScaleMode scaleMode = PdfPrintScaleMode.Fit, float scale = 100, PaperSource paperSource = null, EventHandler<QueryPageEventArgs> queryPageHandler = null, bool grayscale = false, string docuName = "")
        {
            PdfQueryPageSettingsEventHandler queryPageSettings = null;
            try
            {
                LastError = "";

                System.Drawing.Printing.PrinterSettings s = new System.Drawing.Printing.PrinterSettings();
                s.PrinterName = printerName;
                // A null paper source leaves the printer's default tray.
                if (paperSource != null)
                {
                    s.DefaultPageSettings.PaperSource = paperSource;
                }
                if( grayscale)
                {
                    try
                    {
                        // Any failure here is ignored, so a grayscale request never stops the
                        // print.
                        s.DefaultPageSettings.Color = false;
                    }
                    catch { }
                }

                PdfPrinterSettings p = new PdfPrinterSettings(s);
                p.EnableLegacyPrinting = false;
                p.ScaleMode = scaleMode;
                // Scale counts only in CustomScale mode; otherwise the default of 100 is ignored.
                if (scaleMode == PdfPrintScaleMode.CustomScale)
                {
                    p.Scale = scale;
                }

                p.PageOrientation = orientation;
                // Only 1 to 249 copies are applied; 0, negative or 250 and above leave the printer
                // default.
                if (copies > 0 && copies < 250)
                    p.Settings.Copies = (short)copies;

                this.pdfViewer.ShowPrintStatusDialog = false;
                // Captured by the handler and incremented before use, so the first queried page is
                // number 1.
                int pageNumber = 0;
                queryPageSettings = (x, y) =>
                {
                    // Exceptions inside the per-page handler are swallowed here rather than thrown
                    // into the print loop.
                    try
                    {
                        pageNumber++;
                        QueryPageEventArgs ea = new QueryPageEventArgs() { PageSettings = y.PageSettings, SkipAutoOrientation = false, PageNumber = pageNumber };
                        if (queryPageHandler != null)
                        {
                            // The caller's handler runs first and can change PageSettings or set
                            // SkipAutoOrientation to keep its own orientation.
                            queryPageHandler(null, ea);
                        }
                        if (!ea.SkipAutoOrientation)
                        {
                            if (orientation == PdfPrintPageOrientation.Auto)
                            {
                                SizeF size = y.PageSize;
                                // Example: an 842 by 595 page prints landscape; a square or taller
                                // page prints portrait.
                                y.PageSettings.Landscape = size.Width > size.Height;
                            }
                        }
                    }
                    catch
                    {
                    }
                };
                this.pdfViewer.QueryPageSettings += queryPageSettings;

                if (preview)
                {
                    using (MyPageSetup setup = new MyPageSetup())
                    {
                        if (String.IsNullOrEmpty(docuName))
                        {
                            docuName = Path.GetFileName(pdfViewer.DocumentFilePath);
                        }

                        // The dialog receives the viewer and the current settings; on OK its
                        // settings replace p, so the user's choices override the arguments.
                        setup.Initialize(this.pdfViewer, p);
                        if (setup.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            // An empty LastError lets callers tell a user cancel apart from a
                            // failure.
                            LastError = "";
                            return false;
                        }
                        p = setup.PrinterSettings;
                    }
                }
                pdfViewer.Print(p);

                return true;
            }
            catch (Exception ex)
            {
                this.LastError = "DXprint fail " + Utils.GetExceptionMessage(ex);
                // Captures the current call stack with file and line data where available.
                var trace = new StackTrace(true);
                this.LastError += "\r\n" + trace.ToString();

                return false;
            }
            finally
            {
                // Removing the handler keeps repeated calls on the shared viewer from stacking
                // handlers and old captured arguments.
                if (queryPageSettings != null)
                {
                    this.pdfViewer.QueryPageSettings -= queryPageSettings;
                }
            }
        }


        public void CloseDocument()
        {
            try
            {
                this.pdfViewer.CloseDocument();
            }
            catch { }
        }
        /// <summary>
        /// Each step has its own try, so a failure cannot skip later steps: close the document,
        /// clear the controls, dispose the viewer, close the form.
        /// </summary>
        public void Cleanup()
        {
            try
            {
                this.pdfViewer.CloseDocument();
            }
            catch { }
            try
            {
                this.Controls.Clear();
            }
            catch { }
            try
            {
                this.pdfViewer.Dispose();
            }
            catch { }
            try
            {
                this.Close();
            }
            catch { }
        }
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(647, 439);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PdfPrintForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PdfPrintForm";
            this.ResumeLayout(false);

		}

        #endregion
    }
}
