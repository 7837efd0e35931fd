using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A straight line annotation (two points).
    /// </summary>
    [Serializable]
    public class LineAnnotationData : LineAnnotationDataBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="LineAnnotationData"/> class.
        /// </summary>
        public LineAnnotationData()
            : base()
        {
            Points.AddRange(new PointF[] { PointF.Empty, PointF.Empty });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineAnnotationData"/> class from serialized data.
        /// </summary>
        public LineAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets or sets the start point, in image space without rotation.
        /// </summary>
        public PointF StartPoint
        {
            get { return GetPoint(0); }
            set { SetPoint(0, value); }
        }

        /// <summary>
        /// Gets or sets the end point, in image space without rotation.
        /// </summary>
        public PointF EndPoint
        {
            get { return GetPoint(1); }
            set { SetPoint(1, value); }
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            LineAnnotationData annotation = new LineAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

        PointF GetPoint(int index)
        {
            PointF location = Location;
            return new PointF(Points[index].X + location.X, Points[index].Y + location.Y);
        }

        void SetPoint(int index, PointF value)
        {
            PointF location = Location;
            Points[index] = new PointF(value.X - location.X, value.Y - location.Y);
        }

    }
}
