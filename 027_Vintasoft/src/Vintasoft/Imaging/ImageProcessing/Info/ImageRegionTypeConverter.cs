using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Converts an ImageRegion to and from text of five list-separated integers: type, x, y, width
    /// and height. It can also convert a region to a constructor call for form designers.
    /// </summary>
    internal class ImageRegionTypeConverter : TypeConverter
    {

        #region Methods

        /// <summary>
        /// Returns whether this converter can convert an object of one type to the type of this converter.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that provides a format context.
        /// </param>
        /// <param name="sourceType">A <see cref="Type"/> that represents the type you want to convert from.</param>
        /// <returns>
        /// <b>true</b> - this converter can perform the conversion.
        /// Otherwise, <b>false</b>.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // the converter can convert from string data type
            return sourceType == typeof(System.String) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Returns a <see cref="ImageRegion"/> object,
        /// converted from a <see cref="String" /> object using the specified context and culture information.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/>
        /// that provides a format context.
        /// </param>
        /// <param name="culture">
        /// A <see cref="CultureInfo"/>.
        /// If <b>null</b> is passed,
        /// the current culture-specific information of this thread is assumed.
        /// </param>
        /// <param name="value">The <see cref="Object"/> to convert.</param>
        /// <returns>
        /// An <see cref="ImageRegion"/>, representing converted <see cref="String"/> value.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// String array length is invalid.
        /// </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string stringValue = value as string;
            if (stringValue == null)
                return base.ConvertFrom(context, culture, value);

            stringValue = stringValue.Trim();

            // Blank or whitespace-only text converts to null instead of a region.
            if (stringValue.Length == 0)
                return null;

            if (culture == null)
                culture = CultureInfo.CurrentCulture;
            // Only the first character of the culture's list separator is used; the spaces that
            // ConvertTo adds are removed when int parses each part.
            char sep = culture.TextInfo.ListSeparator[0];
            string[] values = stringValue.Split(sep);
            // Exactly five parts are required; for example, "1, 10, 20, 30, 40" with a comma
            // separator gives type 1 at (10, 20), size 30 by 40.
            if (values.Length != 5)
                throw new ArgumentException(
                    Resources.GetString("ConverterCannotConvertFrom"));

            TypeConverter intConverter = TypeDescriptor.GetConverter(typeof(int));

            // The type is read as a plain integer and cast, so numbers that are not defined in
            // ImageRegionType are accepted as they are.
            ImageRegionType type = (ImageRegionType)(int)intConverter.ConvertFromString(context, culture, values[0]);
            int x = (int)intConverter.ConvertFromString(context, culture, values[1]);
            int y = (int)intConverter.ConvertFromString(context, culture, values[2]);
            int width = (int)intConverter.ConvertFromString(context, culture, values[3]);
            int height = (int)intConverter.ConvertFromString(context, culture, values[4]);

            return new ImageRegion(type, x, y, width, height);
        }

        /// <summary>
        /// Returns whether this converter can convert the object
        /// to the specified type.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that provides
        /// a format context.
        /// </param>
        /// <param name="destinationType">
        /// A <see cref="Type" /> that represents the type you want to convert to.
        /// </param>
        /// <returns>
        /// <b>true</b> - the type converter can convert the specified type;
        /// otherwise, <b>false</b>.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the specified image region to the type that is
        /// specified by the converter.
        /// </summary>
        /// <param name="context">
        /// An object that specifies the location and format context.
        /// </param>
        /// <param name="culture">
        /// A value of type <see cref="CultureInfo"/>.
        /// If null is passed, the current culture is assumed.
        /// </param>
        /// <param name="value">A value that is being converted.</param>
        /// <param name="destinationType">The type to convert the value parameter to.</param>
        /// <returns>
        /// Converted image region.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="destinationType"/> is null.
        /// </exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException(Resources.GetString("DestinationTypeIsNull"));

            if (value is ImageRegion)
            {
                if (destinationType == typeof(string))
                {
                    ImageRegion region = (ImageRegion)value;
                    if (culture == null)
                        culture = CultureInfo.CurrentCulture;
                    // The separator is written with a trailing space, which ConvertFrom accepts
                    // because int parsing allows surrounding whitespace.
                    string sep = culture.TextInfo.ListSeparator + " ";
                    TypeConverter intConverter = TypeDescriptor.GetConverter(typeof(int));
                    string[] items = new string[5];
                    int count = 0;
                    // The enum is written through the int converter so that it comes out as its
                    // number, matching ConvertFrom.
                    items[count++] = intConverter.ConvertToString(context, culture, (int)region.Type);
                    items[count++] = intConverter.ConvertToString(context, culture, region.X);
                    items[count++] = intConverter.ConvertToString(context, culture, region.Y);
                    items[count++] = intConverter.ConvertToString(context, culture, region.Width);
                    items[count++] = intConverter.ConvertToString(context, culture, region.Height);
                    return string.Join(sep, items);
                }
                if (destinationType == typeof(InstanceDescriptor))
                {
                    ImageRegion region = (ImageRegion)value;
                    // The five-argument constructor keeps the type, which the four-argument one
                    // would reset to Undefined.
                    ConstructorInfo imageRegionConstructor = typeof(ImageRegion).GetConstructor(
                        new Type[] { typeof(ImageRegionType), typeof(int), typeof(int), typeof(int), typeof(int) });
                    return new InstanceDescriptor(imageRegionConstructor, new object[] { region.Type, region.X, region.Y, region.Width, region.Height });
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Returns whether this object supports properties.
        /// </summary>
        /// <param name="context">
        /// A format context.
        /// </param>
        /// <returns>
        /// Always <b>true</b>.
        /// </returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // the converter supports properties
            return true;
        }

        /// <summary>
        /// Returns a collection of region properties for the type
        /// of array specified by the value parameter,
        /// using the specified context and attributes.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that provides a format context.
        /// </param>
        /// <param name="value">
        /// An <see cref="ImageRegion"/> converted
        /// to <see cref="PropertyDescriptorCollection"/>.
        /// To get the property collection for this array type,
        /// the array instance is required.
        /// </param>
        /// <param name="attributes">
        /// An array of type <see cref="Attribute"/>
        /// that is used as a filter.
        /// </param>
        /// <returns>
        /// A <see cref="PropertyDescriptorCollection"/> with the image
        /// region properties that are exposed for this data type,
        /// or <b>null</b> if there are no properties.
        /// </returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
            object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(ImageRegion), attributes);
            // Fixes the order of the properties in the property grid to match the text form.
            return props.Sort(new string[] { "Type", "X", "Y", "Width", "Height" });
        }

        #endregion

    }
}
