/*
 * Wraps reading and writing of a Vintasoft.Twain Device's capabilities behind static helpers keyed
 * by DeviceCapabilityId. Every helper starts with FindCapability, which searches
 * device.Capabilities and, when nothing matches, traces a message and throws
 * TwainDeviceCapabilityException, so a missing capability reaches callers as that exception.
 * Readers then fetch the value container (GetValue, or GetCurrentValue in
 * GetCurrentCapabilityAsInt32) and convert it to bool, integer, float, string or array results,
 * mostly by switching on the capability's ValueType. Writers pass their argument straight to
 * SetValue. No state is kept between calls.
 */
using EncodedStrings;
using Vintasoft.Twain;
using System;
namespace Licensing
{
    /// <summary>
    /// Holds no fields; every member is static and receives the device and identifier as arguments.
    /// </summary>
    internal class CapabilityHelper
    {
        /// <summary>
        /// Returns the capability that device.Capabilities.Find yields for id; a null result is
        /// never returned, because it is traced and turned into TwainDeviceCapabilityException.
        /// </summary>
        internal static DeviceCapability FindCapability(Device device, DeviceCapabilityId id)
        {
            DeviceCapability deviceCapability = device.Capabilities.Find(id);
            if (deviceCapability == null)
            {
                // The message text is formatted with the identifier and passed to
                // TwainEnvironment.TraceMissingCapability before the throw.
                string text = string.Format(EncodedStringTable.LoadText400(), id);
                TwainEnvironment.TraceMissingCapability(text);
                throw new TwainDeviceCapabilityException(text);
            }
            return deviceCapability;
        }

