using System;
using System.Drawing;

namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    /// <summary>
    /// Edits an image page through the rectangles of its raster grid (tiles or strips).
    /// </summary>
    public interface IRasterGridEditor
    {
        /// <summary>
        /// Returns the rectangles of the raster grid of the page.
        /// </summary>
        Rectangle[] GetRasterEditorGrid(int pageIndex);

        /// <summary>
        /// Replaces the image of one rectangle of the raster grid of the page.
        /// </summary>
        void SetImageRect(int pageIndex, int rectIndex, VintasoftImage rectImage, EventHandler<ProgressEventArgs> progressDelegate);
    }
}
