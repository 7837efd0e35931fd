using System.Collections.Generic;
using System.Drawing;

using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The PDF array object (ISO 32000-1, 7.3.6).
    /// </summary>
    public sealed partial class PdfArray : PdfBasicObject
    {
        List<PdfBasicObject> _items = new List<PdfBasicObject>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfArray"/> class.
        /// </summary>
        public PdfArray()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfArray"/> class.
        /// </summary>
        public PdfArray(PdfDocument document)
            : base(document)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfArray"/> class with items.
        /// </summary>
        public PdfArray(PdfDocument document, params PdfBasicObject[] items)
            : base(document)
        {
            _items.AddRange(items);
        }

        /// <summary>
        /// Gets the item count.
        /// </summary>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// Gets or sets the item (as stored: references are not followed).
        /// </summary>
        public PdfBasicObject this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        public override PdfBasicObjectType ObjectType
        {
            get { return PdfBasicObjectType.Array; }
        }

        /// <summary>
        /// Adds an item.
        /// </summary>
        public void Add(PdfBasicObject item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Inserts an item.
        /// </summary>
        public void Insert(int index, PdfBasicObject item)
        {
            _items.Insert(index, item);
        }

        /// <summary>
        /// Removes the item at the index.
        /// </summary>
        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        /// <summary>
        /// Returns the index of an item, or -1.
        /// </summary>
        public int IndexOf(PdfBasicObject item)
        {
            for (int i = 0; i < _items.Count; i++)
                if (_items[i] == item || (item is PdfIndirectReference && item.Equals(_items[i])))
                    return i;
            return -1;
        }

        /// <summary>
        /// Returns the item with references followed.
        /// </summary>
        public PdfBasicObject Get(int index)
        {
            return Extract(_items[index]);
        }

        /// <summary>
        /// Returns the item as a dictionary (references followed), or null.
        /// </summary>
        public PdfDictionary GetDictionary(int index)
        {
            return Get(index) as PdfDictionary;
        }

        /// <summary>
        /// Returns the item as a name value, or null.
        /// </summary>
        public string GetName(int index)
        {
            PdfName name = Get(index) as PdfName;
            return name == null ? null : name.Value;
        }

        /// <summary>
        /// Returns the item as a float (0 when it is no number).
        /// </summary>
        public float GetFloat(int index)
        {
            PdfNumber number = Get(index) as PdfNumber;
            return number == null ? 0 : number.ValueAsFloat;
        }

        /// <summary>
        /// Returns the numbers of this array as floats.
        /// </summary>
        internal float[] GetFloats()
        {
            float[] result = new float[_items.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = GetFloat(i);
            return result;
        }

        /// <summary>
        /// Returns the numbers of this array as points (x y pairs).
        /// </summary>
        internal PointF[] GetPoints()
        {
            PointF[] result = new PointF[_items.Count / 2];
            for (int i = 0; i < result.Length; i++)
                result[i] = new PointF(GetFloat(2 * i), GetFloat(2 * i + 1));
            return result;
        }

        /// <summary>
        /// Creates an array of real numbers.
        /// </summary>
        public static PdfArray GetPdfArray(float[] values)
        {
            PdfArray result = new PdfArray();
            foreach (float value in values)
                result.Add(CreateNumber(value));
            return result;
        }

        /// <summary>
        /// Creates an array of numbers from points (x y pairs).
        /// </summary>
        public static PdfArray Create(PointF[] points)
        {
            PdfArray result = new PdfArray();
            foreach (PointF point in points)
            {
                result.Add(CreateNumber(point.X));
                result.Add(CreateNumber(point.Y));
            }
            return result;
        }

        /// <summary>
        /// Creates an array of text strings.
        /// </summary>
        public static PdfArray Create(string[] values)
        {
            PdfArray result = new PdfArray();
            foreach (string value in values)
                result.Add(new PdfString(value));
            return result;
        }

        /// <summary>
        /// Creates an array holding the four numbers of a rectangle (llx lly urx ury).
        /// </summary>
        public static PdfArray Create(RectangleF rect)
        {
            return GetPdfArray(new float[] { rect.Left, rect.Top, rect.Right, rect.Bottom });
        }

        /// <summary>
        /// Returns the rectangle given by four numbers, normalized.
        /// </summary>
        public RectangleF ToRectangle()
        {
            if (_items.Count < 4)
                return RectangleF.Empty;
            float x1 = GetFloat(0), y1 = GetFloat(1), x2 = GetFloat(2), y2 = GetFloat(3);
            return RectangleF.FromLTRB(System.Math.Min(x1, x2), System.Math.Min(y1, y2), System.Math.Max(x1, x2), System.Math.Max(y1, y2));
        }

        /// <summary>
        /// Returns an integer or real number object for a value.
        /// </summary>
        internal static PdfNumber CreateNumber(double value)
        {
            if (value == System.Math.Floor(value) && System.Math.Abs(value) < int.MaxValue)
                return new PdfIntegerNumber((long)value);
            return new PdfRealNumber(value);
        }

        internal override bool ReadFrom(PdfObjectParser parser)
        {
            if (parser.LastToken != "[")
                return false;
            _items.Clear();
            Document = parser.Document;
            while (true)
            {
                PdfBasicObject item = parser.ReadValue(true);
                if (item == null)
                    return parser.LastToken == "]";
                _items.Add(item);
            }
        }

        internal override void Write(PdfObjectWriter writer)
        {
            writer.WriteToken("[");
            foreach (PdfBasicObject item in _items)
                (item ?? PdfNull.Null).Write(writer);
            writer.WriteToken("]");
        }

        /// <summary>
        /// Returns the items.
        /// </summary>
        internal List<PdfBasicObject> Items
        {
            get { return _items; }
        }
    }
}
