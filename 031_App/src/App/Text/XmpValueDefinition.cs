using System;
using System.Collections.Generic;
using System.Globalization;

namespace App.Text
{
    /// <summary>
    /// A check of an XMP node.
    /// </summary>
    internal interface IXmpCondition
    {
        bool CheckCompliance(XmpPropertyDefinition xmpTreeNode);
    }

    /// <summary>
    /// The definition of the value type of an XMP property.
    /// </summary>
    internal abstract class XmpValueDefinition
    {
        /// <summary>
        /// Returns whether the node has a value of this type.
        /// </summary>
        internal bool Check(XmpPropertyDefinition xmpTreeNode)
        {
            IXmpCondition condition = this as IXmpCondition;
            if (condition != null)
                return condition.CheckCompliance(xmpTreeNode);
            return ((XmpWrapperRule)this).CheckCompliance(xmpTreeNode);
        }

        /// <summary>
        /// Returns the text of a simple node; containers and structs have none.
        /// </summary>
        protected static bool TryGetTextValue(XmpPropertyDefinition xmpTreeNode, out string value)
        {
            value = xmpTreeNode == null || xmpTreeNode is XmpContainerNode || xmpTreeNode is XmpStructNode ? null : xmpTreeNode.GetText();
            return value != null;
        }

        /// <summary>
        /// Parses an XMP Date (ISO 8601 profile: YYYY[-MM[-DD[Thh:mm[:ss[.s]]TZD]]]).
        /// </summary>
        protected static bool TryParseDate(XmpPropertyDefinition xmpTreeNode, out DateTime date)
        {
            string text;
            date = DateTime.MinValue;
            if (!TryGetTextValue(xmpTreeNode, out text))
                return false;
            string[] formats = { "yyyy", "yyyy-MM", "yyyy-MM-dd", "yyyy-MM-ddTHH:mmK", "yyyy-MM-ddTHH:mm:ssK", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK" };
            return DateTime.TryParseExact(text.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date);
        }

        /// <summary>
        /// Parses a language tag (RFC 3066: primary tag of 1-8 letters, optional subtags).
        /// </summary>
        protected static bool TryParseLanguageTag(string text, out int language, out int country, out bool specifiedByRFC1766)
        {
            string[] parts = text.Split('-');
            language = parts[0].Length;
            country = parts.Length > 1 ? parts[1].Length : 0;
            specifiedByRFC1766 = parts.Length <= 2;
            foreach (string part in parts)
                if (part.Length == 0 || part.Length > 8)
                    return false;
            foreach (char c in parts[0])
                if (!char.IsLetter(c))
                    return false;
            return true;
        }
    }

    /// <summary>
    /// A simple value type (Text, URI, Integer ...): the node must hold text.
    /// </summary>
    internal class XmpValueRule : XmpValueDefinition, IXmpCondition
    {
        internal XmpValueRule(string typeName)
        {
        }

        public virtual bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            string text;
            return TryGetTextValue(xmpTreeNode, out text);
        }

    }

    /// <summary>
    /// A value type that any XMP node has.
    /// </summary>
    internal class XmpNodeRule : XmpValueDefinition, IXmpCondition
    {
        public virtual bool CheckCompliance(XmpPropertyDefinition xmpTreeNode)
        {
            return xmpTreeNode != null;
        }
    }

    /// <summary>
    /// A value type with a name (a structure type).
    /// </summary>
    internal class XmpNamedRule : XmpNodeRule
    {
        internal XmpNamedRule(string typeName)
        {
        }
    }

    /// <summary>
    /// A closed choice: text that passes the condition and is one of the allowed values.
    /// </summary>
    internal partial class XmpChoiceRule
    {
        internal static XmpChoiceRule Create(IXmpCondition condition, params string[] knownValues)
        {
            return new XmpChoiceRule(condition, knownValues.Length == 0 ? null : knownValues);
        }

        static bool AreKeysEqual(Dictionary<string, bool> first, Dictionary<string, bool> second)
        {
            if (first.Count != second.Count)
                return false;
            foreach (string key in first.Keys)
                if (!second.ContainsKey(key))
                    return false;
            return true;
        }
    }

    /// <summary>
    /// The field of a structure type: its name and value type.
    /// </summary>
    internal class XmpChildRule
    {
        string name;

        XmpChildRule(string name)
        {
            this.name = name;
        }

        internal string Name { get { return name; } }

        internal static XmpChildRule Create(string name, XmpValueDefinition valueDefinition)
        {
            return new XmpChildRule(name);
        }
    }

    /// <summary>
    /// The fields of a structure type.
    /// </summary>
    internal partial class XmpStructRule
    {
        internal void AddChild(XmpChildRule child)
        {
            children[child.Name] = child;
        }

        internal bool TryGetChild(string name, out XmpChildRule child)
        {
            return children.TryGetValue(name, out child);
        }
    }

    /// <summary>
    /// A schema: its namespace, the value type of its properties and its property names.
    /// </summary>
    internal class XmpSchemaDefinition : XmpNamedRule
    {
        internal XmpSchemaDefinition(string namespaceUri, XmpValueDefinition propertyType, string[] propertyNames)
            : base(namespaceUri)
        {
        }

        internal static XmpSchemaDefinition Create(string namespaceUri, XmpValueDefinition propertyType)
        {
            return new XmpSchemaDefinition(namespaceUri, propertyType, new string[0]);
        }
    }

    /// <summary>
    /// Creates the structure types of the predefined schemas.
    /// </summary>
    internal static class XmpSchemaFactory
    {
        internal static XmpStructRule CreateSchema(string typeName, string namespaceUri, string prefix, XmpChildRule[] children)
        {
            return new XmpStructRule(typeName, children);
        }
    }

    /// <summary>
    /// The schemas known to a verifier, by namespace.
    /// </summary>
    internal class XmpSchemaRegistry : Dictionary<string, XmpSchemaDefinition>
    {
    }

    /// <summary>
    /// A set of namespace URIs.
    /// </summary>
    internal class XmpNamespaceSet : HashSet<string>
    {
    }

    /// <summary>
    /// The check of the xpacket processing instruction: its begin attribute is present.
    /// </summary>
    internal class XmpPacketRule : XmpNodeRule
    {
    }

    internal static partial class XmpRules
    {
        internal static XmpValueRule GetTextRule() { return plainTextRule; }

        internal static XmpValueRule GetNamespaceRule() { return uriValueRule; }

        internal static XmpDateRule GetDateRule() { return dateRule; }

        internal static XmpStructRule GetResourceRule() { return resourceSchema; }

        internal static XmpStructRule CreateStruct(string typeName, XmpChildRule[] children) { return new XmpStructRule(typeName, children); }
    }
}
