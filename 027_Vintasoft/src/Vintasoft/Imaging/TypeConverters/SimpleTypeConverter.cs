using System;
using System.ComponentModel;

namespace Vintasoft.Imaging.TypeConverters
{
    /// <summary>
    /// Shows the properties of an object in property grids, sorted by name.
    /// </summary>
    public class SimpleTypeConverter : TypeConverter
    {

        /// <summary>
        /// Returns the properties of the value, sorted by name.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(value, attributes).Sort();
        }

        /// <summary>
        /// Always reports support, so property grids can expand the object.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

    }
}
