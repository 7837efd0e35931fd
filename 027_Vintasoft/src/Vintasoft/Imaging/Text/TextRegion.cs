namespace Vintasoft.Imaging.Text
{
    using System.Drawing;

    /// <summary>
    /// Represents a region of text on an image or a page: the text and the rectangle it takes.
    /// </summary>
    public abstract class TextRegion
    {
        #region Properties

        /// <summary>
        /// Gets the rectangle of the region, in the units of the page or image that holds it.
        /// </summary>
        public abstract RectangleF Rectangle { get; }

        /// <summary>
        /// Gets the text of the region; lines are separated by new lines.
        /// </summary>
        public abstract string TextContent { get; }

        #endregion

    }
}
