/*
 * Converts boxed TWAIN capability values (bool, integers of several widths, float and Fix32) into
 * plain bool, int and float values or arrays, and expands a min/max/step range into the list of
 * its values. Each converter chooses a branch by exact runtime type through GetType, so a type it
 * does not list yields false, zero or a default-filled array rather than an exception. The array
 * converters read only the first element's type and cast every element to it, and FillRange reads
 * only min's type. All members are static and the private constructor blocks instances.
 */
using System;
using System.Collections.Generic;

namespace Vintasoft.Twain
{
	/// <summary>
	/// Represents object converter of TWAIN types.
	/// </summary>
	public sealed class TypeConverter
	{
        #region Constructor

        /// <summary>
        /// Prevents the creation of instances of this class.
        /// </summary>
        private TypeConverter()
        {
        }

        #endregion


        #region Methods

        #region ToBool

        /// <summary>
        /// Converts the TWAIN type object to boolean value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Boolean value.</returns>
        public static bool ToBool(object value)
        {
            if (value == null)
                throw new ArgumentNullException(AssemblyVersion.cse());

            Type type = value.GetType();
            if (type == typeof(bool))
                return (bool)value;
            // Any non-bool value, including an integer 1, gives false.
            return false;
        }

        #endregion


        #region ToInt32

        /// <summary>
        /// Converts the TWAIN type object to integer.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Integer value.</returns>
        public static int ToInt32(object value)
        {
            if (value == null)
                throw new ArgumentNullException(AssemblyVersion.cse());

            Type type = value.GetType();
            if (type == typeof(bool))
            {
                if ((bool)value)
                    return 1;
                else
                    return 0;
            }
            if (type == typeof(byte))
                return (byte)value;
            if (type == typeof(char))
                return (char)value;
            if (type == typeof(short))
                return (short)value;
            if (type == typeof(ushort))
                return (ushort)value;
            if (type == typeof(int))
                return (int)value;
            // The uint bits are reinterpreted without a range check in an unchecked context, so
            // 4294967295 becomes -1.
            if (type == typeof(uint))
                return (int)(uint)value;
            if (type == typeof(Fix32))
            {
                Fix32 fix32 = (Fix32)value;
                // With Frac 0 the whole part is returned; otherwise the value is converted to float
                // and truncated, e.g. 7.5 gives 7.
                if (fix32.Frac == 0)
                    return fix32.Whole;
                else
                    return (int)fix32.ToFloat();
            }
            // The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
            if (type == typeof(float))
                return (int)(float)value;
            // Types not listed above, such as sbyte, long or string, give 0.
            return 0;
        }

        #endregion


        #region ToFloat

        /// <summary>
        /// Converts the TWAIN type object to float.
        /// </summary>
        /// <returns>Float value.</returns>
        public static float ToFloat(object value)
        {
            if (value == null)
                throw new ArgumentNullException(AssemblyVersion.cse());

            Type type = value.GetType();
            if (type == typeof(float))
                return (float)value;
            if (type == typeof(Fix32))
                return ((Fix32)value).ToFloat();
            // Integer types such as int or ushort are not handled here and also give 0.
            return 0;
        }

        #endregion


        #region ToIntegerArray

        /// <summary>
        /// Converts the TWAIN type object to an array of integers.
        /// </summary>
        /// <param name="array">An array of TWAIN types.</param>
        /// <returns>
        /// An array of integers.
        /// </returns>
        internal static int[] ToIntegerArray(object[] array)
        {
            if (array == null)
                return null;

            int length = array.Length;

            int[] intArray = new int[length];

            if (length == 0)
                return intArray;

            // The branch is chosen from element 0 alone, so element 0 must be non-null. A later
            // element of a different type makes its unboxing cast throw InvalidCastException. An
            // unlisted first type, such as byte, leaves the array all zeros.
            Type type = array[0].GetType();
            if (type == typeof(ushort))
            {
                for (int i = 0; i < length; i++)
                    intArray[i] = (ushort)array[i];
            }
            else if (type == typeof(short))
            {
                for (int i = 0; i < length; i++)
                    intArray[i] = (short)array[i];
            }
            else if (type == typeof(uint))
            {
                for (int i = 0; i < length; i++)
                    intArray[i] = (int)(uint)array[i];
            }
            else if (type == typeof(int))
            {
                for (int i = 0; i < length; i++)
                    intArray[i] = (int)array[i];
            }
            else if (type == typeof(float))
            {
                for (int i = 0; i < length; i++)
                    intArray[i] = (int)(float)array[i];
            }
            else if (type == typeof(Fix32))
            {
                // Each Fix32 goes through float and is then truncated, e.g. 3.75 gives 3.
                for (int i = 0; i < length; i++)
                    intArray[i] = (int)((Fix32)array[i]).ToFloat();
            }

            return intArray;
        }

        #endregion


        #region ToFloatArray

        /// <summary>
        /// Converts the TWAIN type object to an array of float values.
        /// </summary>
        /// <param name="array">An array of TWAIN types.</param>
        /// <returns>
        /// An array of float values.
        /// </returns>
        internal static float[] ToFloatArray(object[] array)
        {
            if (array == null)
                return null;

            int length = array.Length;

            float[] floatArray = new float[length];

            if (length == 0)
                return floatArray;

            // A first element that is neither float nor Fix32 leaves the array all zeros.
            Type type = array[0].GetType();
            if (type == typeof(float))
            {
                for (int i = 0; i < length; i++)
                    floatArray[i] = (float)array[i];
            }
            else if (type == typeof(Fix32))
            {
                for (int i = 0; i < length; i++)
                    floatArray[i] = ((Fix32)array[i]).ToFloat();
            }

            return floatArray;
        }

