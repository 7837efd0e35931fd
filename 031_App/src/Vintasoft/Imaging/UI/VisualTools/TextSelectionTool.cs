using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Content.TextExtraction;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Text;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// A visual tool that selects and searches the text of the PDF pages shown in the viewer,
    /// and fills the selected text region with its brush.
    /// </summary>
    public class TextSelectionTool : VisualTool
    {

        #region Nested enum

        /// <summary>
        /// How the searched text is matched.
        /// </summary>
        public enum TextSearchMode
        {
            /// <summary>
            /// The text is matched as it is written.
            /// </summary>
            NormalText
        }

        #endregion



        #region Fields

        Brush _selectionBrush;

        TextRegion _selectedRegion;

        /// <summary>
        /// The image the selected region belongs to.
        /// </summary>
        VintasoftImage _selectedImage;

        /// <summary>
        /// The image index and the text position of the last found region; a search goes on from there.
        /// </summary>
        int _foundImageIndex = -1;
        int _foundPosition;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TextSelectionTool"/> class.
        /// </summary>
        /// <param name="selectionBrush">The brush that fills the selected text.</param>
        public TextSelectionTool(Brush selectionBrush)
        {
            _selectionBrush = selectionBrush;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the selected text region of the focused image; null when nothing is selected.
        /// </summary>
        public TextRegion SelectedRegion
        {
            get
            {
                return _selectedRegion;
            }
            set
            {
                _selectedRegion = value;
                _selectedImage = ImageViewer == null ? null : ImageViewer.Image;
                if (ImageViewer != null)
                    ImageViewer.Invalidate();
            }
        }

        #endregion



        #region Events

        /// <summary>
        /// Occurs when a search ends: with the found region, or with no region when the text is not found.
        /// </summary>
        public event EventHandler<TextSearchedEventArgs> TextSearched;

        #endregion



        #region Methods

        /// <summary>
        /// Selects all text of the focused image.
        /// </summary>
        public void SelectAll()
        {
            PdfPage page = GetPage(ImageViewer.FocusedIndex);
            SelectedRegion = page == null ? null : page.TextRegion;
        }

        /// <summary>
        /// Clears the selection.
        /// </summary>
        public void ClearSelection()
        {
            SelectedRegion = null;
        }

        /// <summary>
        /// Finds the next (or previous) place of the text, going on from the last found region or from the
        /// focused image, and raises <see cref="TextSearched"/> with the found region or with none.
        /// </summary>
        /// <param name="text">The text to find.</param>
        /// <param name="ignoreCase">Whether upper and lower case are the same.</param>
        /// <param name="searchMode">How the text is matched.</param>
        /// <param name="searchUp">Whether to search towards the first page.</param>
        /// <param name="currentImageOnly">Whether to search only the focused image.</param>
        public void FindText(string text, bool ignoreCase, TextSearchMode searchMode, bool searchUp, bool currentImageOnly)
        {
            int focusedIndex = ImageViewer.FocusedIndex;
            int imageIndex = focusedIndex;
            int position = searchUp ? int.MaxValue : -1;
            if (_foundImageIndex == focusedIndex && _selectedRegion != null)
                position = _foundPosition;
            StringComparison comparison = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;

            while (imageIndex >= 0 && imageIndex < ImageViewer.Images.Count)
            {
                PdfPage page = GetPage(imageIndex);
                if (page != null && text.Length > 0)
                {
                    List<PdfTextRegionSymbol> symbols = new List<PdfTextRegionSymbol>();
                    string pageText = GetPageText(page, symbols);
                    int found = -1;
                    if (searchUp)
                    {
                        int start = Math.Min(position, pageText.Length) - 1;
                        if (start >= 0)
                            found = pageText.LastIndexOf(text, start, comparison);
                    }
                    else
                        found = pageText.IndexOf(text, position + 1, comparison);
                    if (found >= 0)
                    {
                        _foundImageIndex = imageIndex;
                        _foundPosition = found;
                        OnTextSearched(new TextSearchedEventArgs(ImageViewer.Images[imageIndex], imageIndex, CreateRegion(symbols, found, text.Length)));
                        return;
                    }
                }
                if (currentImageOnly)
                    break;
                imageIndex += searchUp ? -1 : 1;
                position = searchUp ? int.MaxValue : -1;
            }
            _foundImageIndex = -1;
            OnTextSearched(new TextSearchedEventArgs(ImageViewer.Image, focusedIndex, null));
        }

        /// <summary>
        /// Raises the <see cref="TextSearched"/> event.
        /// </summary>
        protected virtual void OnTextSearched(TextSearchedEventArgs e)
        {
            if (TextSearched != null)
                TextSearched(this, e);
        }

        /// <summary>
        /// Fills the selected region, when it belongs to the shown image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            VintasoftImage image = ImageViewer.Image;
            if (_selectedRegion == null || image == null || image != _selectedImage)
                return;
            PdfPage page = PdfDocumentController.GetPageAssociatedWithImage(image);
            if (page == null)
                return;
            RectangleF rect = _selectedRegion.Rectangle;
            PointF[] points = new PointF[] { rect.Location, new PointF(rect.Right, rect.Bottom) };
            for (int i = 0; i < points.Length; i++)
                page.UnitsToPixels(ref points[i], image.Resolution);
            PointFAffineTransform.TransformPoints(ImageViewer.ViewerState.GetTransformToViewer(), points);
            e.Graphics.FillRectangle(_selectionBrush, RectangleF.FromLTRB(
                Math.Min(points[0].X, points[1].X), Math.Min(points[0].Y, points[1].Y),
                Math.Max(points[0].X, points[1].X), Math.Max(points[0].Y, points[1].Y)));
        }

        /// <summary>
        /// Returns the PDF page of the image at the specified index, or null.
        /// </summary>
        PdfPage GetPage(int imageIndex)
        {
            if (imageIndex < 0 || imageIndex >= ImageViewer.Images.Count)
                return null;
            return PdfDocumentController.GetPageAssociatedWithImage(ImageViewer.Images[imageIndex]);
        }

        /// <summary>
        /// Returns the text of the page (its lines joined by new lines) and fills, for each of its
        /// characters, the symbol it belongs to (null for the spaces and line breaks put between symbols).
        /// </summary>
        static string GetPageText(PdfPage page, List<PdfTextRegionSymbol> symbols)
        {
            StringBuilder result = new StringBuilder();
            foreach (PdfTextRegionLine line in page.TextRegion.Lines)
            {
                if (result.Length > 0)
                {
                    result.Append('\n');
                    symbols.Add(null);
                }
                string lineText = line.TextContent;
                int position = 0;
                foreach (PdfTextRegionSymbol symbol in line.Symbols)
                {
                    // the line puts a space between symbols that stand apart
                    if (position < lineText.Length && lineText[position] == ' ' && !symbol.Text.StartsWith(" "))
                    {
                        symbols.Add(null);
                        position++;
                    }
                    for (int i = 0; i < symbol.Text.Length; i++)
                        symbols.Add(symbol);
                    position += symbol.Text.Length;
                }
                result.Append(lineText);
            }
            return result.ToString();
        }

        /// <summary>
        /// Returns the region of the symbols of the specified part of the page text.
        /// </summary>
        static TextRegion CreateRegion(List<PdfTextRegionSymbol> symbols, int start, int length)
        {
            List<PdfTextRegionSymbol> regionSymbols = new List<PdfTextRegionSymbol>();
            for (int i = start; i < start + length; i++)
                if (symbols[i] != null && !regionSymbols.Contains(symbols[i]))
                    regionSymbols.Add(symbols[i]);
            return new PdfTextRegion(regionSymbols.ToArray(), new PdfTextRegionFormatter());
        }

        #endregion

    }
}
