/*
 * Binds one setting to its XML element: the element's name is the setting's name, its Type
 * attribute selects how the Value attribute is parsed, and an absent Value attribute means no
 * value. Every assignment goes straight back into the element through Save, so the owning document
 * always holds the current values.
 */
using System;
using System.Xml;
using System.Drawing;

namespace AppConfig
{
    public class ConfigProperty
    {
        string _Name = "";
        Type _Type;
        object _Value;
        /// <summary>
        /// The element this property reads and writes; ConfigSection.ReadFromXml can rebind it to
        /// an element in another document.
        /// </summary>
        XmlElement _Element;

        internal ConfigProperty(XmlElement e)
        {
            ReadFromXml(e);
        }

        /// <summary>
        /// Setting a value writes it into the XML at once.
        /// </summary>
        internal object Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                Save();
            }
        }

        /// <summary>
        /// Null removes the Value attribute, so HasValue reads false after a reload. Otherwise the
        /// attribute is created if needed and set to ToString(), e.g. true gives "True", which
        /// bool.Parse reads back.
        /// </summary>
        internal void Save()
        {
            if (_Value == null)
            {
                if (_Element.HasAttribute("Value"))
                    _Element.RemoveAttribute("Value");                
            }
            else
            {
                if (!_Element.HasAttribute("Value"))
                {
                    XmlAttribute attr = _Element.OwnerDocument.CreateAttribute("Value");
                    _Element.Attributes.Append(attr);
                }
                _Element.Attributes["Value"].Value = _Value.ToString();
            }
        }

        internal void ReadFromXml(XmlElement e)
        {
            _Name = e.Name;
            // The Type attribute holds the name AddProperty wrote with Type.ToString(), e.g.
            // "System.Int32".
            _Type = Type.GetType(e.Attributes["Type"].Value);
            if (!e.HasAttribute("Value"))
            {
                _Value = null;
            }
            else
            {
                string s = e.Attributes["Value"].Value;
                // Only string, int, Int64, double and bool are parsed; for any other type _Value
                // keeps whatever it held before.
                if (_Type == typeof(string))
                {
                    _Value = s;
                }
                else if (_Type == typeof(int))
                {
                    _Value = Int32.Parse(s);
                }
                else if (_Type == typeof(Int64))
                {
                    _Value = Int64.Parse(s);
                }
                else if (_Type == typeof(double))
                {
                    _Value = double.Parse(s);
                }
                else if (_Type == typeof(bool))
                {
                    _Value = bool.Parse(s);
                }
            }
            _Element = e;
        }

        public string Name 
        { 
            get 
            { 
                return _Name; 
            } 
        }

        public Type Type
        {
            get
            {
                return _Type;
            }
        }

        public int IntValue 
        { 
            get 
            { 
                // Unboxing throws when the value is absent or is of another type.
                return (int)Value; 
            } 
            set 
            { 
                Value = value; 
            } 
        }

        public string StringValue 
        { 
            get 
            { 
                // Returns null when there is no value.
                return (string)Value; 
            } 
            set 
            { 
                Value = value; 
            } 
        }

        public bool BoolValue 
        { 
            get 
            {
                // An absent value reads as false instead of throwing.
                if (!HasValue) return false;
                return (bool)Value; 
            } 
            set 
            { 
                Value = value; 
            } 
        }

        public bool HasValue
        {
            get
            {
                return _Value != null;
            }
        }

        /// <summary>
        /// Stored as the text "x,y,w,h", e.g. a Rectangle at (10,20) sized 300 by 200 gives
        /// "10,20,300,200". Text that is empty, does not have exactly four parts, or has a
        /// non-integer part reads as Rectangle.Empty.
        /// </summary>
        public Rectangle RectValue
        {
            get
            {
                string s = StringValue;
                if (string.IsNullOrEmpty(s))
                {
                    return Rectangle.Empty;
                }
                string[] items = s.Split(',');
                if (items.Length != 4)
                {
                    return Rectangle.Empty;
                }
                int x, y, w, h;
                if (!int.TryParse(items[0], out x) ||
                    !int.TryParse(items[1], out y) ||
                    !int.TryParse(items[2], out w) ||
                    !int.TryParse(items[3], out h))
                {
                    return Rectangle.Empty;
                }
                return new Rectangle(x, y, w, h);
            }
            set
            {
                string s = string.Format("{0},{1},{2},{3}", value.Left, value.Top, value.Width, value.Height);
                StringValue = s;
            }
        }
    }
}
