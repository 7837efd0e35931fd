using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

using AnnotationSupport;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Base class of the annotations made of points. The points are relative to
    /// <see cref="AnnotationData.Location"/>; the annotation rotates about the centre of the
    /// points' bounding box.
    /// </summary>
    [Serializable]
    public abstract class LineAnnotationDataBase : AnnotationData
    {

        AnnotationPointCollection _points = new AnnotationPointCollection();

        /// <summary>
        /// Initializes a new instance of the <see cref="LineAnnotationDataBase"/> class.
        /// </summary>
        protected LineAnnotationDataBase()
            : base()
        {
            _points.Changed += Points_Changed;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineAnnotationDataBase"/> class from serialized data.
        /// </summary>
        protected LineAnnotationDataBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _points.AddRange((PointF[])info.GetValue("Points", typeof(PointF[])));
            _points.Changed += Points_Changed;
        }

        /// <summary>
        /// Gets the points of the annotation, relative to <see cref="AnnotationData.Location"/>.
        /// </summary>
        public AnnotationPointCollection Points
        {
            get { return _points; }
        }

        /// <summary>
        /// Gets or sets the size of the points' bounding box; setting it scales the points about
        /// the box centre.
        /// </summary>
        public override SizeF Size
        {
            get
            {
                if (_points.Count == 0)
                    return SizeF.Empty;
                return GeometryUtils.GetBoundingRectangle(_points.ToArray()).Size;
            }
            set
            {
                SizeF size = Size;
                if (_points.Count == 0 || size == value)
                    return;
                PointF center = GetCenterRelativeToLocation();
                float scaleX = size.Width == 0 ? 1 : value.Width / size.Width;
                float scaleY = size.Height == 0 ? 1 : value.Height / size.Height;
                PointF[] points = _points.ToArray();
                for (int i = 0; i < points.Length; i++)
                    points[i] = new PointF(center.X + (points[i].X - center.X) * scaleX, center.Y + (points[i].Y - center.Y) * scaleY);
                ObjectPropertyChangingEventArgs args = new ObjectPropertyChangingEventArgs("Size", size, value);
                if (OnPropertyChanging(args))
                {
                    _points.Changed -= Points_Changed;
                    _points.Clear();
                    _points.AddRange(points);
                    _points.Changed += Points_Changed;
                    OnPropertyChanged(args.ToChangedEventArgs());
                }
            }
        }

        /// <summary>
        /// Returns the centre of the points' bounding box, relative to <see cref="AnnotationData.Location"/>.
        /// </summary>
        public override PointF GetCenterRelativeToLocation()
        {
            if (_points.Count == 0)
                return PointF.Empty;
            RectangleF box = GeometryUtils.GetBoundingRectangle(_points.ToArray());
            return new PointF(box.X + box.Width / 2, box.Y + box.Height / 2);
        }

        /// <summary>
        /// Returns the bounding box of the points in image space.
        /// </summary>
        public override RectangleF GetBoundingBox(PointF location, SizeF size, float rotation)
        {
            if (_points.Count == 0)
                return new RectangleF(location, SizeF.Empty);
            PointF[] points = _points.ToArray();
            GeometryUtils.RotatePoints(points, GetCenterRelativeToLocation(), rotation);
            GeometryUtils.TranslatePointsBy(points, location);
            return GeometryUtils.GetBoundingRectangle(points);
        }

        /// <summary>
        /// Returns the points relative to <see cref="AnnotationData.Location"/>, without rotation.
        /// </summary>
        public PointF[] GetLinePointsInContentSpace()
        {
            return _points.ToArray();
        }

        /// <summary>
        /// Returns the points in image space (rotated about the centre and moved to the location).
        /// </summary>
        public PointF[] GetLinePointsInImageSpace()
        {
            PointF[] points = _points.ToArray();
            GeometryUtils.RotatePoints(points, GetCenterRelativeToLocation(), Rotation);
            GeometryUtils.TranslatePointsBy(points, GetLocationWithoutRotation());
            return points;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            LineAnnotationDataBase annotation = (LineAnnotationDataBase)target;
            base.CopyTo(annotation);
            annotation._points.Clear();
            annotation._points.AddRange(_points.ToArray());
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Points", _points.ToArray());
        }

        void Points_Changed(object sender, EventArgs e)
        {
            OnPropertyChanged(new ObjectPropertyChangedEventArgs("Points", null, _points));
        }

    }
}
