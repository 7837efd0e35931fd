/*
 * Wraps a device's capabilities as a sorted read-only list and saves or restores their current
 * values as XML. The constructor asks the device for its supported-capabilities list, builds one
 * DeviceCapability per listed id and sorts them. IndexOf and Find do a linear id lookup over that
 * sorted list, and Load uses Find. Save writes each capability's current value as an element with
 * Id, ValueType and CurrentValue children. It writes a capability only if its usage mode allows
 * both reading and setting, or if that mode is undefined. Load reads the same layout back and sets
 * a value only when the type number matches and the parsed value differs. A failure on one
 * capability is swallowed so the others still go through.
 */
namespace Vintasoft.Twain
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Represents the collection of device capabilities.
    /// </summary>
    public sealed class DeviceCapabilityCollection : System.Collections.ReadOnlyCollectionBase
    {
        #region Fields

        /// <summary>
        /// The device given to the constructor; every capability in the list is created against it,
        /// and it is never null after construction.
        /// </summary>
        Device device;
        int saveLoadCapabilityLevel;

        #endregion



        #region Properties

        internal int GetStateValue()
        {
            return saveLoadCapabilityLevel;
        }

        internal void SetStateValue(int value)
        {
            saveLoadCapabilityLevel = value;
        }



        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        /// <returns>The element at the specified index.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para><paramref name="index"/> cannot be less than zero.</para>
        /// <para>-or-</para>
        /// <para><paramref name="index"/> is equal to or greater than Count.</para>
        /// </exception>
        public DeviceCapability this[int index]
        {
            get
            {
                // The bounds check gives callers ArgumentOutOfRangeException with the parameter
                // name, and the unchecked cast below relies on the constructor adding only
                // DeviceCapability objects to InnerList.
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                return (DeviceCapability)InnerList[index];
            }
        }

        /// <summary>
        /// When implemented in a derived class, gets a value indicating whether the list is read-only.
        /// </summary>
        /// <returns>
        /// true in all cases.
        /// </returns>
        public bool IsReadOnly
        {
            // Always true: nothing here adds or removes items after construction, so the content
            // is fixed by the constructor.
            get
            {
                return true;
            }
        }



        #endregion



        #region Constructor

        /// <summary>
        /// Creates a new instance of <see cref="DeviceCapabilityCollection"/>.
        /// </summary>
        /// <param name="device">Device that provides capabilities.</param>
        internal DeviceCapabilityCollection(Device device)
        {
            // A null device is rejected before any capability is queried.
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            this.device = device;
            // fillData is passed to every DeviceCapability created here. It starts true and is
            // turned off for one specific manufacturer name. It is also turned off after the first
            // query if the supported-caps capability reports an undefined usage mode.
            bool fillData = true;
            if (device.Info.Manufacturer == "Magic Software")
                fillData = false;

            // The supported-capabilities capability is built first, because its value lists the
            // ids of the other capabilities this collection will hold.
            DeviceCapability supportedCaps = new DeviceCapability(
                (ushort)DeviceCapabilityId.CapabilitySupportedCaps,
                device, fillData);

            TwainValueContainerBase container = supportedCaps.GetValue();
            // GetAsArray accepts array, enum and one-value containers, while a range container
            // throws InvalidOperationException here. Each element must be a boxed ushort, or the
            // cast in the loop throws InvalidCastException.
            Array containerArray = container.GetAsArray();

            // This is only checked while fillData is still true, so the manufacturer override
            // cannot be undone. If the usage mode is undefined, all listed capabilities are
            // created with fillData false.
            if (fillData)
                fillData = supportedCaps.UsageMode != DeviceCapabilityUsageMode.Undefined;

            // One DeviceCapability is created per listed id. An id listed twice by the device
            // becomes two entries, and IndexOf then finds only the first of them.
            for (int i = 0; i < containerArray.Length; i++)
            {
                InnerList.Add(new DeviceCapability(
                    (ushort)containerArray.GetValue(i),
                    device, fillData));
            }

            // Sort uses the default comparer, so the order comes from DeviceCapability's own
            // comparison; indexes returned by IndexOf and used by the indexer refer to this sorted
            // order.
            InnerList.Sort();
        }

        #endregion



        #region Methods

        #region IndexOf

        /// <summary>
        /// Returns index of the first occurrence of the capability
        /// that has the specified identifier.
        /// </summary>
        /// <param name="id">The identifier of the device capability.</param>
        /// <returns>The zero-based index of the first occurrence 
        /// of the capability that has the specified identifier, if found; 
        /// otherwise, –1.</returns>
        public int IndexOf(ushort id)
        {
            // Linear scan in list order that returns the first match; an empty collection returns
            // -1 without entering the loop.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Id == id)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns index of the first occurrence of the capability
        /// that has the specified identifier.
        /// </summary>
        /// <param name="id">The identifier of the device capability.</param>
        /// <returns>The zero-based index of the first occurrence 
        /// of the capability that has the specified identifier, if found; 
        /// otherwise, –1.</returns>
        public int IndexOf(DeviceCapabilityId id)
        {
            // The enum overload only casts to ushort and reuses the numeric search, so both
            // overloads return the same index for the same id.
            return IndexOf((ushort)id);
        }

        #endregion


        #region Find

        /// <summary>
        /// Finds the first occurrence of the capability
        /// that has the specified identifier.
        /// </summary>
        /// <param name="id">The identifier of the device capability.</param>
        /// <returns>The first occurrence of the capability
        /// that has the specified identifier, if found; otherwise, null.</returns>
        public DeviceCapability Find(ushort id)
        {
            // A negative index means not found and is mapped to null, so callers such as Load must
            // check the result before using it.
            int index = IndexOf(id);
            if (index >= 0)
            {
                return this[index];
            }
            return null;
        }

        /// <summary>
        /// Finds the first occurrence of the capability
        /// that has the specified identifier.
        /// </summary>
        /// <param name="id">The identifier of the device capability.</param>
        /// <returns>The first occurrence of the capability
        /// that has the specified identifier, if found; otherwise, null.</returns>
        public DeviceCapability Find(DeviceCapabilityId id)
        {
            // Same lookup as the ushort overload, reached through the enum IndexOf.
            int index = IndexOf(id);
            if (index >= 0)
            {
                return this[index];
            }
            return null;
        }

        #endregion


        #region Save & Load

        /// <summary>
        /// Saves device capabilities settings in the specified <see cref="Stream"/>.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> to save device capabilities.</param>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="stream"/> does not support writing.</exception>
        public void Save(Stream stream)
        {
            // Both argument checks run before the writer is created, so nothing is written to a
            // rejected stream.
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (!stream.CanWrite)
            {
                throw new ArgumentException("Cannot write to stream.", "stream");
            }

            XmlTextWriter textWriter = new XmlTextWriter(stream, Encoding.ASCII);

            // With no capabilities nothing at all is written, not even an empty root element, so a
            // later Load of that stream finds no devicecapabilities element and changes nothing.
            if (Count > 0)
            {
                // start XML document
                textWriter.WriteStartDocument();
                // The root element name that Load searches for; the two strings must stay
                // identical.
                textWriter.WriteStartElement("devicecapabilities");

                for (int i = 0; i < Count; i++)
                {
                    DeviceCapability capability = this[i];

                    // The try covers one capability: a TwainDeviceCapabilityException skips only
                    // that entry. The usage-mode and value queries run before its element is
                    // started.
                    try
                    {
                        DeviceCapabilityUsageMode usageMode = capability.GetUsageMode();

                        // An undefined usage mode counts as unknown, and the capability is still
                        // tried. A known mode must include both GetCurrent and Set. For example, a
                        // mode with GetCurrent but without Set is skipped.
                        if (usageMode != DeviceCapabilityUsageMode.Undefined)
                        {
                            if ((usageMode & DeviceCapabilityUsageMode.GetCurrent) == 0)
                                continue;

                            if ((usageMode & DeviceCapabilityUsageMode.Set) == 0)
                                continue;
                        }

                        // The current value is the one saved, not the default or the list of
                        // allowed values.
                        TwainValueContainerBase container = capability.GetCurrentValue();

                        object currentValue = null;
                        // Only the selected value is taken: one-value and range containers give
                        // Value, and an enum gives the element at ValueIndex. An array container
                        // matches no case, so currentValue stays null and the capability is not
                        // written.
                        switch (container.ContainerType)
                        {
                            case TwainValueContainerType.OneValue:
                                TwainOneValueContainer container1 = (TwainOneValueContainer)container;
                                currentValue = container1.Value;
                                break;

                            case TwainValueContainerType.Enum:
                                TwainEnumValueContainer container2 = (TwainEnumValueContainer)container;
                                currentValue = container2.Values.GetValue(container2.ValueIndex);
                                break;

                            case TwainValueContainerType.Range:
                                TwainRangeValueContainer container3 = (TwainRangeValueContainer)container;
                                currentValue = container3.Value;
                                break;
                        }

                        if (currentValue != null)
                        {
                            // The element name is the capability's Name for ids defined in
                            // DeviceCapabilityId, otherwise "Capability" followed by the number.
                            // Load ignores this name and relies on the Id child instead.
                            if (Enum.IsDefined(typeof(DeviceCapabilityId), capability.Id))
                                textWriter.WriteStartElement(capability.Name);
                            else
                                textWriter.WriteStartElement("Capability" + capability.Id);

                            // Children are written in the fixed order Id, ValueType, CurrentValue,
                            // with no whitespace between them, because Load reads them by position
                            // in exactly this order.
                            textWriter.WriteStartElement("Id");
                            textWriter.WriteString(capability.Id.ToString());
                            textWriter.WriteEndElement();

                            textWriter.WriteStartElement("ValueType");
                            // ValueType is stored as the integer value of the item type. Load
                            // compares it with the live capability's ValueType before applying
                            // anything.
                            textWriter.WriteString(((int)capability.ValueType).ToString());
                            textWriter.WriteEndElement();

                            textWriter.WriteStartElement("CurrentValue");
                            // The value's own ToString text is saved, so Load must be able to
                            // parse that text back for the matching item type.
                            textWriter.WriteString(currentValue.ToString());
                            textWriter.WriteEndElement();

                            textWriter.WriteEndElement();
                        }
                    }
                    catch (TwainDeviceCapabilityException)
                    {
                    }
                }

                // Closes the root element and flushes buffered output into the stream. The writer
                // is not closed, so the stream stays open and remains with the caller.
                textWriter.WriteEndElement();
                textWriter.Flush();
            }
        }

        /// <summary>
        /// Loads device capabilities settings from specified <see cref="Stream"/>.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> that COntains settings of device capabilities.</param>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="stream"/> does not support seeking.</exception>
        /// <exception cref="ArgumentException"><paramref name="stream"/> does not support reading.</exception>
        public void Load(Stream stream)
        {
            // All three stream checks run before the reader is created.
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (!stream.CanSeek)
            {
                throw new ArgumentException("Cannot seek stream.", "stream");
            }
            if (!stream.CanRead)
            {
                throw new ArgumentException("Cannot read from stream", "stream");
            }

            XmlTextReader textReader = new XmlTextReader(stream);
            // With no resolver, external references in the input are not fetched while reading.
            textReader.XmlResolver = null;
            string strValue = string.Empty;

            // The outer loop only searches for the devicecapabilities start element. Once found,
            // the inner loop consumes the rest of the stream and the outer loop ends. A stream
            // without that element is read to the end with no effect.
            while (textReader.Read())
            {
                if (textReader.IsStartElement())
                {
                    // The element is matched by name only, so an element with this name starts the
                    // inner loop wherever it occurs in the document.
                    if (textReader.Name == "devicecapabilities")
                    {
                        // The inner loop does not stop at the root's end tag; it keeps reading
                        // until the reader reaches the end of the stream.
                        while (textReader.Read())
                        {
                            // Any start element met here is treated as a capability element; its
                            // tag name is not checked.
                            if (textReader.IsStartElement())
                            {
                                // Steps into the capability element's first child. IsStartElement
                                // then skips whitespace, and the child must be named Id or the
                                // whole entry is ignored.
                                textReader.Read();
                                if (textReader.IsStartElement())
                                {
                                    if (textReader.Name == "Id")
                                    {
                                        // Id and ValueType are parsed outside the try below, so
                                        // non-numeric text in either of them raises
                                        // FormatException out of Load itself.
                                        int capId = int.Parse(textReader.ReadString(), CultureInfo.InvariantCulture);

                                        // These plain Read calls do not skip whitespace, so
                                        // ValueType and CurrentValue must follow directly, as Save
                                        // writes them.
                                        textReader.Read();
                                        if (textReader.Name == "ValueType")
                                        {
                                            // Moves onto the text inside ValueType so that
                                            // ReadString returns the number.
                                            textReader.Read();
                                            string temp = textReader.ReadString();

                                            int capType = int.Parse(temp, CultureInfo.InvariantCulture);
                                            textReader.Read();
                                            if (textReader.Name == "CurrentValue")
                                            {
                                                textReader.Read();

                                                // The capability is looked up by its numeric id, not
                                                // by the element name. An id this device lacks gives
                                                // null, and the entry is skipped.
                                                DeviceCapability capability = Find((ushort)capId);
                                                string rawValue = textReader.ReadString();
                                                strValue = rawValue;
                                                // strValue is the trimmed text with every '.'
                                                // changed to ','. rawValue keeps the untouched text
                                                // for the string types. Example: " 1.5 " becomes
                                                // "1,5", and the Fixed32 branch turns it back into
                                                // "1.5" before parsing.
                                                strValue = strValue.Trim().Replace('.', ',');
                                                // GetValue supplies the value each parsed result is
                                                // compared against, so a setting that already
                                                // matches is not sent to the device again.
                                                TwainValueContainerBase container = capability != null ? capability.GetValue() : null;
                                                // The saved type number must equal the capability's
                                                // current ValueType; a mismatch skips the entry
                                                // silently.
                                                if (container != null && (int)capability.ValueType == capType)
                                                {
                                                    // Item types numbered above TwUnitFrame pass even
                                                    // with empty text. All lower types need non-empty
                                                    // text, which also lets the frame branch read
                                                    // strValue[0] without going out of range.
                                                    if (capType > (int)EmumUnitType.TwUnitFrame || strValue.Length != 0)
                                                    {
                                                        // Failures are limited to this entry:
                                                        // FormatException and TwainDeviceCapabilityException
                                                        // are swallowed and the capability keeps its value.
                                                        // Other exceptions are not caught, such as
                                                        // OverflowException from a number outside its type's
                                                        // range.
                                                        try
                                                        {
                                                            // Each case parses the text into the .NET type for
                                                            // its item type and calls SetValue only when the
                                                            // result differs from the container's value. An item
                                                            // type with no case here is left unchanged.
                                                            switch (capType)
                                                            {
                                                                case (int)EmumUnitType.TwUnitString32:
                                                                case (int)EmumUnitType.TwUnitString64:
                                                                case (int)EmumUnitType.TwUnitString128:
                                                                case (int)EmumUnitType.TwUnitString255:
                                                                case (int)EmumUnitType.TwUnitString1024:
                                                                    {
                                                                        // The string types compare and set the raw text, so
                                                                        // leading or trailing spaces and '.' characters are
                                                                        // kept.
                                                                        if (container.ToString() != rawValue)
                                                                        {
                                                                            capability.SetValue(rawValue);
                                                                        }
                                                                        break;
                                                                    }
                                                                case (int)EmumUnitType.TwUnitChar:
                                                                    {
                                                                        // The integer cases parse strValue with the
                                                                        // invariant culture. Text with a ',' from the
                                                                        // earlier replacement raises FormatException, which
                                                                        // the handler below swallows, so that capability is
                                                                        // skipped.
                                                                        sbyte intValue = sbyte.Parse(strValue, CultureInfo.InvariantCulture);
                                                                        if (container.GetAsSByte() != intValue)
                                                                        {
                                                                            capability.SetValue(intValue);
                                                                        }
                                                                        break;
                                                                    }
                                                                case (int)EmumUnitType.TwUnitUint8:
                                                                    {
                                                                        byte intValue = byte.Parse(strValue, CultureInfo.InvariantCulture);
                                                                        if (container.GetAsByte() != intValue)
                                                                        {
                                                                            capability.SetValue(intValue);
                                                                        }
                                                                        break;
                                                                    }
                                                                case (int)EmumUnitType.TwUnitInt16:
                                                                    {
                                                                        short intValue = short.Parse(strValue, CultureInfo.InvariantCulture);
                                                                        if (container.GetAsInt16() != intValue)
                                                                        {
                                                                            capability.SetValue(intValue);
                                                                        }
                                                                        break;
                                                                    }
                                                                case (int)EmumUnitType.TwUnitUint16:
                                                                    {
                                                                        ushort intValue = ushort.Parse(strValue, CultureInfo.InvariantCulture);
                                                                        if (container.GetAsUInt16() != intValue)
                                                                        {
                                                                            capability.SetValue(intValue);
                                                                        }
                                                                        break;
                                                                    }
                                                                case (int)EmumUnitType.TwUnitInt32:
                                                                    {
                                                                        int intValue = int.Parse(strValue, CultureInfo.InvariantCulture);
                                                                        if (container.GetAsInt32() != intValue)
                                                                        {
                                                                            capability.SetValue(intValue);
                                                                        }
                                                                        break;
                                                                    }
                                                                case (int)EmumUnitType.TwUnitUint32:
                                                                    {
                                                                        uint intValue = uint.Parse(strValue, CultureInfo.InvariantCulture);
                                                                        if (container.GetAsUInt32() != intValue)
                                                                        {
                                                                            capability.SetValue(intValue);
                                                                        }
                                                                        break;
                                                                    }
                                                                case (int)EmumUnitType.TwUnitBool:
                                                                    {
                                                                        // bool.Parse accepts "True" or "False" in any letter
                                                                        // case, which covers the Boolean.ToString text Save
                                                                        // writes.
                                                                        bool boolValue = bool.Parse(strValue);
                                                                        if (container.GetAsBool() != boolValue)
                                                                        {
                                                                            capability.SetValue(boolValue);
                                                                        }
                                                                        break;
                                                                    }
                                                                case (int)EmumUnitType.TwUnitFixed32:
                                                                    {
                                                                        // Commas are turned back into dots so that the
                                                                        // invariant-culture parse sees a decimal point.
                                                                        strValue = strValue.Replace(',', '.');
                                                                        float floatValue = float.Parse(strValue, CultureInfo.InvariantCulture);
                                                                        if (container.GetAsFloat() != floatValue)
                                                                        {
                                                                            capability.SetValue(floatValue);
                                                                        }
                                                                        break;
                                                                    }
                                                                case (int)EmumUnitType.TwUnitFrame:
                                                                    {
                                                                        strValue = strValue.Replace(',', '.');
                                                                        // The frame text must start with '(' and end with
                                                                        // ')'; otherwise nothing is set for this capability.
                                                                        if (strValue[0] == '(' &&
                                                                            strValue[strValue.Length - 1] == ')')
                                                                        {
                                                                            // Trace for "(1;2) - (3;4)": stripping the outer
                                                                            // parentheses leaves "1;2) - (3;4". Left is read up
                                                                            // to the first ';' and top up to the next ')'. Then
                                                                            // pos + 5 skips that ')' and four more characters,
                                                                            // leaving "3;4" for right and bottom.
                                                                            strValue = strValue.Substring(1, strValue.Length - 2);

                                                                            float left = 0;
                                                                            float top = 0;
                                                                            float right = 0;
                                                                            float bottom = 0;

                                                                            // If any expected separator is missing, the nested
                                                                            // ifs fall through and SetValue is never reached.
                                                                            int pos = strValue.IndexOf(';');
                                                                            if (pos >= 0)
                                                                            {
                                                                                left = float.Parse(strValue.Substring(0, pos), CultureInfo.InvariantCulture);
                                                                                strValue = strValue.Substring(pos + 1);

                                                                                pos = strValue.IndexOf(')');
                                                                                if (pos >= 0)
                                                                                {
                                                                                    top = float.Parse(strValue.Substring(0, pos), CultureInfo.InvariantCulture);
                                                                                    // Substring(pos + 5) expects exactly four characters
                                                                                    // between this ')' and the right coordinate. A start
                                                                                    // index past the end of the text throws
                                                                                    // ArgumentOutOfRangeException, which neither handler
                                                                                    // catches.
                                                                                    strValue = strValue.Substring(pos + 5);

                                                                                    pos = strValue.IndexOf(';');
                                                                                    if (pos >= 0)
                                                                                    {
                                                                                        right = float.Parse(strValue.Substring(0, pos), CultureInfo.InvariantCulture);
                                                                                        strValue = strValue.Substring(pos + 1);

                                                                                        // Everything after the last ';' is taken as bottom,
                                                                                        // so trailing non-numeric text makes this parse
                                                                                        // throw FormatException and the entry is skipped.
                                                                                        bottom = float.Parse(strValue, CultureInfo.InvariantCulture);

                                                                                        // The current frame is read only after all four
                                                                                        // numbers have parsed, so incomplete text never
                                                                                        // leads to a SetValue call.
                                                                                        Frame oldFrame = container.GetAsFrame();

                                                                                        float oldLeft = oldFrame.Left.ToFloat();
                                                                                        float oldTop = oldFrame.Top.ToFloat();
                                                                                        float oldRight = oldFrame.Right.ToFloat();
                                                                                        float oldBottom = oldFrame.Bottom.ToFloat();

                                                                                        // Edges are compared within 0.0001. For example, a
                                                                                        // current left of 1.00003 and a parsed 1 count as
                                                                                        // equal, so SetValue runs only if some edge differs
                                                                                        // by more than that.
                                                                                        if (Math.Abs(oldLeft - left) > 0.0001 ||
                                                                                            Math.Abs(oldTop - top) > 0.0001 ||
                                                                                            Math.Abs(oldRight - right) > 0.0001 ||
                                                                                            Math.Abs(oldBottom - bottom) > 0.0001)
                                                                                        {
                                                                                            // The four parsed numbers go into the RectangleF
                                                                                            // constructor in the order left, top, right, bottom.
                                                                                            capability.SetValue(new RectangleF(left, top, right, bottom));
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                        break;
                                                                    }
                                                            }
                                                        }
                                                        catch (FormatException)
                                                        {
                                                        }
                                                        catch (TwainDeviceCapabilityException)
                                                        {
                                                        }
                                                        // Advances past the CurrentValue end tag before the
                                                        // next inner-loop Read. Entries rejected by the
                                                        // checks above skip this extra step.
                                                        textReader.Read();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion

    }
}
