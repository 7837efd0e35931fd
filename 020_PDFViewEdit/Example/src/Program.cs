using System;
using System.Windows.Forms;
using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;

namespace PDFViewEdit.Example
{
    /// <summary>
    /// Shows the PDF viewer control in a window and opens the file named on the command line.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new ViewerForm(args.Length > 0 ? args[0] : null));
        }
    }

    /// <summary>
    /// A window that holds the PDF viewer control.
    /// </summary>
    public class ViewerForm : Form
    {
        PDFViewer viewer = new PDFViewer();
        string path;

        public ViewerForm(string path)
        {
            this.path = path;
            Text = "PDFViewEdit";
            ClientSize = new System.Drawing.Size(900, 700);
            viewer.Dock = DockStyle.Fill;
            Controls.Add(viewer);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // the codec registry does not find 031's PDF codec by itself (its names are hidden texts)
            if (AvailableCodecs.GetCodecByExtension(".pdf") == null)
                AvailableCodecs.AddCodec(new PdfCodec());
            if (path != null)
                viewer.LoadPdf(path);
        }
    }
}