        #endregion


        #region ToStringArray

        /// <summary>
        /// Converts the TWAIN type object to an array of strings.
        /// </summary>
        /// <param name="array">An array of TWAIN types.</param>
        /// <returns>
        /// An array of strings.
        /// </returns>
        internal static string[] ToStringArray(object[] array)
        {
            if (array == null)
                return null;

            int length = array.Length;

            string[] stringArray = new string[length];

            if (length == 0)
                return stringArray;

            // A first element that is not a string returns an array of nulls of the same length.
            Type type = array[0].GetType();
            if (type == typeof(string))
            {
                for (int i = 0; i < length; i++)
                    stringArray[i] = (string)array[i];
            }

            return stringArray;
        }

        #endregion


        #region FillRange

        /// <summary>
        /// Fills wthe range.
        /// </summary>
        /// <param name="min">The mininmum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="step">The step.</param>
        /// <returns>
        /// An array of objects that fill the range.
        /// </returns>
        internal static object[] FillRange(object min, object max, object step)
        {
            List<object> list = new List<object>();

            // min must be non-null, and max and step must box the same type as min or their casts
            // throw InvalidCastException. An unlisted type returns an empty array.
            Type type = min.GetType();
            if (type == typeof(sbyte))
            {
                sbyte minValue = (sbyte)min;
                sbyte stepValue = (sbyte)step;
                while (minValue <= (sbyte)max)
                {
                    list.Add(minValue);
                    // A step of zero or less stops after one value. The gap test stops before the
                    // next addition would pass max, so the narrowing cast never wraps. Example: 0
                    // to 10 step 4 adds 0, 4 and 8, then the gap 2 is under 4 and the loop breaks,
                    // so max 10 itself is not added.
                    if (stepValue <= 0 || (sbyte)max - minValue < stepValue)
                        break;
                    minValue = (sbyte)(minValue + stepValue);
                }
            }
            else if (type == typeof(byte))
            {
                byte minValue = (byte)min;
                byte stepValue = (byte)step;
                while (minValue <= (byte)max)
                {
                    list.Add(minValue);
                    // Unsigned steps cannot be negative, so only zero needs the early stop; the
                    // same gap test as the signed branches applies.
                    if (stepValue == 0 || (byte)max - minValue < stepValue)
                        break;
                    minValue = (byte)(minValue + stepValue);
                }
            }
            else if (type == typeof(short))
            {
                short minValue = (short)min;
                short stepValue = (short)step;
                while (minValue <= (short)max)
                {
                    list.Add(minValue);
                    if (stepValue <= 0 || (short)max - minValue < stepValue)
                        break;
                    minValue = (short)(minValue + stepValue);
                }
            }
            else if (type == typeof(ushort))
            {
                ushort minValue = (ushort)min;
                ushort stepValue = (ushort)step;
                while (minValue <= (ushort)max)
                {
                    list.Add(minValue);
                    if (stepValue == 0 || (ushort)max - minValue < stepValue)
                        break;
                    minValue = (ushort)(minValue + stepValue);
                }
            }
            else if (type == typeof(int))
            {
                int minValue = (int)min;
                int stepValue = (int)step;
                while (minValue <= (int)max)
                {
                    list.Add(minValue);
                    // Widening to long keeps max - min from overflowing, e.g. max int.MaxValue and
                    // min int.MinValue gives 4294967295 instead of wrapping to -1.
                    if (stepValue <= 0 || (long)(int)max - minValue < stepValue)
                        break;
                    minValue = minValue + stepValue;
                }
            }
            else if (type == typeof(uint))
            {
                uint minValue = (uint)min;
                uint stepValue = (uint)step;
                while (minValue <= (uint)max)
                {
                    list.Add(minValue);
                    // This uint subtraction cannot wrap, because the loop condition has already
                    // ensured minValue is at most max.
                    if (stepValue == 0 || (uint)max - minValue < stepValue)
                        break;
                    minValue = minValue + stepValue;
                }
            }
            else if (type == typeof(float))
            {
                float minValue = (float)min;
                float stepValue = (float)step;
                float maxValue = (float)max;
                // Unlike the integer branches there is no gap test; the loop adds values until the
                // running value passes max.
                while (minValue <= maxValue)
                {
                    list.Add(minValue);
                    if (stepValue <= 0)
                        break;
                    minValue = minValue + stepValue;
                }
                // After a loop with a positive step, minValue - stepValue is the last value added,
                // and when it is not exactly max, max is appended as a final entry. Example: 0 to
                // 1 step 0.4 adds 0, 0.4 and 0.8, ends near 1.2, and 1.2 - 0.4 is not 1, so 1 is
                // appended. With a step of zero or less, minValue - stepValue is min - step, so
                // max is appended unless that equals max.
                if ((minValue - stepValue) != maxValue)
                    list.Add(maxValue);
            }
            else if (type == typeof(Fix32))
            {
                // The Fix32 bounds are converted to float, so this branch returns boxed floats
                // rather than Fix32 values and follows the same rules as the float branch.
                float minValue = ((Fix32)min).ToFloat();
                float stepValue = ((Fix32)step).ToFloat();
                float maxValue = ((Fix32)max).ToFloat();
                while (minValue <= maxValue)
                {
                    // add value to list
                    list.Add(minValue);
                    if (stepValue <= 0)
                        break;
                    minValue = minValue + stepValue;
                }
                if ((minValue - stepValue) != maxValue)
                    list.Add(maxValue);
            }

            // The integer branches return values boxed in min's own type, e.g. ushort elements for
            // a ushort range.
            return list.ToArray();
        }

        #endregion

        #endregion
	}
}
