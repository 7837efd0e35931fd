using System;
using System.Runtime.InteropServices;
using EncodedStrings;
using Licensing;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Describes capability of a device.
    /// </summary>
    public sealed class DeviceCapability : IComparable
    {

        #region Fields

        /// <summary>
        /// TW_CAPABILITY.Cap.
        /// </summary>
        private UInt16 id;

        /// <summary>
        /// Device.
        /// </summary>
        private Device device;

        /// <summary>
        /// Tag value of the capability.
        /// </summary>
        private int valueId;

        #endregion


        #region Properties

        /// <summary>
        /// Capability id (TW_CAPABILITY.Cap value).
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Capability name.
        /// </summary>
        public string Name
        {
            get
            {
                // Ids outside DeviceCapabilityId are shown as their number.
                if (Enum.IsDefined(typeof(DeviceCapabilityId), (int)id))
                    return ((DeviceCapabilityId)id).ToString();
                else
                    return id.ToString();
            }
        }

        /// <summary>
        /// Gets type of the enumeration,
        /// that can be associated with the value(s) of this capability,
        /// or <b>null</b> if this is not enumeration capability.
        /// </summary>
        public Type EnumType
        {
            get
            {
                // Maps known capability ids to the enum used to interpret their values. Any other
                // id gets raw values.
                switch (id)
                {
                    case 257:
                        return typeof(PixelType);
                    case 258:
                        return typeof(UnitOfMeasure);
                    case 256:
                        return typeof(TwainImageCompression);
                    case 4114:
                        return typeof(DuplexMode);
                    case 4119:
                        return typeof(JobControl);
                    case 259:
                        return typeof(TransferMode);
                    case 4101:
                    // These two capabilities hold lists of capability ids, so their values are
                    // read as DeviceCapabilityId.
                    case 4102:
                        return typeof(DeviceCapabilityId);

                    case 4383:
                        return typeof(PixelFlavor);
                    case 4386:
                        return typeof(PageSize);
                    case 4368:
                        return typeof(PageOrientation);
                    case 4396:
                        return typeof(BitDepthReductionMode);
                    case 4364:
                        return typeof(TwainImageFileFormat);
                    case 4358:
                        return typeof(ImageFilter);
                    case 4424:
                        return typeof(NoiseFilter);
                    case 4382:
                        return typeof(LightPath);
                    case 4366:
                        return typeof(LightSource);
                }
                return null;
            }
        }

        /// <summary>
        /// Capability usage mode.
        /// </summary>
        public DeviceCapabilityUsageMode UsageMode
        {
            get
            {
                return usageMode;
            }
        }

        /// <summary>
        /// Type of value of this capability.
        /// </summary>
        public TwainValueType ValueType
        {
            get
            {
                return valueType;
            }
        }

        /// <summary>
        /// Gets the tag value of the capability.
        /// </summary>
        internal int GetTag()
        {
            return valueId;
        }

        /// <summary>
        /// Sets the tag value of the capability.
        /// </summary>
        internal void SetTag(int value)
        {
            valueId = value;
        }
        #endregion


        #region Constructors

        internal DeviceCapability(DeviceCapabilityId id, Device device)
            : this((ushort)id, device, true)
        {
        }

        /// <summary>
        /// Usage mode of the capability.
        /// </summary>
        private DeviceCapabilityUsageMode usageMode = DeviceCapabilityUsageMode.Undefined;
        /// <summary>
        /// Type of capability value.
        /// </summary>
        private TwainValueType valueType = TwainValueType.Undefined;
        /// <summary>
        /// Determines whether the usage mode of the capability can be requested from the device.
        /// </summary>
        private bool isCapability = true;

        internal DeviceCapability(ushort id, Device device, bool isCapability)
        {
            this.id = id;
            this.device = device;
            this.isCapability = isCapability;
        }

        #endregion


        #region Public methods

        #region DeviceCapability

        /// <summary>
        /// Gets usage mode of the capability.
        /// </summary>
        public DeviceCapabilityUsageMode GetUsageMode()
        {
            // A capability created with isCapability set to false is never queried for support.
            if (!isCapability)
                return DeviceCapabilityUsageMode.Undefined;

            if (device.State == DeviceState.Closed)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText332(),
                    DebugSource.TwainInvalidState);
                return DeviceCapabilityUsageMode.Undefined;
            }

            object value = null;

            // create structure that will pass to the data source
            using (CapabilityInfo capability = 
                new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                // transfer data, supported the capability
                ReturnCode rc = device.SendDsCommand(
                    CapabilityOperation.QuerySupport, 
                    capability);
                if (rc != ReturnCode.Success)
                    return DeviceCapabilityUsageMode.Undefined;

                TwainValueContainerType returnedContainerType = (TwainValueContainerType)capability.ConType;
                // Only a one-value answer is read as a usage mode. Any other container type leaves
                // the mode Undefined.
                if (returnedContainerType != TwainValueContainerType.OneValue)
                    return DeviceCapabilityUsageMode.Undefined;
                // get pointer to the data
                IntPtr data = NativeMemory.GlobalLock(capability.hContainer);
                // A null lock result leaves value null, and the method then returns Undefined.
                if (data != IntPtr.Zero)
                {
                    // get structure, containing capability usage mode
                    OneValueHeader twOneValue = new OneValueHeader(0);
                    Marshal.PtrToStructure(data, twOneValue);

                    // preserve type of capability value
                    valueType = (TwainValueType)twOneValue.ItemType;

                    // get pointer to the capability usage mode
                    IntPtr pValue = new IntPtr(data.ToInt64() + 2);

                    // get capability usage mode
                    value = TwainValueContainerBase.ReadNativeValue(twOneValue.ItemType,
                        pValue, (int)twOneValue.Item);

                    // free memory
                    NativeMemory.GlobalUnlock(capability.hContainer);
                }
            }

            if (value == null)
                return DeviceCapabilityUsageMode.Undefined;

            // A Fix32 answer cannot be read as a mode, so it is treated as Undefined rather than
            // converted.
            if (value.GetType() == typeof(Fix32))
                return DeviceCapabilityUsageMode.Undefined;

            // The supported-usage value is turned into the enum by numeric cast, so bits unknown
            // to the enum are kept as they are.
            return (DeviceCapabilityUsageMode)Convert.ToInt32(value);
        }

        /// <summary>
        /// Gets value of this capability.<br />
        /// If capability is not associated with the value,
        /// the <b>null</b> value is returned.
        /// </summary>
        public TwainValueContainerBase GetValue()
        {
            return GetValueOfCapability(CapabilityOperation.Get);
        }
        /// <summary>
        /// Gets current value of this capability.<br />
        /// If capability is not associated with the value,
        /// the <b>null</b> value is returned.
        /// </summary>
        public TwainValueContainerBase GetCurrentValue()
        {
            return GetValueOfCapability(CapabilityOperation.GetCurrent);
        }
        /// <summary>
        /// Gets default value of this capability.<br />
        /// If capability is not associated with the value,
        /// the <b>null</b> value is returned.
        /// </summary>
        public TwainValueContainerBase GetDefaultValue()
        {
            return GetValueOfCapability(CapabilityOperation.GetDefault);
        }

        /// <summary>
        /// Sets the value of boolean type.
        /// </summary>
        /// <param name="value">The boolean value.</param>
        public void SetValue(bool value)
        {
            // Setting requires the Opened state, which is stricter than reading: the getters only
            // reject the Closed state.
            if (device.State != DeviceState.Opened)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText397(),
                    DebugSource.TwainInvalidState);
                return;
            }

            InitValueType();
            LogSetValue(value);
            // for each allowed type
            // set parameter and create structure that will pass to the data source
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                // Undefined means the driver type could not be learned, so the value is sent as
                // the caller's own type. A known type gets a converted value instead, and a type
                // with no conversion is refused without contacting the driver.
                switch (valueType)
                {
                    case TwainValueType.Undefined:
                    case TwainValueType.Bool:
                        capability.SetValue(TwainValueType.Bool, value);
                        break;

                    case TwainValueType.Int8:
                        // true becomes 1 and false becomes 0 in every integer target type.
                        capability.SetValue(valueType, (SByte)(value ? 1 : 0));
                        break;

                    case TwainValueType.UInt8:
                        capability.SetValue(valueType, (Byte)(value ? 1 : 0));
                        break;

                    case TwainValueType.Int16:
                        capability.SetValue(valueType, (Int16)(value ? 1 : 0));
                        break;

                    case TwainValueType.UInt16:
                        capability.SetValue(valueType, (UInt16)(value ? 1 : 0));
                        break;

                    case TwainValueType.Int32:
                        capability.SetValue(valueType, value ? 1 : 0);
                        break;

                    case TwainValueType.UInt32:
                        capability.SetValue(valueType, (UInt32)(value ? 1 : 0));
                        break;

                    default:
                        NotifyAboutError(CapabilityError.UnsupportedTypeOfCapability);
                        return;
                }

                // do the data source operation
                SetValueOfCapability(capability);
            }
        }

        /// <summary>
        /// Sets the value of SByte type.
        /// </summary>
        /// <param name="value">The SByte value.</param>
        public void SetValue(SByte value)
        {
            if (device.State != DeviceState.Opened)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText397(),
                    DebugSource.TwainInvalidState);
                return;
            }

            InitValueType();
            LogSetValue(value);
            // for each allowed type
            // set parameter and create structure that will pass to the data source
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                switch (valueType)
                {
                    case TwainValueType.Undefined:
                    case TwainValueType.Int8:
                        capability.SetValue(TwainValueType.Int8, value);
                        break;

                    case TwainValueType.UInt8:
                        // Explicit casts in unchecked code wrap instead of throwing. For example,
                        // -1 becomes 255 as UInt8 and 65535 as UInt16.
                        capability.SetValue(valueType, (Byte)value);
                        break;

                    case TwainValueType.Int16:
                        capability.SetValue(valueType, (Int16)value);
                        break;

                    case TwainValueType.UInt16:
                        capability.SetValue(valueType, (UInt16)value);
                        break;

                    case TwainValueType.Int32:
                        capability.SetValue(valueType, (Int32)value);
                        break;

                    case TwainValueType.UInt32:
                        capability.SetValue(valueType, (UInt32)value);
                        break;

                    default:
                        NotifyAboutError(CapabilityError.UnsupportedTypeOfCapability);
                        return;
                }

                // do the data source operation
                SetValueOfCapability(capability);
            }
        }

        /// <summary>
        /// Sets the value of byte type.
        /// </summary>
        /// <param name="value">The byte value.</param>
        public void SetValue(Byte value)
        {
            if (device.State != DeviceState.Opened)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText397(),
                    DebugSource.TwainInvalidState);
                return;
            }

            InitValueType();
            LogSetValue(value);
            // for each allowed type
            // set parameter and create structure that will pass to the data source
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                switch (valueType)
                {
                    case TwainValueType.Undefined:
                    case TwainValueType.UInt8:
                        capability.SetValue(TwainValueType.UInt8, value);
                        break;

                    case TwainValueType.Int16:
                        capability.SetValue(valueType, (Int16)value);
                        break;

                    case TwainValueType.UInt16:
                        capability.SetValue(valueType, (UInt16)value);
                        break;

                    case TwainValueType.Int32:
                        capability.SetValue(valueType, (Int32)value);
                        break;

                    case TwainValueType.UInt32:
                        capability.SetValue(valueType, (UInt32)value);
                        break;

                    default:
                        NotifyAboutError(CapabilityError.UnsupportedTypeOfCapability);
                        return;
                }

                // do the data source operation
                SetValueOfCapability(capability);
            }
        }

        /// <summary>
        /// Sets the value of UInt16 type.
        /// </summary>
        /// <param name="value">The UInt16 value.</param>
        public void SetValue(UInt16 value)
        {
            if (device.State != DeviceState.Opened)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText397(),
                    DebugSource.TwainInvalidState);
                return;
            }

            InitValueType();
            LogSetValue(value);
            // for each allowed type
            // set parameter and create structure that will pass to the data source
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                switch (valueType)
                {
                    case TwainValueType.Undefined:
                    case TwainValueType.UInt16:
                        capability.SetValue(TwainValueType.UInt16, value);
                        break;

                    case TwainValueType.Int32:
                        // The UInt16 value is passed without conversion for both the Int32 and the
                        // UInt32 cases.
                        capability.SetValue(valueType, value);
                        break;

                    case TwainValueType.UInt32:
                        capability.SetValue(valueType, value);
                        break;

                    default:
                        NotifyAboutError(CapabilityError.UnsupportedTypeOfCapability);
                        return;
                }

                // do the data source operation
                SetValueOfCapability(capability);
            }
        }

        /// <summary>
        /// Sets the value of Int16 type.
        /// </summary>
        /// <param name="value">The Int16 value.</param>
        public void SetValue(Int16 value)
        {
            if (device.State != DeviceState.Opened)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText397(),
                    DebugSource.TwainInvalidState);
                return;
            }

            InitValueType();
            LogSetValue(value);
            // for each allowed type
            // set parameter and create structure that will pass to the data source
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                switch (valueType)
                {
                    case TwainValueType.Undefined:
                    case TwainValueType.Int16:
                        capability.SetValue(TwainValueType.Int16, value);
                        break;

                    case TwainValueType.UInt16:
                        capability.SetValue(valueType, (UInt16)value);
                        break;

                    case TwainValueType.Int32:
                        capability.SetValue(valueType, (Int32)value);
                        break;

                    case TwainValueType.UInt32:
                        // The UInt32 case is sent as an Int32 value, unlike the other overloads.
                        capability.SetValue(valueType, (Int32)value);
                        break;

                    default:
                        NotifyAboutError(CapabilityError.UnsupportedTypeOfCapability);
                        return;
                }

                // do the data source operation
                SetValueOfCapability(capability);
            }
        }

        /// <summary>
        /// Sets the value of Int32 type.
        /// </summary>
        /// <param name="value">The Int32 value.</param>
        public void SetValue(Int32 value)
        {
            if (device.State != DeviceState.Opened)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText397(),
                    DebugSource.TwainInvalidState);
                return;
            }

            InitValueType();
            LogSetValue(value);
            // for each allowed type
            // set parameter and create structure that will pass to the data source 
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                switch (valueType)
                {
                    case TwainValueType.Int16:
                        capability.SetValue(valueType, (Int16)value);
                        break;

                    case TwainValueType.UInt16:
                        // Narrowing keeps only the low bits. For example, 70000 sent to a UInt16
                        // capability becomes 4464.
                        capability.SetValue(valueType, (UInt16)value);
                        break;

                    case TwainValueType.Undefined:
                    case TwainValueType.Int32:
                        capability.SetValue(TwainValueType.Int32, value);
                        break;

                    case TwainValueType.UInt32:
                        capability.SetValue(valueType, (UInt32)value);
                        break;

                    default:
                        NotifyAboutError(CapabilityError.UnsupportedTypeOfCapability);
                        return;
                }

                // do the data source operation
                SetValueOfCapability(capability);
            }
        }

        /// <summary>
        /// Sets the value of UInt32 type.
        /// </summary>
        /// <param name="value">The UInt32 value.</param>
        public void SetValue(UInt32 value)
        {
            if (device.State != DeviceState.Opened)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText397(),
                    DebugSource.TwainInvalidState);
                return;
            }

            InitValueType();
            LogSetValue(value);
            // for each allowed type
            // set parameter and create structure that will pass to the data source 
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                // A UInt32 value is only sent to a UInt32 capability or an untyped one. There is
                // no narrowing to smaller types.
                switch (valueType)
                {
                    case TwainValueType.Undefined:
                    case TwainValueType.UInt32:
                        capability.SetValue(TwainValueType.UInt32, value);
                        break;

                    default:
                        NotifyAboutError(CapabilityError.UnsupportedTypeOfCapability);
                        return;
                }

                // do the data source operation
                SetValueOfCapability(capability);
            }
        }

        /// <summary>
        /// Sets the value of Single type.
        /// </summary>
        /// <param name="value">The Single value.</param>
        public void SetValue(Single value)
        {
            if (device.State != DeviceState.Opened)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText397(),
                    DebugSource.TwainInvalidState);
                return;
            }

            InitValueType();
            LogSetValue(value);
            // for each allowed type
            // set parameter and create structure that will pass to the data source 
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                // A float is always sent as Fix32. Any other known value type is refused.
                switch (valueType)
                {
                    case TwainValueType.Undefined:
                    case TwainValueType.Fix32:
                        capability.SetValue(TwainValueType.Fix32, new Fix32(value));
                        break;

                    default:
                        NotifyAboutError(CapabilityError.UnsupportedTypeOfCapability);
                        return;
                }

                // do the data source operation
                SetValueOfCapability(capability);
            }
        }

        /// <summary>
        /// Sets the value of string type.
        /// </summary>
        /// <param name="value">The string value.</param>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <b>null</b>.</exception>
        public void SetValue(string value)
        {
            if (value == null)
                throw new ArgumentNullException(EncodedStringTable.LoadText216());

            if (device.State != DeviceState.Opened)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText397(),
                    DebugSource.TwainInvalidState);
                return;
            }

            // This overload logs before looking up the type, the reverse order of the other
            // setters. A null argument is rejected before any device-state check.
            LogSetValue(value);
            InitValueType();
            // for each allowed type
            // set parameter and create structure that will pass to the data source 
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                // There is no Undefined fallback for strings. If the driver type is unknown, the
                // value is refused.
                switch (valueType)
                {
                    case TwainValueType.Str32:
                    case TwainValueType.Str64:
                    case TwainValueType.Str128:
                    case TwainValueType.Str255:
                    case TwainValueType.Str1024:
                    case TwainValueType.Uni512:
                        capability.SetValue(valueType, value);
                        break;

                    default:
                        NotifyAboutError(CapabilityError.UnsupportedTypeOfCapability);
                        return;
                }

                // do the data source operation
                SetValueOfCapability(capability);
            }
        }

        /// <summary>
        /// Sets the value of Rectangle type.
        /// </summary>
        /// <param name="value">The Rectangle value.</param>
        public void SetValue(System.Drawing.RectangleF value)
        {
            if (device.State != DeviceState.Opened)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText397(),
                    DebugSource.TwainInvalidState);
                return;
            }

            InitValueType();
            LogSetValue(value);
            // for each allowed type
            // set parameter and create structure that will pass to the data source 
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                // A rectangle is only accepted when the driver reported the Frame type. An unknown
                // type is refused.
                switch (valueType)
                {
                    case TwainValueType.Frame:
                        capability.SetValue(valueType, new FrameValue(value));
                        break;

                    default:
                        NotifyAboutError(CapabilityError.UnsupportedTypeOfCapability);
                        return;
                }

                // do the data source operation
                SetValueOfCapability(capability);
            }
        }

        /// <summary>
        /// Resets the capability (sets value of capability to it's default value).
        /// </summary>
        public void ResetValue()
        {
            if (device.State != DeviceState.Opened)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText396(),
                    DebugSource.TwainInvalidState);
                return;
            }

            // create structure that will pass to the data source
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.Undefined))
            {
                // do the data source operation
                ReturnCode rc = device.SendDsCommand(
                    CapabilityOperation.Reset,
                    capability);

                // if error
                if (rc != ReturnCode.Success)
                {
                    NotifyAboutError(CapabilityError.CapabilityResetError);

                    return;
                }
            }
        }

        #endregion


        #region Standard object members

        /// <summary>
        /// Compares two DeviceCapabilityobjects.
        /// </summary>
        /// <param name="obj">Object instance to compare with this instance.</param>
        /// <returns>
        /// A 32-bit signed integer that indicates the relative order of the comparands: 
        /// less than zero, zero or greater than zero indicates that this instance precedes, 
        /// occurs in the “same place” as, or follows the “compareTo” parameter, respectively, in the sort order.
        /// </returns>
        public int CompareTo(object obj)
        {
            // преобразуем (получаем) данные об объекте
            DeviceCapability cap = (DeviceCapability)obj;

            // выполняем сравнение
            return this.id - cap.id;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return String.Format(EncodedStringTable.LoadText395(), id, Name);
        }

        #endregion

        #endregion


        #region Private methods

        /// <summary>
        /// Sets the value of capability.
        /// </summary>
        /// <param name="capability">A capability.</param>
        private void SetValueOfCapability(CapabilityInfo capability)
        {
            // do the data source operation
            ReturnCode rc = device.SendDsCommand(
                CapabilityOperation.Set,
                capability);
            TwainEnvironment.FireInfoEvent(String.Format(EncodedStringTable.LoadText393(), rc));
            TwainEnvironment.FireInfoEvent(EncodedStringTable.LoadText394());
            // CheckStatus is counted as a partial success. The device status is read and no error
            // is raised.
            switch (rc)
            {
                // if source asks to poll
                case ReturnCode.CheckStatus:
                    {
                        DeviceStatusInfo result = new DeviceStatusInfo();
                        // do the data source operation
                        device.GetDsStatus(result);
                    }
                    break;
                // if operation was performed successfully
                case ReturnCode.Success:
                    break;
                // if error
                default:
                    NotifyAboutError(CapabilityError.SetCapabilityError);
                    break;
            }
        }

        /// <summary>
        /// Initializes valueType, an attempt to obtain the current value of the capability.
        /// </summary>
        private void InitValueType()
        {
            // The value type is looked up only once. After a type is known, later setters reuse it
            // without asking the driver again.
            if (valueType != TwainValueType.Undefined)
                return;

            // The usage mode is fetched here, before the GetCurrent request, so it is already
            // cached for later calls.
            if (usageMode == DeviceCapabilityUsageMode.Undefined)
                usageMode = GetUsageMode();

            // create structure that will pass to the data source
            using (CapabilityInfo capability = new CapabilityInfo(id, TwainValueContainerType.OneValue))
            {
                // do the data source operation
                ReturnCode rc = device.SendDsCommand(
                    CapabilityOperation.GetCurrent,
                    capability);
                // If GetCurrent fails, valueType stays Undefined. The setters then fall back to
                // their own native type.
                if (rc != ReturnCode.Success)
                {
                    valueType = TwainValueType.Undefined;
                }
                else
                {
                    // get pointer to the data
                    IntPtr data = NativeMemory.GlobalLock(capability.hContainer);
                    if (data != IntPtr.Zero)
                    {
                        // get structure, containing current value of capability
                        OneValueHeader twOneValue = new OneValueHeader(0);
                        Marshal.PtrToStructure(data, twOneValue);

                        // preserve type of capability value
                        valueType = (TwainValueType)twOneValue.ItemType;

                        NativeMemory.GlobalUnlock(capability.hContainer);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the value of this capability.
        /// </summary>
        /// <param name="queryType">Type of the operation that should get the value.</param>
        /// <returns><b>null</b>, if capability is not supported by the device.</returns>
        private TwainValueContainerBase GetValueOfCapability(CapabilityOperation queryType)
        {
            if (device.State == DeviceState.Closed)
            {
                TwainEnvironment.FireErrorEvent(
                    EncodedStringTable.LoadText332(),
                    DebugSource.TwainInvalidState);
                return null;
            }

            LogGetValue(String.Format(EncodedStringTable.LoadText384(), Name, queryType));
            TwainEnvironment.FireInfoBeginEvent();
            // The usage mode is fetched once and cached, so only the first read reaches the driver
            // for it.
            if (usageMode == DeviceCapabilityUsageMode.Undefined)
                usageMode = GetUsageMode();

            LogGetValue(String.Format(EncodedStringTable.LoadText385(), usageMode));

            TwainValueContainerBase value = null;

            object val = null;
            object defaultVal = null;            

            Array valArray = Array.CreateInstance(typeof(object), 0);

            ReturnCode rc;

            // create structure that will pass to the data source
            using (CapabilityInfo capability =
                new CapabilityInfo(id, queryType == CapabilityOperation.GetCurrent ?
                    TwainValueContainerType.OneValue :
                    TwainValueContainerType.Array))
            {
                // do the data source operation
                rc = device.SendDsCommand(
                    queryType,
                    capability);
                // When GetCurrent or GetDefault fails, the request is retried as a plain Get on
                // the same structure. Only a failed Get, or a failed retry, reports an error and
                // returns null.
                if (rc != ReturnCode.Success)
                {
                    if (queryType == CapabilityOperation.Get)
                    {
                        NotifyAboutError(CapabilityError.GetCapabilityError);
                        TwainEnvironment.FireInfoOverEvent();
                        LogGetValue(EncodedStringTable.LoadText386());
                        return null;
                    }

                    // do the data source operation
                    rc = device.SendDsCommand(
                        CapabilityOperation.Get,
                        capability);
                    if (rc != ReturnCode.Success)
                    {
                        NotifyAboutError(CapabilityError.GetCapabilityError);
                        TwainEnvironment.FireInfoOverEvent();
                        LogGetValue(EncodedStringTable.LoadText386());
                        return null;
                    }
                }

                TwainValueContainerType conType = (TwainValueContainerType)capability.ConType;
                LogGetValue(String.Format(EncodedStringTable.LoadText387(), conType));
                // pointer to the data
                IntPtr data;

                // match type of container with the known type
                switch (conType)
                {
                    #region OneValue
                    case TwainValueContainerType.OneValue:
                        data = NativeMemory.GlobalLock(capability.hContainer);
                        if (data != IntPtr.Zero)
                        {
                            // get structure, containing capability value
                            OneValueHeader twOneValue = new OneValueHeader(0);
                            Marshal.PtrToStructure(data, twOneValue);

                            // get pointer to the capability value
                            IntPtr pValue = new IntPtr(data.ToInt64() + 2);

                            // preserve type of container
                            valueType = (TwainValueType)twOneValue.ItemType;

                            // get capability value
                            val = TwainValueContainerBase.ReadNativeValue(twOneValue.ItemType, pValue, (int)twOneValue.Item);

                            LogGetValue(String.Format(EncodedStringTable.LoadText388(), valueType, val));
                            // free memory
                            NativeMemory.GlobalUnlock(capability.hContainer);

                            // EnumType is passed so the container can interpret the raw values as
                            // the matching enum.
                            value = new TwainOneValueContainer(EnumType, val);
                        }
                        break;
                    #endregion

                    #region Array
                    case TwainValueContainerType.Array:
                        data = NativeMemory.GlobalLock(capability.hContainer);
                        if (data != IntPtr.Zero)
                        {
                            // get structure, containing array of possible values of capability
                            ArrayValueHeader twArray = new ArrayValueHeader(0);
                            Marshal.PtrToStructure(data, twArray);

                            // preserve type of container
                            valueType = (TwainValueType)twArray.ItemType;

                            // get number of items stored in container
                            int numberOfItems = twArray.NumberOfItems;

                            //preserve pointer to the values
                            IntPtr pValue = new IntPtr(data.ToInt64() + 6);

                            // get possible values of capability
                            valArray = ReadArray((TwainValueType)twArray.ItemType, pValue, numberOfItems);

                            LogGetValue(String.Format(EncodedStringTable.LoadText389(), valueType));
                            // free memory
                            NativeMemory.GlobalUnlock(capability.hContainer);

                            value = new TwainArrayValueContainer(EnumType, valArray);
                        }
                        break;
                    #endregion

                    #region Enum
                    case TwainValueContainerType.Enum:
                        data = NativeMemory.GlobalLock(capability.hContainer);
                        if (data != IntPtr.Zero)
                        {
                            EnumValueHeader twEnumeration = new EnumValueHeader(0);
                            Marshal.PtrToStructure(data, twEnumeration);

                            // preserve type of container
                            valueType = (TwainValueType)twEnumeration.ItemType;

                            // get number of items stored in container
                            int numberOfItems = twEnumeration.NumberOfItems;

                            //preserve pointer to the values
                            IntPtr pValue = new IntPtr(data.ToInt64() + 14);

                            // get possible values of capability
                            valArray = ReadArray((TwainValueType)twEnumeration.ItemType, pValue, numberOfItems);
                            // The driver's indices are not trusted. An index at or past
                            // NumberOfItems leaves val or defaultVal null instead of throwing, but the
                            // raw indices are still handed to the container below.
                            if(twEnumeration.CurrentIndex < twEnumeration.NumberOfItems)
                                val = valArray.GetValue(twEnumeration.CurrentIndex);
                            if (twEnumeration.DefaultIndex < twEnumeration.NumberOfItems)
                                defaultVal = valArray.GetValue(twEnumeration.DefaultIndex);
                            LogGetValue(String.Format(EncodedStringTable.LoadText390(), valueType, val, defaultVal));
                            // free memory
                            NativeMemory.GlobalUnlock(capability.hContainer);

                            value = new TwainEnumValueContainer(
                                EnumType,
                                twEnumeration.CurrentIndex,
                                twEnumeration.DefaultIndex,
                                valArray);
                        }
                        break;
                    #endregion

                    #region Range
                    case TwainValueContainerType.Range:
                        data = NativeMemory.GlobalLock(capability.hContainer);
                        if (data != IntPtr.Zero)
                        {
                            // получаем структуру, содержащую информацию о доступных значениях capability
                            RangeValueHeader twRange = new RangeValueHeader(0);
                            Marshal.PtrToStructure(data, twRange);

                            // сохраняем тип значения capability
                            valueType = (TwainValueType)twRange.ItemType;

                            // get pointers to the values
                            IntPtr pMinValue = new IntPtr(data.ToInt64() + 2);
                            IntPtr pMaxValue = new IntPtr(data.ToInt64() + 6);
                            IntPtr pStepSize = new IntPtr(data.ToInt64() + 10);
                            IntPtr pDefaultValue = new IntPtr(data.ToInt64() + 14);
                            // Range header layout: ItemType at offset 0 (2 bytes), then five
                            // 4-byte slots for Min, Max, Step, Default and Current at 2, 6, 10, 14
                            // and 18. Every slot is 4 bytes wide whatever the item type, so the
                            // offsets never depend on ItemType.
                            IntPtr pCurrentValue = new IntPtr(data.ToInt64() + 18);

                            // получаем значения capability
                            object minValue = TwainValueContainerBase.ReadNativeValue(twRange.ItemType, pMinValue, twRange.MinValue);
                            object maxValue = TwainValueContainerBase.ReadNativeValue(twRange.ItemType, pMaxValue, twRange.MaxValue);
                            object stepSize = TwainValueContainerBase.ReadNativeValue(twRange.ItemType, pStepSize, twRange.StepSize);
                            object defaultValue = TwainValueContainerBase.ReadNativeValue(twRange.ItemType, pDefaultValue, twRange.DefaultValue);
                            object currentValue = TwainValueContainerBase.ReadNativeValue(twRange.ItemType, pCurrentValue, twRange.CurrentValue);

                            LogGetValue(
                                String.Format(
                                EncodedStringTable.LoadText391(), valueType, currentValue, defaultValue, minValue, maxValue, stepSize));
                            // free memory
                            NativeMemory.GlobalUnlock(capability.hContainer);


                            // create object, containing possible values of capability
                            value = new TwainRangeValueContainer(
                                EnumType,
                                currentValue,
                                defaultValue,
                                minValue,
                                maxValue,
                                stepSize);
                        }
                        break;

                    #endregion
                }
            }
            TwainEnvironment.FireInfoOverEvent();
            LogGetValue(EncodedStringTable.LoadText392());

            // return value of the capability
            return value;
        }

        /// <summary>
        /// Gets the value of array.
        /// </summary>
        /// <param name="itemType">Type of items in the array.</param>
        /// <param name="pValue">Pointer to the value.</param>
        /// <param name="numberOfItems">Number of items in the array.</param>
        /// <returns>The array with values.</returns>
        internal static Array ReadArray(TwainValueType itemType, IntPtr pValue, int numberOfItems)
        {
            Array arr = null;

            IntPtr pz = pValue;
            switch (itemType)
            {
                case TwainValueType.Int8:
                    arr = System.Array.CreateInstance(typeof(SByte), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue((SByte)Marshal.ReadByte(pz), i);
                        pz = new IntPtr(pz.ToInt64() + 1);
                    }
                    break;

                case TwainValueType.UInt8:
                    arr = System.Array.CreateInstance(typeof(Byte), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue(Marshal.ReadByte(pz), i);
                        pz = new IntPtr(pz.ToInt64() + 1);
                    }
                    break;

                case TwainValueType.Int16:
                    arr = System.Array.CreateInstance(typeof(Int16), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue(Marshal.ReadInt16(pz), i);
                        pz = new IntPtr(pz.ToInt64() + 2);
                    }
                    break;

                case TwainValueType.UInt16:
                    arr = System.Array.CreateInstance(typeof(UInt16), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue((ushort)Marshal.ReadInt16(pz), i);
                        pz = new IntPtr(pz.ToInt64() + 2);
                    }
                    break;

                case TwainValueType.Bool:
                    arr = System.Array.CreateInstance(typeof(Boolean), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        // Booleans are stored as 16-bit values, and any nonzero value reads as
                        // true.
                        arr.SetValue(Marshal.ReadInt16(pz) != 0, i);
                        pz = new IntPtr(pz.ToInt64() + 2);
                    }
                    break;

                case TwainValueType.Int32:
                    arr = System.Array.CreateInstance(typeof(Int32), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue(Marshal.ReadInt32(pz), i);
                        pz = new IntPtr(pz.ToInt64() + 4);
                    }
                    break;

                case TwainValueType.UInt32:
                    arr = System.Array.CreateInstance(typeof(UInt32), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue((UInt32)Marshal.ReadInt32(pz), i);
                        pz = new IntPtr(pz.ToInt64() + 4);
                    }
                    break;

                case TwainValueType.Fix32:
                    arr = System.Array.CreateInstance(typeof(Fix32), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue(GetFix32(pz), i);
                        pz = new IntPtr(pz.ToInt64() + 4);
                    }
                    break;

                case TwainValueType.MemRef:
                case TwainValueType.Handle:
                    arr = System.Array.CreateInstance(typeof(IntPtr), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue(Marshal.ReadIntPtr(pz), i);
                        // Handle and MemRef items are pointer-sized, so the stride is 4 bytes in a
                        // 32-bit process and 8 bytes in a 64-bit one.
                        pz = new IntPtr(pz.ToInt64() + IntPtr.Size);
                    }
                    break;

                case TwainValueType.Frame:
                    arr = System.Array.CreateInstance(typeof(Frame), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        Fix32 left = GetFix32(pz);
                        Fix32 top = GetFix32(new IntPtr(pz.ToInt64() + 4));
                        Fix32 right = GetFix32(new IntPtr(pz.ToInt64() + 8));
                        Fix32 bottom = GetFix32(new IntPtr(pz.ToInt64() + 12));

                        arr.SetValue(new Frame(left, top, right, bottom), i);
                        // A frame is four 4-byte Fix32 values (left, top, right, bottom), 16 bytes
                        // in all.
                        pz = new IntPtr(pz.ToInt64() + 16);
                    }
                    break;

                    #region String
                case TwainValueType.Str32:
                    arr = System.Array.CreateInstance(typeof(String), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue(ConvertToString(Marshal.PtrToStringAnsi(pz, 32)), i);
                        // Each string slot is its declared length plus 2 bytes, so consecutive
                        // Str32 items are 34 bytes apart. The other string cases follow the same
                        // rule, but for Str255, whose slot is 256 bytes: 66, 130, 256 and 1026.
                        pz = new IntPtr(pz.ToInt64() + 34);
                    }
                    break;

                case TwainValueType.Str64:
                    arr = System.Array.CreateInstance(typeof(String), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue(ConvertToString(Marshal.PtrToStringAnsi(pz, 64)), i);
                        pz = new IntPtr(pz.ToInt64() + 66);
                    }
                    break;

                case TwainValueType.Str128:
                    arr = System.Array.CreateInstance(typeof(String), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue(ConvertToString(Marshal.PtrToStringAnsi(pz, 128)), i);
                        pz = new IntPtr(pz.ToInt64() + 130);
                    }
                    break;

                case TwainValueType.Str255:
                    arr = System.Array.CreateInstance(typeof(String), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue(ConvertToString(Marshal.PtrToStringAnsi(pz, 255)), i);
                        pz = new IntPtr(pz.ToInt64() + 256);
                    }
                    break;

                case TwainValueType.Str1024:
                    arr = System.Array.CreateInstance(typeof(String), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue(ConvertToString(Marshal.PtrToStringAnsi(pz, 1024)), i);
                        pz = new IntPtr(pz.ToInt64() + 1026);
                    }
                    break;

                // Uni512 items are 512 UTF-16 characters, 1024 bytes apart.
                case TwainValueType.Uni512:
                    arr = System.Array.CreateInstance(typeof(String), numberOfItems);
                    for (int i = 0; i < numberOfItems; i++)
                    {
                        arr.SetValue(ConvertToString(Marshal.PtrToStringUni(pz, 512)), i);
                        pz = new IntPtr(pz.ToInt64() + 1024);
                    }
                    break;
                    #endregion
            }

            // For an item type not handled above, the result is null rather than an empty array.
            return arr;
        }


        /// <summary>
        /// Gets the <see cref="Fix32"/> object from the pointer.
        /// </summary>
        /// <param name="ptr">Pointer.</param>
        /// <returns>The <see cref="Fix32"/> object with a value from the pointer.</returns>
        private static Fix32 GetFix32(IntPtr ptr)
        {
            int val32 = Marshal.ReadInt32(ptr);
            
            Int16 whole = (Int16)(val32 & 0xFFFF);
            // The low 16 bits of the native word become the signed whole part and the high 16 bits
            // the unsigned fraction. For example, 0x80000002 gives whole = 2 and fract = 0x8000.
            UInt16 fract = (UInt16)(val32 >> 16);
        
            return new Fix32(whole, fract);
        }


        /// <summary>
        /// Converts the string to a new string that does not contain the symbol "\ 0".
        /// </summary>
        /// <param name="str">String.</param>
        /// <returns>A new string</returns>
        private static string ConvertToString(string str)
        {
            int i = 0;
            // Cuts the text at the first NUL character. A string with no NUL is returned
            // unchanged.
            while (i < str.Length && str[i] != (char)0)
                i++;

            return str.Substring(0, i);
        }

        /// <summary>
        /// Outputs informative message to the text log.
        /// </summary>
        private void LogGetValue(string msg)
        {
            TwainEnvironment.FireInfoEvent(msg);
        }

        /// <summary>
        /// Outputs informative message to the text log.
        /// </summary>
        /// <param name="value">Value of the new setting of the capability.</param>
        private void LogSetValue(object value)
        {
            TwainEnvironment.FireInfoEvent(
                String.Format(
                    EncodedStringTable.LoadText383(), 
                    Name,
                    value.GetType(),
                    value));
        }

        /// <summary>
        /// Generates an exception with a description of the error "TwainDeviceCapability."
        /// </summary>
        private void NotifyAboutError(string msg)
        {
            TwainEnvironment.FireErrorEvent(
                msg,
                DebugSource.TwainDeviceCapability);
        }

        #endregion

    }

}
