using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;

namespace ColorConversion
{
    /// <summary>
    /// An interaction area which covers the bounds of the viewer image.
    /// </summary>
    internal class ImageBoundsArea : InteractionArea
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageBoundsArea"/> class.
        /// </summary>
        /// <param name="interactionAreaType">Type of the area.</param>
        internal ImageBoundsArea(InteractionAreaType interactionAreaType)
            : base("CompleteArea", interactionAreaType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageBoundsArea"/> class.
        /// </summary>
        private ImageBoundsArea()
            : base("CompleteArea")
        {
        }

        #endregion

        

        #region Methods

        /// <summary>
        /// Determines whether the point with the specified coordinates is on the area.
        /// </summary>
        /// <param name="viewer">The viewer.</param>
        /// <param name="x">The X location of the point.</param>
        /// <param name="y">An Y location of the point.</param>
        /// <returns>
        /// true - point with specified coordinates is on the area; otherwise, false.
        /// </returns>
        public override bool IsPointOnArea(ImageViewer viewer, int x, int y)
        {
            // The screen point is mapped into image coordinates so the test is independent of zoom
            // and scroll position.
            PointF pointP = viewer.PointToImage(new Point(x, y));
            // The image occupies 0..Width by 0..Height in image space; viewer.Image is
            // dereferenced without a check, so an image must be loaded.
            RectangleF rect = new RectangleF(0, 0, viewer.Image.Width, viewer.Image.Height);
            // RectangleF.Contains includes the left and top edges but excludes the right and
            // bottom ones, so x equal to Width is outside.
            return rect.Contains(pointP);
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override InteractionArea Clone()
        {
            // The parameterless constructor is private and serves only cloning; CopyTo then
            // carries over the state of this instance.
            var interactionArea = new ImageBoundsArea();
            CopyTo(interactionArea);
            return interactionArea;
        }
        #endregion
    }
}
