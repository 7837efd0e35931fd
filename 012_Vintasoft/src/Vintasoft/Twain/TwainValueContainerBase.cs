/*
 * Holds a capability value in one of four container shapes and converts it to plain .NET types.
 * Each GetAs method switches on the stored container type, casts this to the matching subclass and
 * takes the current value. That value is the one-value or range Value, the enum element at
 * ValueIndex, or, for integer getters, the first array element. It is accepted only when its
 * runtime type is exactly the requested one; otherwise the mismatch is traced and
 * InvalidOperationException is thrown. An unrecognised container type raises
 * TwainDeviceCapabilityException. The static ReadNativeValue turns a raw native item of a given
 * item type into the boxed object such containers hold.
 */
namespace Vintasoft.Twain
{
    using System;
    using System.Runtime.InteropServices;
    using Licensing;

    /// <summary>
    /// Defines values types of a device capability. 
    /// </summary>
    public abstract class TwainValueContainerBase
    {

        #region Field

        /// <summary>
        /// Set once in the constructor. Every getter casts this to the subclass the value names, so
        /// a subclass must pass the container type that matches its own class, or those casts throw
        /// InvalidCastException.
        /// </summary>
        TwainValueContainerType containerType;
        /// <summary>
        /// May be null; GetAsEnumArray then returns null without looking at the stored values.
        /// </summary>
        Type enumType;

        #endregion


        #region Properties

        /// <summary>
        /// Gets type of the value container containing information about container
        /// and the set of values in this container.
        /// </summary>
        public TwainValueContainerType ContainerType
        {
            get
            {
                return containerType;
            }
        }

        /// <summary>
        /// Gets an enumeration type associated with a device capability.
        /// </summary>
        public Type EnumType
        {
            get
            {
                return enumType;
            }
        }

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TwainValueContainerBase"/> class.
        /// </summary>
        /// <param name="containerType">Type of the container value.</param>
        /// <param name="enumType">Enumeration type associated with a device capability.</param>
        internal TwainValueContainerBase(TwainValueContainerType containerType, Type enumType)
        {
            // Only types in this assembly can call this constructor. Neither argument is checked,
            // so the caller must pass a container type consistent with the subclass.
            this.containerType = containerType;
            this.enumType = enumType;
        }

        #endregion



        #region Methods

        #region Convert to specialized values

        #region GetAsBool

