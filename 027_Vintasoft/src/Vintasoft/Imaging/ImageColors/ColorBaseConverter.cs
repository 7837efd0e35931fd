using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// Converts a instances of <see cref="ColorBase"/> type from one representation
    /// to another.
    /// </summary>
    public class ColorBaseConverter : TypeConverter
    {

        #region Fields

        /// <summary>
        /// Holds the type picked by the last GetProperties call. CreateInstance builds that type
        /// and returns null until GetProperties has set it.
        /// </summary>
        Type type;

        #endregion



        #region Methods

        /// <summary>
        /// Indicates that this converter does support conversion to typed representation.
        /// </summary>
        /// <param name="context">Type context.</param>
        /// <param name="sourceType">Type of the source.</param>
        /// <returns>
        /// Always returns <b>true</b>.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Any source type is accepted, but ConvertFrom handles only strings itself; other
            // values go to the base converter.
            return true;
        }


        /// <summary>
        /// Indicates whether this converter can convert an object to the specified type.
        /// </summary>
        /// <param name="context">Type context.</param>
        /// <param name="destinationType">Type of the destination.</param>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }


        /// <summary>
        /// Converts the specified string to a <see cref="ColorBase"/>.
        /// </summary>
        /// <param name="context">Type context.</param>
        /// <param name="culture">Culture information.</param>
        /// <param name="value">The value.</param>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string str = (string)value;
                // Names match regardless of case, so "argb32color" selects the same entry.
                str = str.ToUpperInvariant();
                switch (str)
                {
                    case "INDEXEDCOLOR":
                        return GetIndexedColor();

                    case "GRAY16COLOR":
                        return GetGray16Color();

                    case "RGB16COLOR555":
                        return GetRgb16Color555();

                    case "RGB16COLOR565":
                        return GetRgb16Color565();

                    case "RGB24COLOR":
                        return GetRgb24Color();

                    case "ARGB32COLOR":
                        return GetArgb32Color();

                    case "RGB48COLOR":
                        return GetRgb48Color();

                    case "ARGB64COLOR":
                        return GetArgb64Color();
                }
            }
            // Unknown names and non-string values reach the base TypeConverter, which throws
            // NotSupportedException for them.
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts typed object to a string.
        /// </summary>
        /// <param name="context">Type context.</param>
        /// <param name="culture">Culture information.</param>
        /// <param name="value">The value.</param>
        /// <param name="destinationType">Type of the destination.</param>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // A null value is shown as "[None]".
                if (value == null)
                    return "[None]";
                // Text from the first '(' onward is dropped; a string without '(' is returned
                // whole.
                string str = value.ToString();
                int index = str.IndexOf('(');
                if (index >= 0)
                    str = str.Substring(0, index);
                return str;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }


        /// <summary>
        /// Indicates that this converter supports properties of the type.
        /// </summary>
        /// <param name="context">The type context.</param>
        /// <returns>
        /// Always returns <b>true</b>.
        /// </returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets a collection of properties for the type.
        /// </summary>
        /// <param name="context">The type context.</param>
        /// <param name="value">The value.</param>
        /// <param name="attributes">The array of <see cref="Attribute"/>
        /// objects to use as a filter.</param>
        /// <returns>The <see cref="PropertyDescriptorCollection"/> instance.</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        {
            // Given the property itself, the declared property type is stored. Given a color, its
            // runtime type is stored. The stored type then drives CreateInstance.
            if (value is PropertyDescriptor)
            {
                PropertyDescriptor property = (PropertyDescriptor)value;
                type = property.PropertyType;
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(type, attributes).Sort();
                return props;
            }
            if (value is ColorBase)
            {
                type = value.GetType();
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(type, attributes).Sort();
                return props;
            }
            return base.GetProperties(context, value, attributes);
        }


        /// <summary>
        /// Indicates that this converter provides a list of standard values.
        /// </summary>
        /// <param name="context">The type context.</param>
        /// <returns>
        /// Always returns <b>true</b>.
        /// </returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Indicates whether the list from <see cref="GetStandardValues"/> is an exclusive list.
        /// </summary>
        /// <param name="context">The type context.</param>
        /// <returns>
        /// Always returns <b>true</b>.
        /// </returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // The list is exclusive, so the grid offers only these values and no free text.
            return true;
        }

        /// <summary>
        /// Gets a <see cref="TypeConverter.StandardValuesCollection"/> that contains a standard set of values
        /// for the type.
        /// </summary>
        /// <param name="context">The type context.</param>
        /// <returns>The <see cref="TypeConverter.StandardValuesCollection"/> instance.</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Each call makes new zero-valued instances. The IndexedColor has no palette, the RGB
            // colors are black, and Argb32Color and Argb64Color get full alpha (255 and 65535).
            return new StandardValuesCollection(new ColorBase[] 
            { 
                GetIndexedColor(),
                GetGray16Color(),
                GetRgb16Color555(),
                GetRgb16Color565(),
                GetRgb24Color(),
                GetArgb32Color(),
                GetRgb48Color(),
                GetArgb64Color(),
            });
        }


        /// <summary>
        /// Indicates that object can be created by the converter.
        /// </summary>
        /// <param name="context">The type context.</param>
        /// <returns>
        /// Always returns <b>true</b>.
        /// </returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Creates an instance of the type from the specified property values.
        /// </summary>
        /// <param name="context">The type context.</param>
        /// <param name="propertyValues">The dictionary of the property values.</param>
        /// <returns>The instance of <see cref="ColorBase"/> class.</returns>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // Missing property entries default to zero. Values are unboxed directly, so each entry
            // must hold exactly the expected type (byte, int or double); a boxed int under "Red"
            // for an 8-bit color throws InvalidCastException.
            if (type == null)
                return null;
            string name = type.Name;
            ColorBase color = null;
            switch (name)
            {
                case "IndexedColor":
                    {
                        byte index = 0;
                        if (propertyValues.Contains("Index"))
                            index = (byte)propertyValues["Index"];
                        Palette palette = null;
                        if (propertyValues.Contains("Palette"))
                            palette = (Palette)propertyValues["Palette"];
                        color = new IndexedColor(palette, index);
                        break;
                    }
                case "Gray16Color":
                    {
                        int luminance = 0;
                        if (propertyValues.Contains("Luminance"))
                            luminance = (int)propertyValues["Luminance"];
                        color = new Gray16Color(luminance);
                        break;
                    }
                case "Rgb16Color555":
                case "Rgb16Color565":
                case "Rgb24Color":
                case "Argb32Color":
                    {
                        byte red = 0;
                        if (propertyValues.Contains("Red"))
                            red = (byte)propertyValues["Red"];
                        byte green = 0;
                        if (propertyValues.Contains("Green"))
                            green = (byte)propertyValues["Green"];
                        byte blue = 0;
                        if (propertyValues.Contains("Blue"))
                            blue = (byte)propertyValues["Blue"];
                        if (name == "Argb32Color")
                        {
                            // Unlike the three-argument constructor, a missing Alpha here means 0,
                            // fully transparent.
                            byte alpha = 0;
                            if (propertyValues.Contains("Alpha"))
                                alpha = (byte)propertyValues["Alpha"];
                            color = new Argb32Color(alpha, red, green, blue);
                            break;
                        }
                        else
                        {
                            // The 16-bit colors limit each channel to its bit width: red and blue
                            // 0..31, green 0..31 for 555 and 0..63 for 565. For example, green 200
                            // becomes 63 for 565.
                            if (name == "Rgb16Color555" || name == "Rgb16Color565")
                            {
                                red = Math.Min(red, (byte)31);
                                green = (byte)Math.Min(green, (name == "Rgb16Color555" ? 31 : 63));
                                blue = Math.Min(blue, (byte)31);
                            }
                            // The stored type must have a public constructor that takes three byte
                            // arguments.
                            color = (ColorBase)System.Activator.CreateInstance(type, red, green, blue);
                        }
                        break;
                    }
                case "Rgb48Color":
                case "Argb64Color":
                    {
                        int red = 0;
                        if (propertyValues.Contains("Red"))
                            red = (int)propertyValues["Red"];
                        int green = 0;
                        if (propertyValues.Contains("Green"))
                            green = (int)propertyValues["Green"];
                        int blue = 0;
                        if (propertyValues.Contains("Blue"))
                            blue = (int)propertyValues["Blue"];
                        if (name == "Argb64Color")
                        {
                            // A missing Alpha means 0 here, not the 65535 used by the
                            // three-argument constructor.
                            int alpha = 0;
                            if (propertyValues.Contains("Alpha"))
                                alpha = (int)propertyValues["Alpha"];
                            color = new Argb64Color(alpha, red, green, blue);
                            break;
                        }
                        else
                            color = new Rgb48Color(red, green, blue);
                        break;
                    }
                // LabColor is not among the standard values; this branch runs only when
                // GetProperties stored that type.
                case "LabColor":
                    {
                        double l = 0;
                        if (propertyValues.Contains("L"))
                            l = (double)propertyValues["L"];
                        double a = 0;
                        if (propertyValues.Contains("a"))
                            a = (double)propertyValues["a"];
                        double b = 0;
                        if (propertyValues.Contains("b"))
                            b = (double)propertyValues["b"];
                        color = new LabColor(l, a, b);
                    }
                    break;
            }
            // A type name not handled above yields null.
            return color;
        }

        ColorBase GetIndexedColor()
        {
            return new IndexedColor(0);
        }

        ColorBase GetGray16Color()
        {
            return new Gray16Color(0);
        }

        ColorBase GetRgb16Color555()
        {
            return new Rgb16Color555(0, 0, 0);
        }

        ColorBase GetRgb16Color565()
        {
            return new Rgb16Color565(0, 0, 0);
        }

        ColorBase GetRgb24Color()
        {
            return new Rgb24Color(0, 0, 0);
        }

        ColorBase GetArgb32Color()
        {
            return new Argb32Color(0, 0, 0);
        }

        ColorBase GetRgb48Color()
        {
            return new Rgb48Color(0, 0, 0);
        }

        ColorBase GetArgb64Color()
        {
            return new Argb64Color(0, 0, 0);
        }

        #endregion

    }
}
