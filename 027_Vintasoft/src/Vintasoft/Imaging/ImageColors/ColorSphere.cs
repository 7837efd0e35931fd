using System;
using System.ComponentModel;
using Vintasoft.Imaging.TypeConverters;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// Represents the color sphere in RGB color space.
    /// </summary>
    [TypeConverter(typeof(SimpleTypeConverter<ColorSphere>))]
    public class ColorSphere : ICloneable
    {
        #region Fields

        Rgb24Color center;

        double radius;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSphere"/> class.
        /// </summary>
        public ColorSphere()
            : this(0, 0, 0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSphere"/> class.
        /// </summary>
        /// <param name="red">Red component value.</param>
        /// <param name="green">Green component value.</param>
        /// <param name="blue">Blue component value.</param>
        /// <param name="radius">Radius of color sphere.</param>
        public ColorSphere(byte red, byte green, byte blue, double radius)
            : this(new Rgb24Color(red, green, blue), radius)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSphere"/> class.
        /// </summary>
        /// <param name="center">Center of color sphere.</param>
        /// <param name="radius">Radius of color sphere.</param>
        public ColorSphere(Rgb24Color center, double radius)
        {
            // A null center is only rejected here; the Center setter accepts null afterwards, and
            // ToString would then format it as empty.
            if (center == null)
                throw new ArgumentNullException("center");

            this.Center = center;
            // Going through the property makes a negative radius stored as its absolute value.
            this.Radius = radius;
        }
        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the center of color sphere.
        /// </summary>
        [Description("Center of color sphere.")]
        public Rgb24Color Center
        {
            get
            {
                return center;                
            }
            set
            {
                center = value;
            }
        }

        /// <summary>
        /// Gets or sets the radius of color sphere.
        /// </summary>
        [Description("Radius, in the RGB space, of color sphere.")]
        public double Radius
        {
            get
            {
                return radius;
            }
            set
            {
                // The stored radius is never negative: -5 becomes 5. NaN passes through unchanged.
                radius = Math.Abs(value);
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Converts this color sphere to the string representation.
        /// </summary>
        /// <returns>
        /// A string representation of this color sphere.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Center:{0} Radius:{1}", center, radius);
        }
        #endregion


        #region ICloneable interface

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public virtual object Clone()
        {
            // The default constructor first builds a black center that is replaced at once.
            ColorSphere obj = new ColorSphere();
            // Rgb24Color is a class, so the clone shares the same center instance. This is
            // harmless as long as Rgb24Color exposes no setters, which holds in the code shown.
            obj.Center = Center;
            obj.Radius = Radius;
            return obj;
        }
        #endregion
    }
}