        /// <summary>
        /// Gets a value of this instance as a boolean.
        /// </summary>
        /// <returns>Returns a value as a boolean.</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Value of this instance can't be converted to a boolean.
        /// </exception>
        public bool GetAsBool()
        {
            // Arrays are never converted to bool, unlike the integer getters, which fall back to
            // the first array element.
            object boolValue;
            switch (containerType)
            {
                // The trace message is written before the throw, so the rejected container kind
                // appears in the trace even if the caller catches the exception.
                case TwainValueContainerType.Array:
                    TwainEnvironment.TraceMessage("Twain array container can't be converted to boolean.");
                    throw new InvalidOperationException();

                case TwainValueContainerType.Enum:
                    // Values.GetValue(ValueIndex) throws IndexOutOfRangeException when ValueIndex
                    // lies outside the array, before any type check is reached.
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    boolValue = enumContainer.Values.GetValue(enumContainer.ValueIndex);
                    // Exact type comparison: only a boxed bool passes, and for example a boxed int
                    // 1 is rejected rather than read as true.
                    if (boolValue.GetType() == typeof(bool))
                    {
                        return (bool)boolValue;
                    }
                    TwainEnvironment.TraceMessage("Twain enum container can't be converted to boolean: " + boolValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    // A null Value makes the GetType call below throw NullReferenceException.
                    boolValue = oneValueContainer.Value;
                    if (boolValue.GetType() == typeof(bool))
                    {
                        return (bool)boolValue;
                    }
                    TwainEnvironment.TraceMessage("Twain one value container can't be converted to boolean: " + boolValue.GetType().ToString());
                    throw new InvalidOperationException();

                // Ranges are read through their single Value, the same way as one-value
                // containers.
                case TwainValueContainerType.Range:
                    TwainRangeValueContainer rangeContainer = (TwainRangeValueContainer)this;
                    boolValue = rangeContainer.Value;
                    if (boolValue.GetType() == typeof(bool))
                    {
                        return (bool)boolValue;
                    }
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to boolean: " + boolValue.GetType().ToString());
                    throw new InvalidOperationException();
            }
            // Reached only when the container type is none of the four handled values.
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #region GetAsSByte

        /// <summary>
        /// Gets a value of this instance as a signed 8-bit integer.
        /// </summary>
        /// <returns>Returns a value as a signed 8-bit integer.</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Value of this instance can't be converted to a signed 8-bit integer.
        /// </exception>
        public sbyte GetAsSByte()
        {
            object resValue;
            switch (containerType)
            {
                case TwainValueContainerType.Array:
                    TwainArrayValueContainer arrayContainer = (TwainArrayValueContainer)this;
                    // An empty array yields 0 instead of an error; otherwise only element 0 is
                    // inspected and any further elements are ignored.
                    if (arrayContainer.Values.Length == 0)
                    {
                        return default(sbyte);
                    }
                    resValue = arrayContainer.Values.GetValue(0);
                    // Example: an array holding boxed bytes fails here, since byte is not sbyte
                    // even when the number would fit.
                    if (resValue.GetType() == typeof(sbyte))
                    {
                        return (sbyte)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain array container can't be converted to signed byte.");
                    throw new InvalidOperationException();

                // The enum branch returns the element at ValueIndex, not the whole list of allowed
                // values.
                case TwainValueContainerType.Enum:
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    resValue = enumContainer.Values.GetValue(enumContainer.ValueIndex);
                    if (resValue.GetType() == typeof(sbyte))
                    {
                        return (sbyte)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain enum container can't be converted to signed byte: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    resValue = oneValueContainer.Value;
                    if (resValue.GetType() == typeof(sbyte))
                    {
                        return (sbyte)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain one value container can't be converted to signed byte: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.Range:
                    TwainRangeValueContainer rangeContainer = (TwainRangeValueContainer)this;
                    resValue = rangeContainer.Value;
                    if (resValue.GetType() == typeof(sbyte))
                    {
                        return (sbyte)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to signed byte: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();
            }
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #region GetAsByte

        /// <summary>
        /// Gets a value of this instance as an unsigned 8-bit integer.
        /// </summary>
        /// <returns>Returns a value as an unsigned 8-bit integer</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Value of this instance can't be converted to an unsigned 8-bit integer.
        /// </exception>
        public byte GetAsByte()
        {
            object resValue;
            switch (containerType)
            {
                // Same pattern as GetAsSByte, with byte as the exact type required; an empty array
                // gives 0.
                case TwainValueContainerType.Array:
                    TwainArrayValueContainer arrayContainer = (TwainArrayValueContainer)this;
                    if (arrayContainer.Values.Length == 0)
                    {
                        return default(byte);
                    }
                    resValue = arrayContainer.Values.GetValue(0);
                    if (resValue.GetType() == typeof(byte))
                    {
                        return (byte)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain array container can't be converted to byte.");
                    throw new InvalidOperationException();

                // A boxed sbyte or char in the enum values is rejected here even if its numeric
                // value fits in a byte.
                case TwainValueContainerType.Enum:
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    resValue = enumContainer.Values.GetValue(enumContainer.ValueIndex);
                    if (resValue.GetType() == typeof(byte))
                    {
                        return (byte)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain enum container can't be converted to byte: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    resValue = oneValueContainer.Value;
                    if (resValue.GetType() == typeof(byte))
                    {
                        return (byte)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain one value container can't be converted to byte: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.Range:
                    TwainRangeValueContainer rangeContainer = (TwainRangeValueContainer)this;
                    resValue = rangeContainer.Value;
                    if (resValue.GetType() == typeof(byte))
                    {
                        return (byte)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to byte: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();
            }
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #region GetAsInt16

        /// <summary>
        /// Gets a value of this instance as a signed 16-bit integer.
        /// </summary>
        /// <returns>Returns a value as a signed 16-bit integer.</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Value of this instance can't be converted to a signed 16-bit integer.
        /// </exception>
        public short GetAsInt16()
        {
            // Exact match on short: for example, a ushort value 5 is rejected here rather than
            // converted.
            object resValue;
            switch (containerType)
            {
                case TwainValueContainerType.Array:
                    TwainArrayValueContainer arrayContainer = (TwainArrayValueContainer)this;
                    if (arrayContainer.Values.Length == 0)
                    {
                        return default(short);
                    }
                    resValue = arrayContainer.Values.GetValue(0);
                    if (resValue.GetType() == typeof(short))
                    {
                        return (short)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain array container can't be converted to short.");
                    throw new InvalidOperationException();

                case TwainValueContainerType.Enum:
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    resValue = enumContainer.Values.GetValue(enumContainer.ValueIndex);
                    if (resValue.GetType() == typeof(short))
                    {
                        return (short)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain enum container can't be converted to short: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    resValue = oneValueContainer.Value;
                    if (resValue.GetType() == typeof(short))
                    {
                        return (short)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain one value container can't be converted to short: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.Range:
                    TwainRangeValueContainer rangeContainer = (TwainRangeValueContainer)this;
                    resValue = rangeContainer.Value;
                    if (resValue.GetType() == typeof(short))
                    {
                        return (short)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to short: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();
            }
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #region GetAsUInt16

        /// <summary>
        /// Gets a value of this instance as an unsigned 16-bit integer.
        /// </summary>
        /// <returns>Returns a value as an unsigned 16-bit integer.</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Value of this instance can't be converted to an unsigned 16-bit integer.
        /// </exception>
        public ushort GetAsUInt16()
        {
            object resValue;
            switch (containerType)
            {
                // An empty array gives 0 as an unsigned 16-bit value.
                case TwainValueContainerType.Array:
                    TwainArrayValueContainer arrayContainer = (TwainArrayValueContainer)this;
                    if (arrayContainer.Values.Length == 0)
                    {
                        return default(ushort);
                    }
                    resValue = arrayContainer.Values.GetValue(0);
                    if (resValue.GetType() == typeof(ushort))
                    {
                        return (ushort)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain array container can't be converted to ushort.");
                    throw new InvalidOperationException();

                case TwainValueContainerType.Enum:
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    // Unlike the other getters, the enum branch here tolerates a ValueIndex past
                    // the end of Values instead of letting GetValue throw.
                    if (enumContainer.ValueIndex < enumContainer.Values.Length)
                        resValue = enumContainer.Values.GetValue(enumContainer.ValueIndex);
                    else
                    {
                        // With exactly one stored value, the index itself becomes the result.
                        // Example: Values of length 1 and ValueIndex 3 return 3, while length 2
                        // and ValueIndex 3 throw InvalidOperationException. The substitute is
                        // boxed as ushort, so it always passes the type check below.
                        if (enumContainer.Values.Length == 1)
                            resValue = (ushort)enumContainer.ValueIndex;
                        else
                            throw new InvalidOperationException();
                    }
                    if (resValue.GetType() == typeof(ushort))
                    {
                        return (ushort)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain enum container can't be converted to ushort: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                // One-value and range branches accept only a boxed ushort, so a short 5 or int 5
                // is rejected.
                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    resValue = oneValueContainer.Value;
                    if (resValue.GetType() == typeof(ushort))
                    {
                        return (ushort)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain one value container can't be converted to ushort: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.Range:
                    TwainRangeValueContainer rangeContainer = (TwainRangeValueContainer)this;
                    resValue = rangeContainer.Value;
                    if (resValue.GetType() == typeof(ushort))
                    {
                        return (ushort)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to ushort: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();
            }
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #region GetAsInt32

        /// <summary>
        /// Gets a value of this instance as a signed 32-bit integer.
        /// </summary>
        /// <returns>Returns a value as a signed 32-bit integer.</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Value of this instance can't be converted to a signed 32-bit integer.
        /// </exception>
        public int GetAsInt32()
        {
            object resValue;
            switch (containerType)
            {
                // An empty array gives 0; otherwise element 0 must be a boxed int.
                case TwainValueContainerType.Array:
                    TwainArrayValueContainer arrayContainer = (TwainArrayValueContainer)this;
                    if (arrayContainer.Values.Length == 0)
                    {
                        return default(int);
                    }
                    resValue = arrayContainer.Values.GetValue(0);
                    // Example: a value stored as uint 7 fails this check, because uint and int are
                    // different runtime types.
                    if (resValue.GetType() == typeof(int))
                    {
                        return (int)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain array container can't be converted to int.");
                    throw new InvalidOperationException();

                case TwainValueContainerType.Enum:
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    resValue = enumContainer.Values.GetValue(enumContainer.ValueIndex);
                    if (resValue.GetType() == typeof(int))
                    {
                        return (int)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain enum container can't be converted to int: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    resValue = oneValueContainer.Value;
                    if (resValue.GetType() == typeof(int))
                    {
                        return (int)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain one value container can't be converted to int: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.Range:
                    TwainRangeValueContainer rangeContainer = (TwainRangeValueContainer)this;
                    resValue = rangeContainer.Value;
                    if (resValue.GetType() == typeof(int))
                    {
                        return (int)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to int: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();
            }
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #region GetAsUInt32

        /// <summary>
        /// Gets a value of this instance as an unsigned 32-bit integer.
        /// </summary>
        /// <returns>Returns a value as an unsigned 32-bit integer.</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Value of this instance can't be converted to an unsigned 32-bit integer.
        /// </exception>
        public uint GetAsUInt32()
        {
            object resValue;
            switch (containerType)
            {
                case TwainValueContainerType.Array:
                    TwainArrayValueContainer arrayContainer = (TwainArrayValueContainer)this;
                    if (arrayContainer.Values.Length == 0)
                    {
                        return default(uint);
                    }
                    resValue = arrayContainer.Values.GetValue(0);
                    if (resValue.GetType() == typeof(uint))
                    {
                        return (uint)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain array container can't be converted to uint.");
                    throw new InvalidOperationException();

                // The enum value at ValueIndex must be a boxed uint; for example, a Uint32 or
                // PopupReferenceType item read by ReadNativeValue qualifies.
                case TwainValueContainerType.Enum:
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    resValue = enumContainer.Values.GetValue(enumContainer.ValueIndex);
                    if (resValue.GetType() == typeof(uint))
                    {
                        return (uint)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain enum container can't be converted to uint: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    resValue = oneValueContainer.Value;
                    if (resValue.GetType() == typeof(uint))
                    {
                        return (uint)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain one value container can't be converted to uint: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                // The range's current Value follows the same exact-type rule as the other
                // containers.
                case TwainValueContainerType.Range:
                    TwainRangeValueContainer rangeContainer = (TwainRangeValueContainer)this;
                    resValue = rangeContainer.Value;
                    if (resValue.GetType() == typeof(uint))
                    {
                        return (uint)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to uint: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();
            }
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #region GetAsFloat

        /// <summary>
        /// Gets a value of this instance as a floating point number.
        /// </summary>
        /// <returns>Returns a value as a floating point number.</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Value of this instance can't be converted to a floating point number.
        /// </exception>
        public float GetAsFloat()
        {
            object resValue;
            switch (containerType)
            {

                // Arrays are rejected outright for a single float; GetAsFloatArray converts array
                // content instead.
                case TwainValueContainerType.Array:
                    TwainEnvironment.TraceMessage("Twain array container can't be converted to float.");
                    throw new InvalidOperationException();

                case TwainValueContainerType.Enum:
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    resValue = enumContainer.Values.GetValue(enumContainer.ValueIndex);
                    // Float values are stored as Fix32 and converted with ToFloat. A boxed float
                    // or double in the container is rejected rather than returned.
                    if (resValue.GetType() == typeof(Fix32))
                    {
                        return ((Fix32)resValue).ToFloat();
                    }
                    TwainEnvironment.TraceMessage("Twain enum container can't be converted to float: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    resValue = oneValueContainer.Value;
                    if (resValue.GetType() == typeof(Fix32))
                    {
                        return ((Fix32)resValue).ToFloat();
                    }
                    TwainEnvironment.TraceMessage("Twain one value container can't be converted to float: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.Range:
                    TwainRangeValueContainer rangeContainer = (TwainRangeValueContainer)this;
                    resValue = rangeContainer.Value;
                    if (resValue.GetType() == typeof(Fix32))
                    {
                        return ((Fix32)resValue).ToFloat();
                    }
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to float: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();
            }
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #region GetAsString

        /// <summary>
        /// Gets a value of this instance as a string.
        /// </summary>
        /// <returns>Returns a value of this instance as a string.</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Value of this instance can't be converted to a string.
        /// </exception>
        public string GetAsString()
        {
            object resValue;
            switch (containerType)
            {
                // Arrays cannot give a single string and always throw here.
                case TwainValueContainerType.Array:
                    TwainEnvironment.TraceMessage("Twain array container can't be converted to string.");
                    throw new InvalidOperationException();

                case TwainValueContainerType.Enum:
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    resValue = enumContainer.Values.GetValue(enumContainer.ValueIndex);
                    // Only an actual string passes; numbers and other values are not turned into
                    // text here.
                    if (resValue.GetType() == typeof(string))
                    {
                        return (string)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain enum container can't be converted to string: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    resValue = oneValueContainer.Value;
                    if (resValue.GetType() == typeof(string))
                    {
                        return (string)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain one value container can't be converted to string: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.Range:
                    TwainRangeValueContainer rangeContainer = (TwainRangeValueContainer)this;
                    resValue = rangeContainer.Value;
                    if (resValue.GetType() == typeof(string))
                    {
                        return (string)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to string: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();
            }
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #region GetAsFrame

        /// <summary>
        /// Gets a value of this instance as a frame.
        /// </summary>
        /// <returns>Returns a value of this instance as a frame.</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Value of this instance can't be converted to a frame.
        /// </exception>
        public Frame GetAsFrame()
        {
            object resValue;
            switch (containerType)
            {
                // Arrays cannot give a single frame and always throw here.
                case TwainValueContainerType.Array:
                    TwainEnvironment.TraceMessage("Twain array container can't be converted to frame.");
                    throw new InvalidOperationException();

                case TwainValueContainerType.Enum:
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    resValue = enumContainer.Values.GetValue(enumContainer.ValueIndex);
                    // The stored Frame object is returned as it is; no conversion to a RectangleF
                    // happens here.
                    if (resValue.GetType() == typeof(Frame))
                    {
                        return (Frame)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain enum container can't be converted to frame: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    resValue = oneValueContainer.Value;
                    if (resValue.GetType() == typeof(Frame))
                    {
                        return (Frame)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain one value container can't be converted to frame: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();

                case TwainValueContainerType.Range:
                    TwainRangeValueContainer rangeContainer = (TwainRangeValueContainer)this;
                    resValue = rangeContainer.Value;
                    if (resValue.GetType() == typeof(Frame))
                    {
                        return (Frame)resValue;
                    }
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to frame: " + resValue.GetType().ToString());
                    throw new InvalidOperationException();
            }
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #region GetAsArray

        /// <summary>
        /// Gets one-dimensional array of all values of this instance.
        /// </summary>
        /// <returns> One-dimensional array of all values of this instance.</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        public Array GetAsArray()
        {
            // Unlike the scalar getters, this returns every value. Array and enum containers hand
            // back their Values array, and for an enum the current ValueIndex is not reflected.
            switch (containerType)
            {
                case TwainValueContainerType.Array:
                    TwainArrayValueContainer arrayContainer = (TwainArrayValueContainer)this;
                    return arrayContainer.Values;

                case TwainValueContainerType.Enum:
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    return enumContainer.Values;

                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    // A one-value container becomes a one-element array typed by the value's
                    // runtime type; for example, boxed ushort 4 gives a ushort array holding 4.
                    Array values = Array.CreateInstance(oneValueContainer.Value.GetType(), 1);
                    values.SetValue(oneValueContainer.Value, 0);
                    return values;

                // Ranges are not expanded into a list of values; they always throw here.
                case TwainValueContainerType.Range:
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to array.");
                    throw new InvalidOperationException();
            }
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #region GetAsFloatArray

        /// <summary>
        /// Gets one-dimensional array of floating point numbers when each value of
        /// this instance converted to a floating point number.
        /// </summary>
        /// <returns>One-dimensional array of floating point numbers.</returns>
        /// <exception cref="TwainDeviceCapabilityException">
        /// Value container is not valid.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Values of this instance can't be converted to floating point numbers.
        /// </exception>
        public float[] GetAsFloatArray()
        {
            // Builds on GetAsArray, so range containers throw here as well, and one-value
            // containers give a one-element result.
            Array sourceArray = GetAsArray();
            if (sourceArray.Length == 0)
            {
                // An empty source gives an empty float array rather than an error.
                return new float[0];
            }
            // Only the first element's type is checked. Each later element is still cast to Fix32,
            // so a different type further on throws InvalidCastException.
            Type elementType = sourceArray.GetValue(0).GetType();
            if (elementType != typeof(Fix32))
            {
                TwainEnvironment.TraceMessage("Can't convert array element to float: " + elementType.ToString());
                throw new InvalidOperationException();
            }
            float[] resArray = new float[sourceArray.Length];
            // Each element is converted separately with ToFloat, and the result keeps the source
            // order and length.
            for (int i = 0; i < sourceArray.Length; i++)
            {
                resArray[i] = ((Fix32)sourceArray.GetValue(i)).ToFloat();
            }
            return resArray;
        }

        #endregion

        #region GetAsEnumArray

        /// <summary>
        /// Gets one-dimensional array of enumeration values of this instance.
        /// </summary>
        /// <returns>One-dimensional array of values of this instance.</returns>
        public Array GetAsEnumArray()
        {
            // Without an associated enum type there are no enum values to give, so the result is
            // null rather than an exception.
            if (EnumType == null)
            {
                return null;
            }
            switch (containerType)
            {
                // Array and enum containers return their EnumValues lists; for an enum that is the
                // whole list, independent of ValueIndex.
                case TwainValueContainerType.Array:
                    TwainArrayValueContainer arrayContainer = (TwainArrayValueContainer)this;
                    return arrayContainer.EnumValues;

                case TwainValueContainerType.Enum:
                    TwainEnumValueContainer enumContainer = (TwainEnumValueContainer)this;
                    return enumContainer.EnumValues;

                case TwainValueContainerType.OneValue:
                    TwainOneValueContainer oneValueContainer = (TwainOneValueContainer)this;
                    // The result's element type comes from EnumValue's runtime type, as in the
                    // one-value case of GetAsArray.
                    Array values = Array.CreateInstance(oneValueContainer.EnumValue.GetType(), 1);
                    values.SetValue(oneValueContainer.EnumValue, 0);
                    return values;

                // Ranges have no enum list and always throw here, after the EnumType check has
                // passed.
                case TwainValueContainerType.Range:
                    TwainEnvironment.TraceMessage("Twain range container can't be converted to enum array.");
                    throw new InvalidOperationException();
            }
            throw new TwainDeviceCapabilityException(CapabilityError.InvalidValueContainer);
        }

        #endregion

        #endregion

        #region ReadNativeValue

        /// <summary>
        /// Gets object value from specified device value structure.
        /// </summary>
        /// <param name="itemType">Type of device value structure.</param>
        /// <param name="deviceValueStructPtr">A device value structure.</param>
        /// <param name="valueOffset">Offset to the value.</param>
        /// <returns>Object value from specified device value structure.</returns>
        internal static object ReadNativeValue(Int16 itemType, IntPtr deviceValueStructPtr, long valueOffset)
        {
            // For scalar item types the value arrives packed in valueOffset and is narrowed by a
            // cast. For Fix32, frame and string types it is read from memory at
            // deviceValueStructPtr, and valueOffset is not used.
            object retVal = null;
            string strValue = string.Empty;
            bool isStringValue = false;
            Fix32 fix32Value;
            Frame frameValue;

            // itemType is compared against the integer values of EmumUnitType; any number without
            // a case falls to the default branch.
            switch (itemType)
            {
                case (int)EmumUnitType.TwUnitChar:
                    // Takes bits 24 and up of valueOffset as the character code. Example:
                    // 0x41000000 shifted right by 24 gives 0x41, the char 'A'.
                    retVal = (char)(valueOffset >> 24);
                    break;
                case (int)EmumUnitType.TwUnitUint8:
                    // In an unchecked context the casts keep only the low bits. For example, 0x1FF
                    // as a byte gives 255, and 0x18000 as a short gives -32768; the 16- and 32-bit
                    // cases below truncate the same way.
                    retVal = (byte)valueOffset;
                    break;
                case (int)EmumUnitType.TwUnitInt16:
                case (int)EmumUnitType.TwUnitCapabilityAssist:
                    // CapabilityAssist items are read exactly like Int16 and give a boxed short.
                    retVal = (short)valueOffset;
                    break;
                case (int)EmumUnitType.TwUnitUint16:
                    retVal = (ushort)valueOffset;
                    break;
                case (int)EmumUnitType.TwUnitBool:
                    // Any nonzero value, for example 2 or -1, counts as true; only 0 gives false.
                    if (valueOffset == 0)
                        retVal = false;
                    else
                        retVal = true;
                    break;
                case (int)EmumUnitType.TwUnitInt32:
                    // The low 32 bits of valueOffset become a signed int, so 0xFFFFFFFF gives -1.
                    retVal = (int)valueOffset;
                    break;
                case (int)EmumUnitType.TwUnitUint32:
                case (int)EmumUnitType.TwUnitPopupReferenceType:
                    // PopupReferenceType items share the Uint32 handling and come back as a boxed
                    // uint.
                    retVal = (uint)valueOffset;
                    break;
                case (int)EmumUnitType.TwUnitFixed32:
                    fix32Value = new Fix32();
                    // This PtrToStructure overload fills an existing object in place, so the new
                    // Fix32 is filled straight from the memory at deviceValueStructPtr.
                    Marshal.PtrToStructure(deviceValueStructPtr, fix32Value);
                    retVal = fix32Value;
                    break;
                case (int)EmumUnitType.TwUnitFrame:
                    FrameValue rawFrame;
                    rawFrame = new FrameValue();
                    // A frame is four consecutive 4-byte Fix32 values in the order left, top,
                    // right, bottom, read at offsets 0, 4, 8 and 12 from the pointer.
                    Marshal.PtrToStructure(deviceValueStructPtr, rawFrame.Left);
                    Marshal.PtrToStructure(new IntPtr(deviceValueStructPtr.ToInt64() + 4), rawFrame.Top);
                    Marshal.PtrToStructure(new IntPtr(deviceValueStructPtr.ToInt64() + 8), rawFrame.Right);
                    Marshal.PtrToStructure(new IntPtr(deviceValueStructPtr.ToInt64() + 12), rawFrame.Bottom);
                    frameValue = new Frame(rawFrame);
                    retVal = frameValue;
                    break;
                case (int)EmumUnitType.TwUnitString32:
                    // Each string type reads its full fixed width of characters, including
                    // anything after the terminator; the trimming after the switch cuts the text
                    // at the first null character.
                    strValue = Marshal.PtrToStringAnsi(deviceValueStructPtr, 32);
                    isStringValue = true;
                    break;
                case (int)EmumUnitType.TwUnitString64:
                    strValue = Marshal.PtrToStringAnsi(deviceValueStructPtr, 64);
                    isStringValue = true;
                    break;
                case (int)EmumUnitType.TwUnitString128:
                    strValue = Marshal.PtrToStringAnsi(deviceValueStructPtr, 128);
                    isStringValue = true;
                    break;
                case (int)EmumUnitType.TwUnitString255:
                    strValue = Marshal.PtrToStringAnsi(deviceValueStructPtr, 255);
                    isStringValue = true;
                    break;
                case (int)EmumUnitType.TwUnitString1024:
                    strValue = Marshal.PtrToStringAnsi(deviceValueStructPtr, 1024);
                    isStringValue = true;
                    break;
                case (int)EmumUnitType.TwUnitUnicode512:
                    // Unicode512 reads 512 UTF-16 characters rather than ANSI bytes, then goes
                    // through the same trimming as the ANSI strings.
                    strValue = Marshal.PtrToStringUni(deviceValueStructPtr, 512);
                    isStringValue = true;
                    break;
                default:
                    // Unknown item types yield a boxed int 0 rather than null.
                    retVal = 0;
                    break;
            }

            // String results are post-processed here, so all six string cases share one trimming
            // step and retVal is assigned only at this point.
            if (isStringValue)
            {
                if (strValue.Length > 0)
                {
                    int offset = 0;
                    // Scans to the first null character. Example: "ABC" followed by nulls in a
                    // 32-wide buffer becomes "ABC". If no null occurs, the whole fixed-width text
                    // is kept.
                    while (offset < strValue.Length && strValue[offset] != 0)
                    {
                        offset++;
                    }
                    strValue = strValue.Substring(0, offset);
                }
                // An empty string read from the device stays empty rather than becoming null.
                retVal = strValue;
            }

            return retVal;
        }

        #endregion

        #endregion

    }
}
