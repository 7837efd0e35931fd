namespace App.Text
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Vintasoft.Imaging.Metadata;

    /// <summary>
    /// The base class for descendant check objects which require
    /// to check that composite XMP object contains only XMP property nodes.
    /// </summary>
    internal abstract class XmpWrapperRule : XmpValueDefinition
    {
        #region Fields

        /// <summary>
        /// This holds the rule that describes the container's elements. This base check only tests
        /// that the node is a container of property nodes; it does not apply the inner rule.
        /// </summary>
        XmpValueDefinition innerRule;

        #endregion

        #region Methods

        /// <summary>
        /// Gets the inner check object.
        /// </summary>
        internal XmpValueDefinition GetInnerRule()
        {
            return innerRule;
        }

        #endregion

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpWrapperRule"/> class.
        /// </summary>
        /// <param name="innerType">The inner check object.</param>
        internal XmpWrapperRule(XmpValueDefinition innerType)
        {
            innerRule = innerType;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Checks the compliance of XMP node to the corresponding part
        /// of the XMP specification.
        /// </summary>
        /// <param name="xmpTreeNode">The xmp tree node.</param>
        /// <returns>
        /// 	<c>true</c> if XMP node complies; otherwise, <c>false</c>
        /// </returns>
        public virtual bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            // Only container nodes can comply, so a simple value node fails at once.
            var xmpComplexNode = xmpTreeNode as XmpContainerNode;
            if (xmpComplexNode == null)
                return false;

            // Every child must itself be an XMP property node. An empty container has no children
            // and therefore passes.
            foreach (MetadataNode node in xmpComplexNode)
                if (node as XmpPropertyDefinition == null)
                    return false;

            return true;
        }
        #endregion
    }

    /// <summary>
    /// The class which checks that estimated value is Date object.
    /// </summary>
    internal partial class XmpDateRule : XmpValueRule
    {
        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpDateRule"/> class.
        /// </summary>
        internal XmpDateRule()
            : base(StringTable.uhs())
        {
        }

        #endregion

        #region Methods
        /// <summary>
        /// Checks the compliance of XMP node to the corresponding part
        /// of the XMP specification.
        /// </summary>
        /// <param name="xmpTreeNode">The xmp tree node.</param>
        /// <returns>
        /// 	<c>true</c> if XMP node complies; otherwise, <c>false</c>
        /// </returns>
        public override bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            DateTime parsedValue;
            // The parsed date is discarded. Only whether parsing succeeded decides the result.
            return TryParseDate(xmpTreeNode, out parsedValue);
        }

        #endregion
    }

    /// <summary>
    /// The class which checks that estimated value is Integer object.
    /// </summary>
    internal class XmpIntegerRule : XmpValueRule
    {
        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpIntegerRule"/> class.
        /// </summary>
        internal XmpIntegerRule()
            : base(StringTable.uhr())
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks the compliance of XMP node to the corresponding part
        /// of the XMP specification.
        /// </summary>
        /// <param name="xmpTreeNode">The xmp tree node.</param>
        /// <returns>
        /// 	<c>true</c> if XMP node complies; otherwise, <c>false</c>
        /// </returns>
        public override bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            string nodeValue;
            if (!TryGetTextValue(xmpTreeNode, out nodeValue))
                return false;

            int parsedValue;
            // This parses with the current culture's rules and only accepts values that fit in
            // Int32. For example, "2147483647" passes but "2147483648" and "1.0" fail.
            if (!Int32.TryParse(nodeValue, out parsedValue))
                return false;

            return true;
        }

        #endregion
    }

    /// <summary>
    /// The class which checks that estimated value is from set of specified string values.
    /// </summary>
    internal partial class XmpChoiceRule : XmpNodeRule
    {
        #region Fields

        Dictionary<string, bool> allowedValues;

        IXmpCondition condition;

        #endregion


        #region Methods

        /// <summary>
        /// Is known values exist?
        /// </summary>
        /// <returns><c>true</c> if known values exist, otherwise <c>false</c></returns>
        internal bool HasAllowedValues()
        {
            // This is false only when the constructor received a null array. An empty array still
            // creates a list, and that list contains nothing.
            return allowedValues != null;
        }

        #endregion


        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpChoiceRule"/> class.
        /// </summary>
        /// <param name="type">The type of node.</param>
        /// <param name="knownValues">The known values.</param>
        internal XmpChoiceRule(IXmpCondition type, params string[] knownValues)
        {
            // The condition is checked before the list, so a value must pass the node check as
            // well as appear in the list.
            condition = type;
            if (knownValues != null)
            {
                allowedValues = new Dictionary<string, bool>();
                for (int i = 0; i < knownValues.Length; i++)
                {
                    var value = knownValues[i];
                    // Dictionary.Add throws on a duplicate or null entry, so every allowed value
                    // must be distinct and non-null.
                    allowedValues.Add(value, true);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var typedValue = obj as XmpChoiceRule;
            if (typedValue == null)
                return false;

            // Check input data
            if (typedValue.HasAllowedValues() != HasAllowedValues())
                return false;

            // This calls Equals on the other object's condition, so a null condition there would
            // throw.
            if (!typedValue.condition.Equals(condition))
                return false;

            if (typedValue.HasAllowedValues() == true)
                if (!AreKeysEqual(allowedValues, typedValue.allowedValues))
                    return false;

            return true;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Checks the compliance of XMP node to the corresponding part
        /// of the XMP specification.
        /// </summary>
        /// <param name="xmpTreeNode">The xmp tree node.</param>
        /// <returns>
        /// 	<c>true</c> if XMP node complies; otherwise, <c>false</c>
        /// </returns>
        public override bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            string nodeValue;
            if (!TryGetTextValue(xmpTreeNode, out nodeValue))
                return false;

            if (!condition.CheckCompliance(xmpTreeNode))
                return false;

            // The lookup is an ordinal, case-sensitive match. For example, "Yes" does not match
            // "yes".
            if (allowedValues != null && 
                allowedValues.ContainsKey(nodeValue) == false)
                return false;

            return true;
        }

        #endregion
    }

    /// <summary>
    /// The class which checks that struct node contains only known fields.
    /// </summary>
    internal partial class XmpStructRule : XmpNamedRule
    {
        #region Fields

        /// <summary>
        /// Children are keyed by field name, so each name maps to one child rule.
        /// </summary>
        System.Collections.Generic.Dictionary<string, XmpChildRule> children = new System.Collections.Generic.Dictionary<string, XmpChildRule>();

        #endregion


        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpStructRule"/> class.
        /// </summary>
        /// <param name="type">The type of node.</param>
        /// <param name="children">The child nodes.</param>
        internal XmpStructRule(string type, params XmpChildRule[] children)
            : base(type)
        {
            // Children are added in array order.
            for (int i = 0; i < children.Length; i++)
                AddChild(children[i]);
        }

        #endregion


        #region Methods

        /// <summary>
        /// Checks the compliance of XMP node to the corresponding part
        /// of the XMP specification.
        /// </summary>
        /// <param name="xmpTreeNode">The xmp tree node.</param>
        /// <returns>
        /// 	<c>true</c> if XMP node complies; otherwise, <c>false</c>
        /// </returns>
        public override bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            var xmpStructNode = xmpTreeNode as XmpStructNode;
            if (xmpStructNode == null)
                return false;

            // Only the field names are checked against the known children. The field values are
            // not passed to the child rules here, and an empty struct passes.
            foreach (MetadataNode field in xmpStructNode)
            {
                XmpPropertyDefinition xmpComplexField = field as XmpPropertyDefinition;
                if (xmpComplexField == null)
                    return false;

                string fieldName = xmpComplexField.GetName();
                XmpChildRule checkObject;
                // Any field name that is not registered makes the whole struct fail.
                if (TryGetChild(fieldName, out checkObject) == false)
                    return false;
            }

            return true;
        }

        #endregion
    }

    /// <summary>
    /// The class which checks that estimated value is a parsable language value.
    /// </summary>
    internal partial class XmpTimecodeRule : XmpValueRule
    {
        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpTimecodeRule"/> class.
        /// </summary>
        internal XmpTimecodeRule()
            : base(StringTable.uhq())
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks the compliance of XMP node to the corresponding part
        /// of the XMP specification.
        /// </summary>
        /// <param name="xmpTreeNode">The xmp tree node.</param>
        /// <returns>
        /// 	<c>true</c> if XMP node complies; otherwise, <c>false</c>
        /// </returns>
        public override bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            string nodeValue;
            if (!TryGetTextValue(xmpTreeNode, out nodeValue))
                return false;

            int language;
            int country;
            bool specifiedByRFC1766;
            // The node passes only if TryParseLanguageTag accepts its text. The parsed parts are
            // not used.
            if (!TryParseLanguageTag(nodeValue, out language, out country, out specifiedByRFC1766))
                return false;

            return true;
        }
        #endregion
    }

    /// <summary>
    /// The root schema definition.
    /// </summary>
    internal class XmpRootSchema : XmpSchemaDefinition
    {
        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpRootSchema"/> class.
        /// </summary>
        internal XmpRootSchema()
            : base(StringTable.uhn(), new XmpNodeRule(), new string[] { StringTable.uho(), StringTable.uhp() })
        {
        }

        #endregion


    }

    /// <summary>
    /// The class which checks that estimated value is non null text value.
    /// </summary>
    internal class XmpNonEmptyRule : XmpValueRule
    {
        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpNonEmptyRule"/> class.
        /// </summary>
        internal XmpNonEmptyRule()
            : base(StringTable.DecodeText0813())
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks the compliance of XMP node to the corresponding part
        /// of the XMP specification.
        /// </summary>
        /// <param name="xmpTreeNode">The xmp tree node.</param>
        /// <returns>
        /// 	<c>true</c> if XMP node complies; otherwise, <c>false</c>
        /// </returns>
        public override bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            string nodeValue;
            if (!TryGetTextValue(xmpTreeNode, out nodeValue))
                return false;

            // A node with no text value or with empty text fails. Whitespace-only text passes.
            if (String.IsNullOrEmpty(nodeValue))
                return false;

            return true;
        }

        #endregion
    }

    /// <summary>
    /// The class which checks that estimated value is Real object.
    /// </summary>
    internal class XmpRealRule : XmpValueRule
    {
        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpRealRule"/> class.
        /// </summary>
        internal XmpRealRule()
            : base(StringTable.uhm())
        {
        }

        #endregion


        #region Methods

        /// <summary>
        /// Checks the compliance of XMP node to the corresponding part
        /// of the XMP specification.
        /// </summary>
        /// <param name="xmpTreeNode">The xmp tree node.</param>
        /// <returns>
        /// 	<c>true</c> if XMP node complies; otherwise, <c>false</c>
        /// </returns>
        public override bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            string nodeValue;
            if (!TryGetTextValue(xmpTreeNode, out nodeValue))
                return false;

            double parsedValue;
            // The invariant culture makes "." the decimal separator whatever the machine's locale.
            // "1.5" and "2e3" pass; "1,5" fails, and so does any value with a thousands separator.
            if (!Double.TryParse(nodeValue, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedValue))
                return false;

            return true;
        }

        #endregion
    }

    /// <summary>
    /// The class which checks that estimated value is a container of the expected container type.
    /// </summary>
    internal class XmpNamedStructRule : XmpWrapperRule
    {
        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpNamedStructRule"/> class.
        /// </summary>
        /// <param name="innerType">The inner object which specifies the type of container elements.</param>
        internal XmpNamedStructRule(XmpValueDefinition innerType)
            : base(innerType)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified XMP tree node complies with a target.
        /// </summary>
        /// <param name="xmpTreeNode">The XMP tree node.</param>
        /// <returns>
        /// 	<c>true</c> if complies; otherwise, <c>false</c>.
        /// </returns>
        public override bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            if (!base.CheckCompliance(xmpTreeNode))
                return false;

            // The base check has already confirmed this is an XmpContainerNode, so the cast cannot
            // fail here.
            var typedNode = (XmpContainerNode)xmpTreeNode;
            if (typedNode.GetContainerType() != StringTable.uhl())
                return false;

            return true;
        }

        #endregion
    }

    /// <summary>
    /// The class which checks that estimated value is a container of the expected container type.
    /// </summary>
    internal class XmpNamedBagRule : XmpWrapperRule
    {
        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpNamedBagRule"/> class.
        /// </summary>
        /// <param name="innerType">The inner object which specifies the type of container elements.</param>
        internal XmpNamedBagRule(XmpValueDefinition innerType)
            : base(innerType)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified XMP tree node complies with a target.
        /// </summary>
        /// <param name="xmpTreeNode">The XMP tree node.</param>
        /// <returns>
        /// 	<c>true</c> if complies; otherwise, <c>false</c>.
        /// </returns>
        public override bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            if (!base.CheckCompliance(xmpTreeNode))
                return false;

            // The cast is safe because the base check guarantees a container node. The container
            // type must then match the bag type exactly.
            var typedNode = (XmpContainerNode)xmpTreeNode;
            if (typedNode.GetContainerType() != StringTable.uhk())
                return false;

            return true;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Creates a check object for the specified inner check object.
        /// </summary>
        /// <param name="innerType">The inner check object.</param>
        internal static XmpNamedBagRule Wrap(XmpValueDefinition innerType)
        {
            return new XmpNamedBagRule(innerType);
        }

        #endregion
    }

    /// <summary>
    /// The class which checks that estimated value is a non-leaf container of the expected container type.
    /// </summary>
    internal class XmpNamedSeqRule : XmpWrapperRule
    {
        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpNamedSeqRule"/> class.
        /// </summary>
        /// <param name="innerType">The inner object which specifies the type of container elements.</param>
        internal XmpNamedSeqRule(XmpValueDefinition innerType)
            : base(innerType)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified XMP tree node complies with a target.
        /// </summary>
        /// <param name="xmpTreeNode">The XMP tree node.</param>
        /// <returns>
        /// 	<c>true</c> if complies; otherwise, <c>false</c>.
        /// </returns>
        public override bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            if (!base.CheckCompliance(xmpTreeNode))
                return false;

            var typedNode = (XmpContainerNode)xmpTreeNode;
            // The container type must match exactly, as an ordinal string comparison.
            if (typedNode.GetContainerType() != StringTable.DecodeText1374())
                return false;

            // A sequence that is a leaf node is rejected even when its container type matches.
            if (xmpTreeNode.IsLeafNode)
                return false;

            return true;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Creates a check object for the specified inner check object.
        /// </summary>
        /// <param name="innerType">The inner check object.</param>
        internal static XmpNamedSeqRule Wrap(XmpValueDefinition innerType)
        {
            return new XmpNamedSeqRule(innerType);
        }

        #endregion
    }

}
