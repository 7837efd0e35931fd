using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Converts a RegionOfInterest to and from text of four list-separated integers: x, y, width
    /// and height. It can also rebuild a region from edited sub-properties or a designer
    /// constructor call.
    /// </summary>
    internal class RegionOfInterestTypeConverter : TypeConverter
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
        /// Returns a <see cref="RegionOfInterest"/> object, converted from a <see cref="String" /> object using the
        /// specified context and culture information.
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
        /// A <see cref="RegionOfInterest"/>, representing converted <see cref="String"/> value.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// String array length is invalid.
        /// If <paramref name="value"/> can't be converted to <see cref="RegionOfInterest"/> object.
        /// </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string stringValue = value as string;
            if (stringValue == null)
                return base.ConvertFrom(context, culture, value);

            stringValue = stringValue.Trim();

            if (stringValue.Length == 0)
                return null;

            if (culture == null)
                culture = CultureInfo.CurrentCulture;
            char sep = culture.TextInfo.ListSeparator[0];
            string[] strValues = stringValue.Split(sep);
            int[] values = new int[strValues.Length];
            TypeConverter intConverter = TypeDescriptor.GetConverter(typeof(int));
            // Every part is parsed before the count is checked, so bad text in any part throws a
            // parse error before the length error.
            for (int i = 0; i < values.Length; i++)
                values[i] = (int)intConverter.ConvertFromString(context, culture, strValues[i]);
            // Exactly four parts are required; for example, "5, 6, 100, 50" with a comma separator
            // gives a region at (5, 6) of size 100 by 50.
            if (values.Length != 4)
                throw new ArgumentException(
                    Resources.GetString("ConverterCannotConvertFrom"));

            return new RegionOfInterest(values[0], values[1], values[2], values[3]);
        }

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type.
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
        /// Converts the specified <see cref="RegionOfInterest"/> to the type that is specified by the converter.
        /// </summary>
        /// <param name="context">
        /// An object that specifies the location and format context.
        /// </param>
        /// <param name="culture">
        /// A value of type <see cref="CultureInfo"/>. If null is passed, the current culture is assumed.
        /// </param>
        /// <param name="value">A value that is being converted.</param>
        /// <param name="destinationType">The type to convert the value parameter to.</param>
        /// <returns>
        /// Converted <see cref="RegionOfInterest"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="destinationType"/> is null.
        /// </exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException(Resources.GetString("DestinationTypeIsNull"));

            if (value is RegionOfInterest)
            {
                if (destinationType == typeof(string))
                {
                    RegionOfInterest region = (RegionOfInterest)value;
                    if (culture == null)
                        culture = CultureInfo.CurrentCulture;
                    string sep = culture.TextInfo.ListSeparator + " ";
                    TypeConverter intConverter = TypeDescriptor.GetConverter(typeof(int));
                    string[] items = new string[4];
                    int i = 0;
                    items[i++] = intConverter.ConvertToString(context, culture, region.X);
                    items[i++] = intConverter.ConvertToString(context, culture, region.Y);
                    items[i++] = intConverter.ConvertToString(context, culture, region.Width);
                    items[i++] = intConverter.ConvertToString(context, culture, region.Height);
                    return string.Join(sep, items);
                }

                if (destinationType == typeof(InstanceDescriptor))
                {
                    RegionOfInterest region = (RegionOfInterest)value;
                    ConstructorInfo rectangleConstructor = typeof(RegionOfInterest).GetConstructor(
                        new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) });
                    return new InstanceDescriptor(rectangleConstructor, new object[] { region.X, region.Y, region.Width, region.Height });
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Returns whether changing a value on this object requires a call
        /// to <see cref="CreateInstance"/> to create a new value.
        /// </summary>
        /// <param name="context">
        /// A format context.
        /// </param>
        /// <returns>
        /// <b>true</b> - changing a property on this object requires a call
        /// to <see cref="CreateInstance"/> to create a new value,
        /// otherwise, <b>false</b>.
        /// </returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // RegionOfInterest is rebuilt through CreateInstance whenever a sub-property is edited
            // in a property grid.
            return true;
        }

        /// <summary>
        /// Creates an instance of <see cref="RegionOfInterest"/>,
        /// given a set of property values for the object.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that provides
        /// a format context.
        /// </param>
        /// <param name="propertyValues">
        /// An <see cref="IDictionary"/> of new property
        /// values.
        /// </param>
        /// <returns>
        /// An <see cref="Object"/> representing the given <see cref="IDictionary" />,
        /// or null if the object cannot be created.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="context"/> equals null.
        /// If <paramref name="propertyValues"/> equals null.
        /// </exception>
        public override object CreateInstance(ITypeDescriptorContext context,
            IDictionary propertyValues)
        {
            if (context == null)
                throw new ArgumentNullException(Resources.GetString("ObjectIsNull"));
            if (propertyValues == null)
                throw new ArgumentNullException(Resources.GetString("ObjectIsNull"));

            // This requires a context with a property descriptor and an instance; the value read
            // here does not feed into the new region.
            RegionOfInterest currentRegion = (RegionOfInterest)context.PropertyDescriptor.GetValue(context.Instance);

            // All four keys must be present and boxed as int, or the lookup or the cast throws.
            return new RegionOfInterest((int)propertyValues["X"], (int)propertyValues["Y"],
                (int)propertyValues["Width"], (int)propertyValues["Height"]);
        }

        /// <summary>
        /// Returns whether this object supports properties.
        /// </summary>
        /// <param name="context">
        /// A format context.</param>
        /// <returns>
        /// Always <b>true</b>.
        /// </returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // the converter supports properties
            return true;
        }
        
        /// <summary>
        /// Returns a collection of <see cref="RegionOfInterest"/> properties for the type of array specified
        /// by the value parameter, using the specified context and attributes.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that provides a format context.
        /// </param>
        /// <param name="value">
        /// A <see cref="RegionOfInterest"/> converted
        /// to <see cref="PropertyDescriptorCollection"/>.
        /// To get the property collection for this array type,
        /// the array instance is required.
        /// </param>
        /// <param name="attributes">An array of type <see cref="Attribute"/> that is used as a filter.</param>
        /// <returns>
        /// A <see cref="PropertyDescriptorCollection"/> with the
        /// <see cref="RegionOfInterest"/> properties that are exposed for this data type,
        /// or <b>null</b> if there are no properties.
        /// </returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
            object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(RegionOfInterest), attributes);
            // Fixes the order of the sub-properties in the property grid to match the text form.
            return props.Sort(new string[] { "X", "Y", "Width", "Height" });
        }

        #endregion

    }
}
