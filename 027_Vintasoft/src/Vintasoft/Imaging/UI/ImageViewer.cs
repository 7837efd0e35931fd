using System;
using System.Drawing;
using System.Windows.Forms;

using Vintasoft.Imaging.UI.VisualTools;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Control which displays the focused image of its image collection, sized by <see cref="SizeMode"/>
    /// (at <see cref="Zoom"/> percent in <see cref="ImageSizeMode.Zoom"/>), scrolled by the scroll bars, with a
    /// visual tool over it.
    /// </summary>
    public partial class ImageViewer : ImageViewerBase
    {
        ImageSizeMode sizeMode = ImageSizeMode.Normal;
        int zoom = 100;
        VisualTool visualTool;

        /// <summary>
        /// Gets the displayed (focused) image, or null when no image is focused.
        /// </summary>
        public VintasoftImage Image
        {
            get
            {
                if (FocusedIndex < 0 || FocusedIndex >= Images.Count)
                    return null;
                return Images[FocusedIndex];
            }
        }

        /// <summary>
        /// Gets or sets how the image is sized in the viewer.
        /// </summary>
        public ImageSizeMode SizeMode
        {
            get { return sizeMode; }
            set
            {
                sizeMode = value;
                SetAutoScrollMinSizeAndInvalidate(CalculateScrolls());
            }
        }

        /// <summary>
        /// Gets the zoom, in percent, at which the image is shown; sets the zoom of <see cref="ImageSizeMode.Zoom"/> mode.
        /// </summary>
        public int Zoom
        {
            get { return sizeMode == ImageSizeMode.Zoom || Image == null ? zoom : (int)Math.Round(GetScale(Image) * 100); }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException();
                zoom = value;
                SetAutoScrollMinSizeAndInvalidate(CalculateScrolls());
            }
        }

        /// <summary>
        /// Gets or sets the visual tool that takes the mouse events of the viewer and draws over the image.
        /// </summary>
        public VisualTool VisualTool
        {
            get { return visualTool; }
            set
            {
                if (visualTool == value)
                    return;
                if (visualTool != null)
                    visualTool.SetViewer(null);
                visualTool = value;
                if (visualTool != null)
                    visualTool.SetViewer(this);
                if (VisualToolChanged != null)
                    VisualToolChanged(this, new VisualToolChangedEventArgs(visualTool));
                InvalidateViewer();
            }
        }

        /// <summary>
        /// Gets where the image is shown: the transforms between the image and the viewer.
        /// </summary>
        public ImageViewerState ViewerState
        {
            get { return new ImageViewerState(this); }
        }

        /// <summary>
        /// Returns the scale of the displayed image (1 when no image is displayed).
        /// </summary>
        internal float GetImageScale()
        {
            VintasoftImage image = Image;
            return image == null ? 1 : GetScale(image);
        }

        /// <summary>
        /// Returns the scale of the displayed image: image pixels to screen pixels.
        /// </summary>
        float GetScale(VintasoftImage image)
        {
            Size client = GetClientAreaSize();
            switch (sizeMode)
            {
                case ImageSizeMode.Zoom:
                    return zoom / 100f;
                case ImageSizeMode.BestFit:
                    return Math.Min(client.Width / GetRotatedImageSize(image).Width, client.Height / GetRotatedImageSize(image).Height);
                case ImageSizeMode.FitToWidth:
                    return client.Width / GetRotatedImageSize(image).Width;
                case ImageSizeMode.FitToHeight:
                    return client.Height / GetRotatedImageSize(image).Height;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Converts a point of the viewer to a point of the displayed image.
        /// </summary>
        public PointF PointToImage(Point point)
        {
            return Utils.PointFAffineTransform.TransformPoint(ViewerState.GetTransformToImage(), point);
        }

        /// <summary>
        /// Sets the focused index on the thread of the viewer and waits for it; other threads (the animation of
        /// an animated viewer) call this.
        /// </summary>
        internal void SetFocusedIndexSync(int index)
        {
            if (InvokeRequired)
                InvokeOnUiThread(new Action<int>(SetFocusedIndexSync), index);
            else
                FocusedIndex = index;
        }

        /// <summary>
        /// Calculates the scroll sizes: the size of the displayed image.
        /// </summary>
        protected override Size CalculateScrolls()
        {
            VintasoftImage image = Image;
            if (image == null)
                return Size.Empty;
            float scale = GetScale(image);
            SizeF size = GetRotatedImageSize(image);
            return new Size((int)Math.Round(size.Width * scale), (int)Math.Round(size.Height * scale));
        }

        /// <summary>
        /// Shows the newly focused image.
        /// </summary>
        protected override void OnFocusedIndexChanged(FocusedIndexChangedEventArgs e)
        {
            base.OnFocusedIndexChanged(e);
            SetAutoScrollMinSizeAndInvalidate(CalculateScrolls());
        }

        /// <summary>
        /// Sizes the image again in the modes that follow the viewer size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (sizeMode == ImageSizeMode.BestFit || sizeMode == ImageSizeMode.FitToWidth || sizeMode == ImageSizeMode.FitToHeight)
                SetAutoScrollMinSizeAndInvalidate(CalculateScrolls());
        }

        /// <summary>
        /// Paints the background, the displayed image and the visual tool.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            PaintBackground(e);
            VintasoftImage image = Image;
            if (image != null)
            {
                // the image goes to the parallelogram of its upper-left, upper-right and lower-left corners in the viewer
                PointF[] corners = { new PointF(0, 0), new PointF(image.Width, 0), new PointF(0, image.Height) };
                Utils.PointFAffineTransform.TransformPoints(ViewerState.GetTransformToViewer(), corners);
                image.Draw(e.Graphics, corners);
            }
            if (visualTool != null && visualTool.Enabled)
                visualTool.ProcessPaint(e);
            base.OnPaint(e);
            EndInvalidate(image != null);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (visualTool == null || !visualTool.ProcessMouseEvent(e, -1))
                base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (visualTool == null || !visualTool.ProcessMouseEvent(e, 0))
                base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (visualTool == null || !visualTool.ProcessMouseEvent(e, 1))
                base.OnMouseUp(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (visualTool != null)
                visualTool.ProcessLostFocus();
        }

        /// <summary>
        /// Occurs when the visual tool of the viewer is changed.
        /// </summary>
        public event EventHandler<VisualToolChangedEventArgs> VisualToolChanged;
    }
}
