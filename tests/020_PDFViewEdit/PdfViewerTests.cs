using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PDFViewEdit;
using PDFViewEdit.Example;
using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Text;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The PDF viewer control of 020, hosted as its example program hosts it (shown under Xvfb).
    /// </summary>
    public class PdfViewerTests : IDisposable
    {
        /// <summary>
        /// A file per test instance, which Dispose deletes.
        /// </summary>
        readonly string _path = Path.Combine(Path.GetTempPath(), "v27_viewer_" + Guid.NewGuid().ToString("N") + ".pdf");
        readonly ViewerForm _form;
        readonly PDFViewer _viewer;

        public PdfViewerTests()
        {
            TestLicence.Use();
            // the example registers 031's PDF codec itself: one left by other tests is taken out
            for (Codec codec; (codec = AvailableCodecs.GetCodecByExtension(".pdf")) != null; )
                AvailableCodecs.RemoveCodec(codec);
            CreateDocument(_path);
            _form = new ViewerForm(_path);
            _form.Show();
            // Lets the messages from Show run before the viewer is inspected.
            Application.DoEvents();
            // The viewer must be exactly one direct child of the form.
            _viewer = _form.Controls.OfType<PDFViewer>().Single();
        }

        public void Dispose()
        {
            // closed as a host closes it: the page images are disposed, not left to the finalizer
            _viewer.Close();
            // the search dialogs the viewer makes (one in its constructor, one when the search is shown) are forms of their own
            foreach (SearchEx search in Application.OpenForms.OfType<SearchEx>().ToArray())
                search.Dispose();
            _form.Dispose();
            // Deleted last, after the viewer that opened it is closed.
            File.Delete(_path);
        }

        /// <summary>
        /// Three pages with a line of text each ("banana" on the second and third), and the bookmarks
        /// Chapter 1 (with Section 1.1) and Chapter 2.
        /// </summary>
        static void CreateDocument(string path)
        {
            // "banana" on pages 2 and 3 gives the search something to go on to in both directions.
            // Page one's text is what the copy test expects.
            string[] texts = { "Page one apple", "Page two banana", "Page three banana cherry" };
            using (PdfDocument document = new PdfDocument(PdfFormat.Pdf_14))
            {
                PdfFont font = document.FontManager.GetStandardFont(PdfStandardFontType.Helvetica);
                foreach (string text in texts)
                {
                    PdfPage page = new PdfPage(document, new RectangleF(0, 0, 300, 200));
                    document.Pages.Add(page);
                    using (PdfGraphics graphics = page.GetGraphics())
                        graphics.DrawString(text, font, 12, new PdfBrush(Color.Black), new RectangleF(20, 100, 260, 40),
                            PdfContentAlignment.Top | PdfContentAlignment.Left, false);
                }
                PdfBookmark chapter1 = new PdfBookmark(document, "Chapter 1");
                // Chapter 1 goes to page index 0, Section 1.1 to 1 and Chapter 2 to 2. The
                // bookmark test relies on this.
                chapter1.Destination = new PdfDestinationFit(document, document.Pages[0]);
                document.Bookmarks.Add(chapter1);
                PdfBookmark section = new PdfBookmark(document, "Section 1.1");
                section.Destination = new PdfDestinationFit(document, document.Pages[1]);
                chapter1.ChildBookmarks.Add(section);
                PdfBookmark chapter2 = new PdfBookmark(document, "Chapter 2");
                chapter2.Destination = new PdfDestinationFit(document, document.Pages[2]);
                document.Bookmarks.Add(chapter2);
                document.Save(path);
            }
        }

        /// <summary>
        /// A private field of a control (the designer's fields), by name.
        /// </summary>
        static T Get<T>(object owner, string name)
        {
            // Looked up on the runtime type. A renamed designer field gives null and a
            // NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void ThreePagePdfOpensWithThreeThumbnailsAndTheBookmarkTree()
        {
            Assert.Equal(3, _viewer.PageCount);
            Assert.Equal(_path, _viewer.GetOpenedPath());
            Thumbnails thumbnails = Get<Thumbnails>(_viewer, "thumbnails1");
            // The thumbnail control's own list, with one entry per page.
            Assert.Equal(3, Get<System.Collections.ICollection>(thumbnails, "thumbnails").Count);

            TreeView tree = Get<TreeView>(Get<BookmarkTree>(_viewer, "bookmarkTree1"), "treeView1");
            Assert.Equal(new[] { "Chapter 1", "Chapter 2" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            Assert.Equal("Section 1.1", tree.Nodes[0].Nodes[0].Text);
        }

        [Fact]
        public void TheExampleRegistersThePdfCodecAndShowsThePages()
        {
            Assert.IsType<PdfCodec>(AvailableCodecs.GetCodecByExtension(".pdf"));
            ImageViewer imageViewer = Get<ImageViewer>(_viewer, "imageViewer1");
            Assert.Equal(3, imageViewer.Images.Count);
            // the first page's text is drawn: dark pixels on the white page
            using (Bitmap page = imageViewer.Images[0].GetAsBitmap())
                Assert.Contains(Enumerable.Range(0, page.Width * page.Height),
                    i => page.GetPixel(i % page.Width, i / page.Width).GetBrightness() < 0.5f);
        }

        [Fact]
        public void ClickingABookmarkShowsItsPage()
        {
            TreeView tree = Get<TreeView>(Get<BookmarkTree>(_viewer, "bookmarkTree1"), "treeView1");
            // Calling the protected OnNodeMouseClick raises NodeMouseClick as a real click would.
            MethodInfo click = typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance);

            click.Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(tree.Nodes[1], MouseButtons.Left, 1, 5, 5) });
            // CurrentPage counts from 0, so Chapter 2 is the third page.
            Assert.Equal(2, _viewer.CurrentPage);

            click.Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(tree.Nodes[0].Nodes[0], MouseButtons.Left, 1, 5, 5) });
            Assert.Equal(1, _viewer.CurrentPage);
        }

        [Fact]
        public void ToolbarButtonsAndTheSearchDialogShowTheirTexts()
        {
            foreach (ToolStripItem item in Get<ToolStrip>(_viewer, "toolStripViewer").Items)
                if (item is ToolStripButton || item is ToolStripSplitButton)
                {
                    Assert.Equal(ToolStripItemDisplayStyle.Text, item.DisplayStyle);
                    Assert.NotEqual("", item.Text);
                    Assert.NotEqual("", item.ToolTipText);
                }
            Assert.Equal("Fit width", Get<ToolStripButton>(_viewer, "toolStripButtonFitWidth").Text);

            Get<ToolStripButton>(_viewer, "toolStripButtonSearchEx").PerformClick();
            SearchEx search = Get<SearchEx>(_viewer, "searchEx");
            Assert.Equal("Search", search.Text);
            Button stop = Get<Button>(search, "buttonStop");
            Assert.Equal("Stop", stop.Text);
            // The Stop button must lie inside the dialog's client area and not be cut off.
            Assert.InRange(stop.Bottom, 0, search.ClientSize.Height);
        }

        [Fact]
        public void NextAndLastPageMoveTheCurrentPage()
        {
            Assert.Equal(0, _viewer.CurrentPage);

            Get<Button>(_viewer, "buttonViewNext").PerformClick();
            Assert.Equal(1, _viewer.CurrentPage);

            Get<Button>(_viewer, "buttonLast").PerformClick();
            Assert.Equal(2, _viewer.CurrentPage);
            // On the last page there is no next page.
            Assert.False(Get<Button>(_viewer, "buttonViewNext").Enabled);
        }

        [Fact]
        public void TheTextToolStaysWhenThePageChanges()
        {
            Get<ToolStripButton>(_viewer, "toolStripButtonText").PerformClick();
            Get<Button>(_viewer, "buttonViewNext").PerformClick();
            // The same tool instance must remain on the image viewer after the page change.
            Assert.Same(Get<TextSelectionTool>(_viewer, "selTool"), Get<ImageViewer>(_viewer, "imageViewer1").VisualTool);
        }

        [Fact]
        public void FitWidthChangesTheZoom()
        {
            // Zoom and fit type are set to other values first, so the button has to change both.
            _viewer.ZoomFactor = 25;
            _viewer.FitType = FitType.zoomValue;

            Get<ToolStripButton>(_viewer, "toolStripButtonFitWidth").PerformClick();

            Assert.Equal(FitType.width, _viewer.FitType);
            Assert.NotEqual(25, _viewer.ZoomFactor);
            // the page now takes the width of the viewer
            ImageViewer imageViewer = Get<ImageViewer>(_viewer, "imageViewer1");
            // ZoomFactor is a percentage: a 300 px page at 200 shows 600 px wide. A shortfall of
            // up to 30 px, and 1 px over, is allowed.
            Assert.InRange(imageViewer.Image.Width * _viewer.ZoomFactor / 100, imageViewer.ClientSize.Width - 30, imageViewer.ClientSize.Width + 1);
        }

        [Fact]
        public void SearchFindsAWordOnPage2AndGoesOnInItsDirection()
        {
            Get<ToolStripButton>(_viewer, "toolStripButtonSearchEx").PerformClick();
            SearchEx search = Get<SearchEx>(_viewer, "searchEx");
            // Upper case on purpose: the match must ignore case, and the selection holds the text
            // as written on the page.
            Get<ComboBox>(search, "comboBoxText").Text = "BANANA";
            Get<Button>(search, "buttonDown").PerformClick();
            Assert.Equal(1, _viewer.CurrentPage);
            Assert.Equal("banana", Get<TextSelectionTool>(_viewer, "selTool").SelectedRegion.TextContent);

            // Down goes on to the match on page 3, and Up below returns to page 2.
            Get<Button>(search, "buttonDown").PerformClick();
            Assert.Equal(2, _viewer.CurrentPage);

            Get<Button>(search, "buttonUp").PerformClick();
            Assert.Equal(1, _viewer.CurrentPage);
        }

        [Fact]
        public void SelectAllAndCopyPutsThePageTextOnTheClipboard()
        {
            Get<ToolStripButton>(_viewer, "toolStripButtonText").PerformClick();
            Get<TextSelectionTool>(_viewer, "selTool").SelectAll();

            Get<ToolStripMenuItem>(_viewer, "copyToolStripMenuItem").PerformClick();

            // The current page is the first, whose only text is this line.
            Assert.Equal("Page one apple", Clipboard.GetText());
        }
    }
}
