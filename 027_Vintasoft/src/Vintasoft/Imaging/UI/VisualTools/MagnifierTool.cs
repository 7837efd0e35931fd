using System.Drawing;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// A visual tool that shows, while its action button is held, the image around the mouse enlarged in a lens of
    /// <see cref="Size"/> (viewer pixels) centred on the mouse, at <see cref="Zoom"/> percent of the viewer's scale.
    /// </summary>
    /// <remarks>
    /// The lens size and zoom have no default given anywhere: a tool with an empty size or no zoom shows no lens.
    /// </remarks>
    public class MagnifierTool : VisualTool
    {
        Size size = Size.Empty;
        int zoom;
        bool active;
        Point location;

        public MagnifierTool()
        {
        }

        /// <summary>
        /// Gets or sets the size of the lens, in viewer pixels.
        /// </summary>
        public Size Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Gets or sets the enlargement in the lens, in percent of the viewer's scale.
        /// </summary>
        public int Zoom
        {
            get { return zoom; }
            set { zoom = value; }
        }

        protected override void OnMouseDown(VisualToolMouseEventArgs e)
        {
            if (e.Button != ActionButton || ImageViewer == null || ImageViewer.Image == null)
                return;
            active = true;
            Move(e.Location);
            ImageViewer.Cursor = ActionCursor;
            e.Handled = true;
        }

        protected override void OnMouseMove(VisualToolMouseEventArgs e)
        {
            if (!active)
                return;
            Move(e.Location);
            e.Handled = true;
        }

        protected override void OnMouseUp(VisualToolMouseEventArgs e)
        {
            if (!active || e.Button != ActionButton)
                return;
            Reset();
            e.Handled = true;
        }

        protected override void OnLostFocus()
        {
            Reset();
        }

        protected override void Reset()
        {
            if (!active)
                return;
            active = false;
            ImageViewer.Cursor = Cursor;
            ImageViewer.Invalidate();
        }

        /// <summary>
        /// Draws the lens: the image as the viewer shows it, scaled by <see cref="Zoom"/> about the mouse and clipped to the lens.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            VintasoftImage image = ImageViewer.Image;
            Rectangle lens = GetLensRectangle();
            if (!active || image == null || lens.IsEmpty || zoom <= 0)
                return;
            PointF[] corners = { new PointF(0, 0), new PointF(image.Width, 0), new PointF(0, image.Height) };
            Utils.PointFAffineTransform.TransformPoints(ImageViewer.ViewerState.GetTransformToViewer(), corners);
            float scale = zoom / 100f;
            for (int i = 0; i < corners.Length; i++)
                corners[i] = new PointF(location.X + (corners[i].X - location.X) * scale, location.Y + (corners[i].Y - location.Y) * scale);
            Region clip = e.Graphics.Clip;
            e.Graphics.SetClip(lens);
            image.Draw(e.Graphics, corners);
            e.Graphics.Clip = clip;
        }

        void Move(Point newLocation)
        {
            Rectangle oldLens = GetLensRectangle();
            location = newLocation;
            ImageViewer.Invalidate(oldLens);
            ImageViewer.Invalidate(GetLensRectangle());
        }

        Rectangle GetLensRectangle()
        {
            return new Rectangle(location.X - size.Width / 2, location.Y - size.Height / 2, size.Width, size.Height);
        }
    }
}
