using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace Vintasoft.Imaging.TypeConverters
{
    /// <summary>
    /// Converts a <see cref="PointF"/> to and from a string of its two coordinates, separated by
    /// the list separator of the culture, and shows its X and Y as properties.
    /// </summary>
    public class PointFConverter : TypeConverter
    {

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            if (culture == null)
                culture = CultureInfo.CurrentCulture;
            // Splits on the first character of the list separator: with "," the text "1.5, 2"
            // gives "1.5" and " 2". The float converter trims the space.
            string[] parts = text.Trim().Split(culture.TextInfo.ListSeparator[0]);
            // An empty string, one coordinate or three coordinates all throw ArgumentException
            // carrying the text.
            if (parts.Length != 2)
                throw new ArgumentException(text);
            TypeConverter floatConverter = TypeDescriptor.GetConverter(typeof(float));
            return new PointF(
                (float)floatConverter.ConvertFromString(context, culture, parts[0]),
                (float)floatConverter.ConvertFromString(context, culture, parts[1]));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is PointF)
            {
                if (culture == null)
                    culture = CultureInfo.CurrentCulture;
                PointF point = (PointF)value;
                TypeConverter floatConverter = TypeDescriptor.GetConverter(typeof(float));
                // The list separator keeps coordinates apart from a decimal comma: with ";" and
                // "," as the decimal mark, (1.5, 2) is written as "1,5; 2".
                return floatConverter.ConvertToString(context, culture, point.X) + culture.TextInfo.ListSeparator + " " +
                    floatConverter.ConvertToString(context, culture, point.Y);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // Both keys must hold boxed floats; a missing key unboxes null and throws
            // NullReferenceException.
            return new PointF((float)propertyValues["X"], (float)propertyValues["Y"]);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Lists X before Y.
            return TypeDescriptor.GetProperties(typeof(PointF), attributes).Sort(new string[] { "X", "Y" });
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

    }
}
