using System;
using System.ComponentModel;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Vintasoft.Imaging.Annotation.TypeConverters
{
	/// <summary>
	/// Converts <see cref="PaddingF"/> objects to and from other representations.
	/// </summary>
	public class PaddingFConverter : TypeConverter
	{

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PaddingFConverter"/> class.
		/// </summary>
		public PaddingFConverter()
			: base()
		{

		}
		#endregion

		#region Methods

		#region Public

		/// <overloads>
		/// Returns whether this converter can convert an object of one type to
		/// the type of this converter.
		/// </overloads>
		/// <summary>
		/// Returns whether this converter can convert an object of the given type
		///	to the type of this converter, using the specified context.
		/// </summary>
		/// <param name="context">For <see cref="PaddingF"/> class not used.</param>
		/// <param name="sourceType">Type that you want to convert.</param>
		/// <returns><see langword="true"/> if <paramref name="sourceType"/> is
		/// of type <see langword="String"/>; <see langword="false"/> otherwise.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Only strings are handled here; other source types are left to the base converter.
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		/// <overloads>
		/// Returns whether this converter can convert the object to the specified
		/// type.
		/// </overloads>
		/// <summary>
		/// Returns whether this converter can convert the object to the specified
		/// type, using the specified context.
		/// </summary>
		/// <param name="context">For <see cref="PaddingF"/> class not used.</param>
		/// <param name="destinationType">Type that you want the object to be converted.</param>
		/// <returns><see langword="true"/> if <paramref name="destinationType"/>
		/// is of type <see cref="InstanceDescriptor"/>;
		/// <see langword="false"/> otherwise.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Strings are handled by the base TypeConverter. InstanceDescriptor is added so
			// designers can emit constructor code.
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given object to a <see cref="PaddingF"/> object.
		/// </summary>
		/// <param name="context">For <see cref="PaddingF"/> class not used.</param>
		/// <param name="culture">The culture whose list separator splits the values.</param>
		/// <param name="value">The object to convert.</param>
		/// <returns>The converted <see cref="PaddingF"/> object.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
			{
				return base.ConvertFrom(context, culture, value);
			}
			// Surrounding whitespace is ignored, and text that is blank after trimming gives null
			// rather than a PaddingF.
			text = text.Trim();
			if (text.Length == 0)
			{
				return null;
			}
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			// Only the first character of the culture's list separator splits the text, so it must
			// match what ConvertTo wrote for the same culture.
			char separator = culture.TextInfo.ListSeparator[0];
			string[] parts = text.Split(new char[] { separator });
			float[] values = new float[parts.Length];
			TypeConverter floatConverter = TypeDescriptor.GetConverter(typeof(float));
			for (int i = 0; i < values.Length; i++)
			{
				// Every piece is parsed before the count is checked, so a malformed number throws
				// before a wrong count does.
				values[i] = (float) floatConverter.ConvertFromString(context, culture, parts[i]);
			}
			// Exactly four values are required, so a single value does not set all edges here.
			if (values.Length != 4)
			{
				throw new ArgumentException("String2FewArgs");
			}
			return new PaddingF(values[0], values[1], values[2], values[3]);
		}

		/// <summary>
		/// Converts the <see cref="PaddingF"/> object to another type.
		/// </summary>
		/// <param name="context">For <see cref="PaddingF"/> class not used.</param>
		/// <param name="culture">The culture whose list separator joins the values.</param>
		/// <param name="value">The <see cref="PaddingF"/> object to convert.</param>
		/// <param name="destinationType">Type to which object should be converted.</param>
		/// <returns>The converted <see cref="PaddingF"/> object.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (value is PaddingF)
			{
				if (destinationType == typeof(string))
				{
					PaddingF padding = (PaddingF) value;
					if (culture == null)
					{
						culture = CultureInfo.CurrentCulture;
					}
					// The separator is the list separator followed by a space. For example, with
					// "," the output is "1, 2, 3, 4", which ConvertFrom splits back into four
					// pieces with surrounding spaces.
					string separator = culture.TextInfo.ListSeparator + " ";
					TypeConverter floatConverter = TypeDescriptor.GetConverter(typeof(float));
					string[] parts = new string[4];
					int index = 0;
					// The left, top, right, bottom order must match the order ConvertFrom passes
					// to the constructor.
					parts[index++] = floatConverter.ConvertToString(context, culture, padding.Left);
					parts[index++] = floatConverter.ConvertToString(context, culture, padding.Top);
					parts[index++] = floatConverter.ConvertToString(context, culture, padding.Right);
					parts[index++] = floatConverter.ConvertToString(context, culture, padding.Bottom);
					return string.Join(separator, parts);
				}
				if (destinationType == typeof(InstanceDescriptor))
				{
					PaddingF padding = (PaddingF) value;
					// Equal edges produce a call to the one-argument constructor, giving shorter
					// generated code.
					if (!padding.ShouldSerializeAll())
					{
						// The All value is passed only when the edges are equal, so it is never -1
						// here.
						ConstructorInfo allConstructor = typeof(PaddingF).GetConstructor(new Type[] {typeof(float)});
						return new InstanceDescriptor(allConstructor, new object[] { padding.All});
					}
					ConstructorInfo edgesConstructor = typeof(PaddingF).GetConstructor(new Type[] {typeof(float), typeof(float), typeof(float), typeof(float)});
					return new InstanceDescriptor(edgesConstructor, new object[] { padding.Left, padding.Top, padding.Right, padding.Bottom});
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Indicates whether this object supports creating an instance using the specified context.
		/// </summary>
		/// <remarks>Always returns <see langword="true"/>.</remarks>
		/// <param name="context">For <see cref="PaddingF"/> class not used.</param>
		/// <returns><see langword="true"/> because <see cref="PaddingF"/>
		/// always support creating an instance.</returns>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Re-creates an <see cref="PaddingF"/> given a set of property values for the object.
		/// </summary>
		/// <param name="context">The context that holds the current value.</param>
		/// <param name="propertyValues">The new property values.</param>
		/// <returns>An <see cref="PaddingF"/> created from the given set of properties.</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			if (propertyValues == null)
			{
				throw new ArgumentNullException("propertyValues");
			}
			// The current value is read so a change to All can be told apart from a change to a
			// single edge.
			PaddingF pad = (PaddingF)context.PropertyDescriptor.GetValue(context.Instance);
			float newAll = (float)propertyValues["All"];
			// If All differs from its current value, the user edited All, so it overrides every
			// edge. For example, going from (2,2,2,2) to an All of 5 gives (5,5,5,5). With unequal
			// edges, both the old and new All are -1, so the per-edge values are used.
			if (pad.All != newAll)
			{
				return new PaddingF(newAll);
			}
			// The dictionary must contain float entries for all four edges, or the cast fails.
			return new PaddingF((float)propertyValues["Left"],
								(float)propertyValues["Top"],
								(float)propertyValues["Right"],
								(float)propertyValues["Bottom"]);
		}

		/// <summary>
		/// Indicates whether this object supports properties, using
		/// the specified context.
		/// </summary>
		/// <remarks>Always returns <see langword="true"/>.</remarks>
		/// <param name="context">For <see cref="PaddingF"/> class not used.</param>
		/// <returns><see langword="true"/> because <see cref="PaddingF"/>
		/// exposes its edges as properties.</returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns a collection of properties that will be available for a
		/// particular value.
		/// </summary>
		/// <param name="context">For <see cref="PaddingF"/> class not used.</param>
		/// <param name="value">For <see cref="PaddingF"/> class not used.</param>
		/// <param name="attributes">An array of attributes that describe the properties.</param>
		/// <returns>A <see cref="PropertyDescriptorCollection"/> with the
		/// properties that are exposed for this data type.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(PaddingF), attributes);
			// All is listed first, followed by the edges in constructor order, so the property
			// grid shows them in that order.
			return properties.Sort(new string[] { "All", "Left", "Top", "Right", "Bottom" });
		}
		#endregion


		#endregion
	}
}
