using System;
using System.Globalization;
using System.Xml;

namespace NETCommon
{
    /// <summary>
    /// Reads values from the child elements of an XML element, or writes values as child elements
    /// of a new element; Dispose closes the written element.
    /// </summary>
    public class ElementRW : IDisposable
    {
        private XmlElement element = null;
        private XmlWriter writer = null;

        public ElementRW(XmlElement element)
        {
            this.element = element;
        }

        public ElementRW(XmlWriter writer, string elementName)
        {
            this.writer = writer;
            writer.WriteStartElement(elementName);
        }

        public string GetString(string name)
        {
            return GetString(name, "");
        }

        /// <summary>
        /// The text of the child element of that name, or defaultValue when there is none.
        /// </summary>
        public string GetString(string name, string defaultValue)
        {
            XmlElement child = element[name];
            return child != null ? child.InnerText : defaultValue;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bool.TryParse(GetString(name), out value) && value;
        }

        public float GetFloat(string name)
        {
            float value;
            return float.TryParse(GetString(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
        }

        public int GetInt32(string name, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public void WriteString(string name, string value)
        {
            writer.WriteElementString(name, value);
        }

        public void WriteBool(string name, bool value)
        {
            writer.WriteElementString(name, value.ToString());
        }

        public void WriteFloat(string name, float value)
        {
            writer.WriteElementString(name, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public void WriteInt32(string name, int value)
        {
            writer.WriteElementString(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public void Dispose()
        {
            if (writer != null)
            {
                writer.WriteEndElement();
                writer = null;
            }
        }
    }
}
