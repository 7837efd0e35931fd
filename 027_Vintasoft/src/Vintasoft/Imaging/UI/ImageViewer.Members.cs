using System;
using System.Drawing;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.UI
{
    partial class ImageViewer
    {
        ViewerViewState viewState;
        RenderingSettings imageRenderingSettings;
        IObjectClipboard clipboard;
        int imageRotationAngle;

        /// <summary>
        /// Gets or sets the angle, in degrees clockwise, by which the viewer shows its image rotated.
        /// </summary>
        public int ImageRotationAngle
        {
            get { return imageRotationAngle; }
            set
            {
                imageRotationAngle = value;
                SetAutoScrollMinSizeAndInvalidate(CalculateScrolls());
            }
        }

        /// <summary>
        /// Returns the rotation of the image by <see cref="ImageRotationAngle"/>, moved so that the rotated image
        /// starts at the origin.
        /// </summary>
        internal AffineMatrix GetImageRotation(VintasoftImage image)
        {
            RectangleF bounds;
            AffineMatrix matrix = GetRotation(image, out bounds);
            matrix.Translate(-bounds.X, -bounds.Y);
            return matrix;
        }

        /// <summary>
        /// Returns the size of the image rotated by <see cref="ImageRotationAngle"/>.
        /// </summary>
        internal SizeF GetRotatedImageSize(VintasoftImage image)
        {
            RectangleF bounds;
            GetRotation(image, out bounds);
            return bounds.Size;
        }

        AffineMatrix GetRotation(VintasoftImage image, out RectangleF bounds)
        {
            AffineMatrix matrix = new AffineMatrix();
            matrix.Rotate(imageRotationAngle);
            PointF[] corners = { new PointF(0, 0), new PointF(image.Width, 0), new PointF(image.Width, image.Height), new PointF(0, image.Height) };
            PointFAffineTransform.TransformPoints(matrix, corners);
            float left = Math.Min(Math.Min(corners[0].X, corners[1].X), Math.Min(corners[2].X, corners[3].X));
            float top = Math.Min(Math.Min(corners[0].Y, corners[1].Y), Math.Min(corners[2].Y, corners[3].Y));
            float right = Math.Max(Math.Max(corners[0].X, corners[1].X), Math.Max(corners[2].X, corners[3].X));
            float bottom = Math.Max(Math.Max(corners[0].Y, corners[1].Y), Math.Max(corners[2].Y, corners[3].Y));
            bounds = RectangleF.FromLTRB(left, top, right, bottom);
            return matrix;
        }

        /// <summary>
        /// Gets or sets the rendering settings of the images of the viewer; a set value is given to every image of
        /// the collection (null: the images keep theirs).
        /// </summary>
        public RenderingSettings ImageRenderingSettings
        {
            get { return imageRenderingSettings; }
            set
            {
                imageRenderingSettings = value;
                if (value != null)
                    Images.SetRenderingSettings(value);
                InvalidateViewer();
            }
        }

        /// <summary>
        /// Gets or sets the object clipboard of the viewer, for those that exchange objects through it (the copy and
        /// paste of <see cref="ImageViewerBase"/> use the system clipboard itself).
        /// </summary>
        public IObjectClipboard Clipboard
        {
            get { return clipboard; }
            set { clipboard = value; }
        }

        /// <summary>
        /// Gets whether the viewer shows several images at once; this viewer shows the focused image only.
        /// </summary>
        internal bool IsMultipageDisplayMode
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the scroll position moved by a distance in viewer pixels.
        /// </summary>
        internal PointF CalcualteScrollPosition(PointF scrollPosition, PointF clientDelta)
        {
            return new PointF(scrollPosition.X + clientDelta.X, scrollPosition.Y + clientDelta.Y);
        }

        /// <summary>
        /// Returns the images the viewer shows: the focused image, if any.
        /// </summary>
        internal VintasoftImage[] GetDisplayedImages()
        {
            VintasoftImage image = Image;
            return image == null ? new VintasoftImage[0] : new VintasoftImage[] { image };
        }

        /// <summary>
        /// Returns the view state of the viewer.
        /// </summary>
        internal ViewerViewState GetViewState()
        {
            if (viewState == null)
                viewState = new ViewerViewState(this);
            return viewState;
        }

        /// <summary>
        /// Returns the transform from image coordinates to control coordinates, or null when no image is shown.
        /// </summary>
        public AffineMatrix GetTransformFromImageToControl()
        {
            if (Image == null)
                return null;
            return ViewerState.GetTransformToViewer();
        }

        /// <summary>
        /// Scrolls the viewer so that the point of the image is in the middle of the viewer (as near as the scroll
        /// range lets).
        /// </summary>
        public void ScrollToPoint(PointF point)
        {
            float scale = GetImageScale();
            Size client = GetClientAreaSize();
            SetAutoScrollPositionAndInvalidate(new PointF(point.X * scale - client.Width / 2f, point.Y * scale - client.Height / 2f));
        }

        /// <summary>
        /// Raises <see cref="ScrollChanged"/> when the scroll position moves by a whole pixel.
        /// </summary>
        protected override void OnAutoScrollPositionExChanged(PropertyChangedEventArgs<PointF> e)
        {
            base.OnAutoScrollPositionExChanged(e);
            Point oldValue = Point.Round(e.OldValue);
            Point newValue = Point.Round(e.NewValue);
            if (oldValue != newValue && ScrollChanged != null)
                ScrollChanged(this, new PropertyChangedEventArgs<Point>(oldValue, newValue));
        }

        /// <summary>
        /// Occurs when the scroll position of the viewer is changed (in whole pixels).
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs<Point>> ScrollChanged;

        /// <summary>
        /// Occurs when the display mode of the viewer is changed; this viewer has the one display mode, the focused
        /// image, so nothing raises it.
        /// </summary>
        public event EventHandler DisplayModeChanged;
    }
}
