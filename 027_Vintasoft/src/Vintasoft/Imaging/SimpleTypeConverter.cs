using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;

namespace Vintasoft.Imaging
{
	//** SimpleTypeConverter<T>

	/// <summary>
	/// Contains methods to convert all properties 
	/// to <see cref="System.String"/> and back.
	/// </summary>
	/// <typeparam name="T">The type of current object.</typeparam>
	public class SimpleTypeConverter<T> : TypeConverter
	{
		#region Methods

		/// <summary>
		/// Property descriptors come from the type argument T, not from the runtime type of the
		/// given value, and are returned sorted by name.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(
			ITypeDescriptorContext context,
			object value,
			Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(typeof(T), attributes).Sort();
		}

		/// <summary>
		/// Always reports support, so property grids can expand the object using the descriptors
		/// from GetProperties.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		#endregion
	}
}
