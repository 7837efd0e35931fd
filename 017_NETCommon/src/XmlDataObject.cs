using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace NETCommon
{
    /// <summary>
    /// An object that reads itself from an XML element and writes itself to an XmlWriter.
    /// </summary>
    public abstract class XmlDataObject
    {
        public abstract void ReadFromXml(XmlElement el);

        /// <summary>
        /// Writes the data; writeElement true writes the wrapping element too.
        /// </summary>
        public abstract void WriteToXml(XmlWriter writer, bool writeElement);

        /// <summary>
        /// Gets the xml written by WriteToXml, indented and without a declaration.
        /// </summary>
        public string ToXml(ConformanceLevel conformanceLevel, bool writeElement)
        {
            return ToXml(WriteToXml, conformanceLevel, writeElement);
        }

        internal static string ToXml(Action<XmlWriter, bool> write, ConformanceLevel conformanceLevel, bool writeElement)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings options = new XmlWriterSettings();
            options.Indent = true;
            options.OmitXmlDeclaration = true;
            options.ConformanceLevel = conformanceLevel;
            using (XmlWriter writer = XmlWriter.Create(sb, options))
            {
                write(writer, writeElement);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// A list of XmlDataObject items that reads and writes itself as one XML element.
    /// </summary>
    public abstract class XmlDataObjectCollection<T> : List<T> where T : XmlDataObject
    {
        public abstract void ReadFromXml(XmlElement el);

        public abstract void WriteToXml(XmlWriter writer, bool writeElement);

        public string ToXml(ConformanceLevel conformanceLevel, bool writeElement)
        {
            return XmlDataObject.ToXml(WriteToXml, conformanceLevel, writeElement);
        }
    }
}
