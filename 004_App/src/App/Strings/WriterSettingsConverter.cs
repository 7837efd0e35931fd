/*
 * Type converter that always lists WriterSettings properties sorted by name, describing that type
 * rather than the given value's actual type.
 */
using System;
using System.ComponentModel;

namespace App.Strings
{
	internal class WriterSettingsConverter : TypeConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(typeof(Vintasoft.Barcode.WriterSettings), attributes).Sort();
		}
	
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
