/*
 * Holds the properties of one section element in the order they were added, with a name lookup
 * kept in step. ReadFromXml rebinds the section to a new element: it re-reads the properties it
 * finds there and recreates the ones the element lacks, which is how declared defaults survive a
 * load. The IsMachineDependent and Description settings are stored as attributes on the element
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace AppConfig
{
    public class ConfigSection : System.Collections.IEnumerable
    {
        XmlElement _Element;
        string _SectionName = "";
        List<ConfigProperty> _Properties = new List<ConfigProperty>();
        Dictionary<string, ConfigProperty> _PropMap = new Dictionary<string, ConfigProperty>();

        internal ConfigSection(XmlElement e)
        {
            ReadFromXml(e);
        }

        internal void ReadFromXml(XmlElement e)
        {
            _SectionName = e.Name;
            // Properties with no element of their name under e; they are recreated after the scan.
            List<ConfigProperty> los = new List<ConfigProperty>();
            foreach (ConfigProperty p in _Properties)
            {
                if (e[p.Name] != null)
                {
                    p.ReadFromXml(e[p.Name]);
                }
                else
                {
                    los.Add(p);
                }
            }

            // Must be set before the AddProperty calls below, which create elements under
            // _Element.
            _Element = e;
            while (los.Count > 0)
            {
                ConfigProperty p = los[0];
                // The old object is dropped, and AddProperty builds a new one with the same name,
                // type and value at the end of the list; references held to the old object no
                // longer affect the document.
                _Properties.Remove(p);
                _PropMap.Remove(p.Name);
                AddProperty(p.Name, p.Type, p.Value);
                los.RemoveAt(0);
            }
        }

        public ConfigProperty this[int index]
        {
            get 
            {
                return _Properties[index];
            }
        }

        public ConfigProperty this[string propName]
        {
            get
            {
                // Throws KeyNotFoundException for an unknown name.
                return _PropMap[propName];
            }
        }

        public int Count
        {
            get
            {
                return _Properties.Count;
            }
        }

        public string Name
        {
            get
            {
                return _SectionName;
            }
        }

        public bool IsMachineDependent
        {
            get
            {
                bool res = false;
                // An absent attribute, or text that does not parse as a bool, reads as false.
                return _Element.HasAttribute("IsMachineDependent") && Boolean.TryParse(_Element.Attributes["IsMachineDependent"].Value, out res) && res;
            }
            set
            {
                if (_Element.HasAttribute("IsMachineDependent"))
                {
                    // Written as "True" or "False", which Boolean.TryParse reads back.
                    _Element.Attributes["IsMachineDependent"].Value = value.ToString();
                }
                else
                {
                    XmlAttribute attr = _Element.OwnerDocument.CreateAttribute("IsMachineDependent");
                    attr.Value = value.ToString();
                    _Element.Attributes.Append(attr);
                }
            }
        }

        public string Description
        {
            get
            {
                if (!_Element.HasAttribute("Description")) return "";
                return _Element.Attributes["Description"].Value;
            }
            set
            {
                if (_Element.HasAttribute("Description"))
                {
                    _Element.Attributes["Description"].Value = value;
                }
                else
                {
                    XmlAttribute attr = _Element.OwnerDocument.CreateAttribute("Description");
                    attr.Value = value;
                    _Element.Attributes.Append(attr);
                }
            }
        }

        public XmlElement XmlElement
        {
            get
            {
                return _Element;
            }
        }

        public XmlDocument XmlDocument
        {
            get
            {
                return _Element.OwnerDocument;
            }
        }

        public void AddProperty(string name, Type type, object value)
        {
            // The property name becomes the element name, so it must be a valid XML name;
            // CreateElement throws otherwise.
            XmlElement e = _Element.OwnerDocument.CreateElement(name);
            _Element.AppendChild(e);
            XmlAttribute typeAttr = _Element.OwnerDocument.CreateAttribute("Type");
            typeAttr.Value = type.ToString();
            // A null value writes no Value attribute, so the property starts with HasValue false.
            XmlAttribute valueAttr = value != null?_Element.OwnerDocument.CreateAttribute("Value"):null;
            if (valueAttr != null)
            {
                valueAttr.Value = value.ToString();
            }
            e.Attributes.Append(typeAttr);
            if (valueAttr != null)
            {
                e.Attributes.Append(valueAttr);
            }

            // The new property takes its name, type and value by reading back the attributes just
            // written.
            ConfigProperty prop = new ConfigProperty(e);
            _Properties.Add(prop);
            // A name already in the map makes Dictionary.Add throw ArgumentException.
            _PropMap.Add(prop.Name, prop);
        }


        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Yields the properties in list order.
            return _Properties.GetEnumerator();
        }

        #endregion
    }
}
