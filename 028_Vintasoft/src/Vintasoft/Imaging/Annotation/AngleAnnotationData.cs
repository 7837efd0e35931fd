using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// An angle: two lines from a common vertex (the second of three points).
    /// </summary>
    [Serializable]
    public class AngleAnnotationData : RulersAnnotationData
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="AngleAnnotationData"/> class.
        /// </summary>
        public AngleAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AngleAnnotationData"/> class from serialized data.
        /// </summary>
        public AngleAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the angle at the vertex, in degrees (0 when there are fewer than three points).
        /// </summary>
        public float Angle
        {
            get
            {
                PointF[] points = GetLinePointsInContentSpace();
                if (points.Length < 3)
                    return 0;
                double a1 = Math.Atan2(points[0].Y - points[1].Y, points[0].X - points[1].X);
                double a2 = Math.Atan2(points[2].Y - points[1].Y, points[2].X - points[1].X);
                double angle = Math.Abs(a1 - a2) * 180 / Math.PI;
                return (float)(angle > 180 ? 360 - angle : angle);
            }
        }

        /// <summary>
        /// Returns the text of the angle, in degrees.
        /// </summary>
        public string GetAngleText()
        {
            return Angle.ToString("0.##") + "\u00B0";
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            AngleAnnotationData annotation = new AngleAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

    }
}
