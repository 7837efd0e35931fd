using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Converts raw capability values to the enumeration linked to a capability.
    /// </summary>
    internal static class EnumValueConverter
    {
        internal static object ToEnum(Type enumType, object value)
        {
            if (enumType == null || value == null || value is Fix32 || value is string || value is bool)
                return value;
            return Enum.ToObject(enumType, Convert.ToInt64(value));
        }

        internal static Array ToEnumArray(Type enumType, Array values)
        {
            if (enumType == null)
                return null;
            Array result = Array.CreateInstance(enumType, values.Length);
            for (int i = 0; i < values.Length; i++)
                result.SetValue(ToEnum(enumType, values.GetValue(i)), i);
            return result;
        }
    }

    /// <summary>
    /// Container with one value (TWON_ONEVALUE).
    /// </summary>
    public sealed class TwainOneValueContainer : TwainValueContainerBase
    {
        object value;

        internal TwainOneValueContainer(Type enumType, object value)
            : base(TwainValueContainerType.OneValue, enumType)
        {
            this.value = value;
        }

        public object Value
        {
            get { return value; }
        }

        public object EnumValue
        {
            get { return EnumValueConverter.ToEnum(EnumType, value); }
        }
    }

    /// <summary>
    /// Container with a list of values and the indices of the current and default ones (TWON_ENUMERATION).
    /// </summary>
    public sealed class TwainEnumValueContainer : TwainValueContainerBase
    {
        int valueIndex;
        int defaultValueIndex;
        Array values;

        internal TwainEnumValueContainer(Type enumType, int valueIndex, int defaultValueIndex, Array values)
            : base(TwainValueContainerType.Enum, enumType)
        {
            this.valueIndex = valueIndex;
            this.defaultValueIndex = defaultValueIndex;
            this.values = values;
        }

        public int ValueIndex
        {
            get { return valueIndex; }
        }

        public Array Values
        {
            get { return values; }
        }

        public Array EnumValues
        {
            get { return EnumValueConverter.ToEnumArray(EnumType, values); }
        }
    }

    /// <summary>
    /// Container with a range of values (TWON_RANGE).
    /// </summary>
    public sealed class TwainRangeValueContainer : TwainValueContainerBase
    {
        object value;
        object defaultValue;
        object minValue;
        object maxValue;
        object stepSize;

        internal TwainRangeValueContainer(Type enumType, object value, object defaultValue, object minValue, object maxValue, object stepSize)
            : base(TwainValueContainerType.Range, enumType)
        {
            this.value = value;
            this.defaultValue = defaultValue;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.stepSize = stepSize;
        }

        public object Value { get { return value; } }
    }

    /// <summary>
    /// Container with a list of values (TWON_ARRAY).
    /// </summary>
    public sealed class TwainArrayValueContainer : TwainValueContainerBase
    {
        Array values;

        internal TwainArrayValueContainer(Type enumType, Array values)
            : base(TwainValueContainerType.Array, enumType)
        {
            this.values = values;
        }

        public Array Values
        {
            get { return values; }
        }

        public Array EnumValues
        {
            get { return EnumValueConverter.ToEnumArray(EnumType, values); }
        }
    }
}
