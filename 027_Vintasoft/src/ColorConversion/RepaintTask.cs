namespace ColorConversion {
    using System.Drawing;

    internal partial class RepaintTask {
        /// <summary>
        /// Returns the rectangle to repaint; empty means the whole viewer.
        /// </summary>
        internal Rectangle GetInvalidateRect() {
            return this.region;
        }
    }
}