        /// <summary>
        /// Returns the raw value container from GetValue and leaves type conversion to the caller.
        /// </summary>
        internal static TwainValueContainerBase GetCapabilityValue(Device device, DeviceCapabilityId id)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return null;
            }
            return deviceCapability.GetValue();
        }

        /// <summary>
        /// Turns numeric values into bool by comparing with zero, so any non-zero value such as 2
        /// or 65535 gives true; Bool values are read directly, and any ValueType not listed, such
        /// as a float or string type, gives false instead of throwing.
        /// </summary>
        internal static bool GetCapabilityAsBool(Device device, DeviceCapabilityId id)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return false;
            }
            TwainValueContainerBase value = deviceCapability.GetValue();
            TwainValueType valueType = deviceCapability.ValueType;
            switch (valueType)
            {
                case TwainValueType.Bool:
                    return value.GetAsBool();
                case TwainValueType.Int8:
                    if (value.GetAsByte() != 0) return true;
                    else return false;
                case TwainValueType.UInt8:
                    if (value.GetAsSByte() != 0) return true;
                    else return false;
                case TwainValueType.Int16:
                    if (value.GetAsInt16() != 0) return true;
                    else return false;
                case TwainValueType.UInt16:
                    if (value.GetAsUInt16() != 0) return true;
                    else return false;
                case TwainValueType.Int32:
                    if (value.GetAsInt32() != 0) return true;
                    else return false;
                case TwainValueType.UInt32:
                    uint asUInt = value.GetAsUInt32();
                    if (asUInt != 0U) return true;
                    else return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Narrows the value to a signed 16-bit number. Value types outside the four integer types
        /// below are passed to TwainEnvironment.TraceUnsupportedValueType and then raise InvalidOperationException.
        /// </summary>
        internal static short GetCapabilityAsInt16(Device device, DeviceCapabilityId id)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return 0;
            }
            TwainValueContainerBase value = deviceCapability.GetValue();
            TwainValueType valueType = deviceCapability.ValueType;
            switch (valueType)
            {
                case TwainValueType.Int16:
                    return value.GetAsInt16();
                case TwainValueType.UInt16:
                    // The cast keeps only the low 16 bits in the default unchecked context, so a
                    // UInt16 value of 65535 comes back as -1.
                    return (short)value.GetAsUInt16();
                case TwainValueType.Int32:
                    // Int32 and UInt32 values are truncated the same way, for example 70000
                    // (0x11170) becomes 4464.
                    return (short)value.GetAsInt32();
                case TwainValueType.UInt32:
                    return (short)value.GetAsUInt32();
            }
            TwainEnvironment.TraceUnsupportedValueType(EncodedStringTable.LoadText399() + valueType.ToString());
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Unlike the other readers this one reads GetCurrentValue rather than GetValue, then
        /// widens the result to int, mapping Bool to 1 or 0.
        /// </summary>
        internal static int GetCurrentCapabilityAsInt32(Device device, DeviceCapabilityId id)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return 0;
            }
            TwainValueContainerBase currentValue = deviceCapability.GetCurrentValue();
            TwainValueType valueType = deviceCapability.ValueType;
            switch (valueType)
            {
                case TwainValueType.Bool:
                    {
                        bool asBool = currentValue.GetAsBool();
                        if (asBool)
                        {
                            return 1;
                        }
                        return 0;
                    }
                // Int8 widens from the stored signed byte value.
                case TwainValueType.Int8:
                    return currentValue.GetAsSByte();
                case TwainValueType.Int16:
                    return currentValue.GetAsInt16();
                case TwainValueType.UInt16:
                    // UInt16 widens to int without loss, so 65535 stays 65535.
                    return currentValue.GetAsUInt16();
                case TwainValueType.Int32:
                    return currentValue.GetAsInt32();
                case TwainValueType.UInt32:
                    // UInt32 values above int.MaxValue wrap in an unchecked context, for example
                    // 4294967295 becomes -1.
                    return (int)currentValue.GetAsUInt32();
            }
            // Unhandled value types are passed to TwainEnvironment.TraceUnsupportedValueType before the exception is
            // thrown, so the type name is included in that text.
            TwainEnvironment.TraceUnsupportedValueType(EncodedStringTable.LoadText398() + valueType.ToString());
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Hands conversion entirely to the container's GetAsFloat without looking at ValueType, so
        /// its conversion rules and failures apply unchanged.
        /// </summary>
        internal static float GetCapabilityAsFloat(Device device, DeviceCapabilityId id)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return 0f;
            }
            TwainValueContainerBase value = deviceCapability.GetValue();
            return value.GetAsFloat();
        }

        /// <summary>
        /// A capability whose value container is null also yields string.Empty, so this path gives
        /// callers an empty string rather than null.
        /// </summary>
        internal static string GetCapabilityAsString(Device device, DeviceCapabilityId id)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return string.Empty;
            }
            TwainValueContainerBase value = deviceCapability.GetValue();
            if (value == null)
            {
                return string.Empty;
            }
            return value.GetAsString();
        }

        /// <summary>
        /// When the container's array is not already int[], each element is copied through
        /// Convert.ToInt32 into a new array of the same length: ushort, short or byte elements
        /// convert exactly, a float 2.5 becomes 2 because Convert rounds ties to even, and a uint
        /// above int.MaxValue makes Convert throw OverflowException.
        /// </summary>
        internal static int[] GetCapabilityAsIntArray(Device device, DeviceCapabilityId id)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return null;
            }
            TwainValueContainerBase value = deviceCapability.GetValue();
            Array asArray = value.GetAsArray();
            Type type = asArray.GetType();
            int[] array;
            if (type != typeof(int[]))
            {
                int[] array2 = new int[asArray.Length];
                for (int i = 0; i < asArray.Length; i++)
                {
                    array2[i] = Convert.ToInt32(asArray.GetValue(i));
                }
                array = array2;
            }
            else
            {
                // When the runtime type is already int[], the array from a second GetAsArray call
                // is cast and returned without going through the conversion loop.
                array = (int[])value.GetAsArray();
            }
            return array;
        }

        /// <summary>
        /// Returns GetAsEnumArray's result when a value container exists; enumType is used only in
        /// the fallback that builds an empty array of that element type.
        /// </summary>
        internal static Array GetCapabilityAsEnumArray(Device device, DeviceCapabilityId id, Type enumType)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return null;
            }
            TwainValueContainerBase value = deviceCapability.GetValue();
            if (value != null)
            {
                return value.GetAsEnumArray();
            }
            return Array.CreateInstance(enumType, 0);
        }

        /// <summary>
        /// Casts the container's array straight to string[] with no conversion step, so the cast
        /// throws InvalidCastException when the runtime array type is anything other than string[].
        /// </summary>
        internal static string[] GetCapabilityAsStringArray(Device device, DeviceCapabilityId id)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return null;
            }
            TwainValueContainerBase value = deviceCapability.GetValue();
            return (string[])value.GetAsArray();
        }

        /// <summary>
        /// Each setter has the same shape: look the capability up, then hand the typed argument to
        /// SetValue, so the parameter's C# type decides which SetValue overload the call binds to;
        /// an unknown id throws through FindCapability before anything is written.
        /// </summary>
        internal static void SetCapabilityBool(Device device, DeviceCapabilityId id, bool value)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return;
            }
            deviceCapability.SetValue(value);
        }

        /// <summary>
        /// Takes ushort, so the value reaches SetValue as an unsigned 16-bit number rather than the
        /// short used by SetCapabilityInt16.
        /// </summary>
        internal static void SetCapabilityUInt16(Device device, DeviceCapabilityId id, ushort value)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return;
            }
            deviceCapability.SetValue(value);
        }

        internal static void SetCapabilityInt16(Device device, DeviceCapabilityId id, short value)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return;
            }
            deviceCapability.SetValue(value);
        }

        /// <summary>
        /// Passes a 32-bit signed value through unchanged; no range check is made here against the
        /// capability's declared ValueType.
        /// </summary>
        internal static void SetCapabilityInt32(Device device, DeviceCapabilityId id, int value)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return;
            }
            deviceCapability.SetValue(value);
        }

        /// <summary>
        /// Passes the float unchanged to SetValue, with no rounding or range handling in this
        /// method.
        /// </summary>
        internal static void SetCapabilityFloat(Device device, DeviceCapabilityId id, float value)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return;
            }
            deviceCapability.SetValue(value);
        }

        /// <summary>
        /// Forwards the string as given, including null or empty values, since no check is made
        /// before SetValue.
        /// </summary>
        internal static void SetCapabilityString(Device device, DeviceCapabilityId id, string value)
        {
            DeviceCapability deviceCapability = CapabilityHelper.FindCapability(device, id);
            if (deviceCapability == null)
            {
                return;
            }
            deviceCapability.SetValue(value);
        }
    }
}
