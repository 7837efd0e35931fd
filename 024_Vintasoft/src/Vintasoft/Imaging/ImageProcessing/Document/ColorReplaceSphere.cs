using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Document;
using Vintasoft.Imaging.TypeConverters;
using App;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
    /// <summary>
    /// The class is used for the replacement of a specified color with other specified color.
    /// </summary>
    [TypeConverter(typeof(SimpleTypeConverter<ColorReplaceSphere>))]
    public class ColorReplaceSphere : ColorSphere
    {        
        #region Fields

        Rgb24Color _newColor;
        /// <summary>
        /// This default is overwritten by every constructor, because each one chains to the one
        /// that sets InterpolationRadius.
        /// </summary>
        double _interpolationRadius = 0.5f;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorReplaceSphere"/> class.
        /// </summary>
        public ColorReplaceSphere()
            : this(0, 0, 0, 50, 255, 255, 255, 0.5)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorReplaceSphere"/> class.
        /// </summary>
        /// <param name="centerRed">Center - red value.</param>
        /// <param name="centerGreen">Center - green value.</param>
        /// <param name="centerBlue">Center - blue value.</param>
        /// <param name="radius">Center - radius of sphere.</param>
        /// <param name="newColorRed">New color - red value.</param>
        /// <param name="newColorGreen">New color - green value.</param>
        /// <param name="newColorBlue">New color - blue value.</param>
        /// <param name="interpolationRadius">
        /// Radius which specifies the area which should be used for interpolating of new color.
        /// <para>Interpolation is used for real image color transitions. The value must be in range from 0 to 1.
        /// If this property has 1 - sphere has only one color, if 0 - sphere has gap between inner and outer frame, if 0.5 - 
        /// interpolation starts from 1/2 radius of the sphere.</para>
        /// </param>
        public
        ColorReplaceSphere(byte centerRed, byte centerGreen, byte centerBlue, double radius,
            byte newColorRed, byte newColorGreen, byte newColorBlue, double interpolationRadius)
            : this(new Rgb24Color(centerRed, centerGreen, centerBlue), radius, new Rgb24Color(newColorRed, newColorGreen, newColorBlue), interpolationRadius)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorReplaceSphere"/> class.
        /// </summary>
        /// <param name="center">Sphere center.</param>
        /// <param name="radius">Radius of sphere.</param>
        /// <param name="newColor">New color.</param>
        /// <param name="interpolationRadius">
        /// Radius which specifies the area which should be used for interpolating of new color.
        /// <para>Interpolation is used for real image color transitions. The value must be in range from 0 to 1.
        /// If this property has 1 - sphere has only one color, if 0 - sphere has gap between inner and outer frame, if 0.5 - 
        /// interpolation starts from 1/2 radius of the sphere.</para>
        /// </param>
        public
        ColorReplaceSphere(Rgb24Color center, double radius, Rgb24Color newColor, double interpolationRadius)
            : base(center, radius)
        {
            NewColor = newColor;
            // Must be in the range -1 to 1. A negative value is stored as its absolute value.
            InterpolationRadius = interpolationRadius;
        }

        #endregion



        #region Properties

        #region NewColor

        /// <summary>
        /// Gets or sets new color.
        /// </summary>
        /// <value>Color which should be used instead of replaced color.</value>
        [Description("Color which should be used instead of replaced color.")]
        public Rgb24Color NewColor
        {
            get
            {
                return _newColor;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                _newColor = value;
            }
        }

        #endregion

        #region InterpolationRadius

        /// <summary>
        /// Gets or sets radius which specifies the area which should be used for interpolation.
        /// </summary>
        /// <value>A value in the range from 0 to 1. The default value is 0.5.</value>
        /// <remarks>
        /// <para>Interpolation is used for real image color transitions. The value must be in range from 0 to 1.
        /// If this property has 1 - sphere has only one color, if 0 - sphere has gap between inner and outer frame, if 0.5 - 
        /// interpolation starts from 1/2 radius of the sphere.</para>
        /// </remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Cannont set radius to value greater than 1.
        /// </exception>
        [Description("Radius, in range from 0 to 1, which specifies when interpolation should be used for color replacement.")]
        [DefaultValue(0.5d)]
        public double InterpolationRadius
        {
            get
            {
                return _interpolationRadius;
            }
            set
            {
                // -0.3 is stored as 0.3. Values beyond 1 in either direction throw.
                double absValue = Math.Abs(value);
                if (absValue > 1)
                    throw new ArgumentOutOfRangeException(StringTable.Έ());
                _interpolationRadius = absValue;
            }
        }

        #endregion

        #endregion



        #region Methods        

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        public override
        string ToString()
        {

            // The format string takes Center, Radius, NewColor and InterpolationRadius in that
            // order.
            return string.Format(StringTable.Ε(), Center, Radius, NewColor, InterpolationRadius);
        }

        #endregion
    }
}
