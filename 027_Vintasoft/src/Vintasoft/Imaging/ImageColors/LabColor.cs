using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// Represents the color, which defined in LAB color space.
    /// </summary>
    [Serializable()]
    public class LabColor : ColorBase, ISerializable
    {
        #region Fields

        /// <summary>
        /// L color component.
        /// </summary>
        double l;

        /// <summary>
        /// A color component.
        /// </summary>
        double a;

        /// <summary>
        /// B color component.
        /// </summary>
        double b;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LabColor"/> class.
        /// </summary>
        /// <param name="l">L color component.</param>
        /// <param name="a">A color component.</param>
        /// <param name="b">B color component.</param>
        public LabColor(double l, double a, double b)
        {
            // Out-of-range input is clamped rather than rejected: L is kept in 0..100 and a and b
            // in -200..200. For example, (150, -300, 10) is stored as (100, -200, 10).
            this.l = Math.Max(0, Math.Min(100, l));
            this.a = Math.Max(-200, Math.Min(200, a));
            this.b = Math.Max(-200, Math.Min(200, b));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabColor"/> class.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context information.</param>
        public LabColor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Deserialized values bypass the clamping in the main constructor, so they may fall
            // outside the documented ranges.
            this.l = info.GetDouble("L");
            this.a = info.GetDouble("A");
            this.b = info.GetDouble("B");
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the L color component.
        /// </summary>
        /// <value>
        /// The L color component in the range from 0 to 100.
        /// </value>
        [Description("L component.")]
        public double L
        {
            get
            {
                return l;
            }
        }

        /// <summary>
        /// Gets the A color component.
        /// </summary>
        /// <value>
        /// The A color component in the range from -200 to 200.
        /// </value>
        [Description("A component.")]
        public double A
        {
            get
            {
                return a;
            }
        }

        /// <summary>
        /// Gets the B color component.
        /// </summary>
        /// <value>
        /// The B color component in the range from -200 to 200.
        /// </value>
        [Description("B component.")]
        public double B
        {
            get
            {
                return b;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Converts the current LAB color to it's string reprsentation.
        /// </summary>
        /// <returns>
        /// A <see cref="String"/> representing the current LAB color.
        /// </returns>
        public override string ToString()
        {
            // The numbers are formatted with the current culture, so the decimal separator in this
            // text can vary between machines.
            return string.Format("L:{0} A:{1} B:{2}", l, a, b);
        }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info"><see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            base.GetObjectData(info, context);

            info.AddValue("L", l);
            info.AddValue("A", a);
            info.AddValue("B", b);
        }

        /// <summary>
        /// Converts this color to <see cref="System.Drawing.Color"/>: CIE Lab (D50 white, as the ICC
        /// connection space) to XYZ, then through the D50-adapted sRGB matrix and the sRGB curve.
        /// </summary>
        public override System.Drawing.Color ToColor()
        {
            double fy = (l + 16.0) / 116.0;
            double fx = fy + a / 500.0;
            double fz = fy - b / 200.0;
            double x = 0.96425 * LabInverse(fx);
            double y = LabInverse(fy);
            double z = 0.82468 * LabInverse(fz);
            return System.Drawing.Color.FromArgb(
                ToSrgbByte(3.1338561 * x - 1.6168667 * y - 0.4906146 * z),
                ToSrgbByte(-0.9787684 * x + 1.9161415 * y + 0.0334540 * z),
                ToSrgbByte(0.0719453 * x - 0.2289914 * y + 1.4052427 * z));
        }

        /// <summary>
        /// Converts this color to color of type <see cref="Argb32Color"/>.
        /// </summary>
        public override Argb32Color ToArgb32Color()
        {
            return new Argb32Color(ToColor());
        }

        static double LabInverse(double t)
        {
            if (t > 6.0 / 29.0)
                return t * t * t;
            return 3.0 * (6.0 / 29.0) * (6.0 / 29.0) * (t - 4.0 / 29.0);
        }

        static int ToSrgbByte(double linear)
        {
            linear = Math.Max(0, Math.Min(1, linear));
            double v = linear <= 0.0031308 ? 12.92 * linear : 1.055 * Math.Pow(linear, 1 / 2.4) - 0.055;
            return (int)Math.Round(v * 255);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current LAB color.
        /// </summary>
        /// <param name="obj">The object to compare with the current LAB color.</param>
        /// <returns>
        /// true if the specified object is equal to the current LAB color; otherwise, false.
        /// </returns> 
        public override bool Equals(object obj)
        {
            // The 'as' cast accepts subclasses, unlike the exact type check in the RGB classes, so
            // equality here can be asymmetric with a derived type.
            LabColor col = obj as LabColor;

            if (col == null)
                return false;

            // This compares doubles exactly, so two colors that differ only by rounding error are
            // unequal.
            return ((col.L == L) && (col.A == A) && (col.B == B));
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>
        /// The hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // Equal Lab colors may get different hash codes if the base hash depends on identity.
            return base.GetHashCode();
        }
        #endregion
    }
}
