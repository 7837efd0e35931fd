using System;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Describes the font of an annotation text.
    /// </summary>
    [Serializable]
    public class AnnotationFont : ICloneable
    {

        #region Fields

        string _familyName;
        float _size;
        bool _bold;
        bool _italic;
        bool _strikeout;
        bool _underline;
        AnnotationFontUnit _unit;
        byte _charSet;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationFont"/> class (regular, in points).
        /// </summary>
        public AnnotationFont(string familyName, float size)
            : this(familyName, size, false, false, false, false, AnnotationFontUnit.Point, 1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationFont"/> class.
        /// </summary>
        public AnnotationFont(string familyName, float size, bool bold, bool italic, bool strikeout, bool underline, AnnotationFontUnit unit, byte charSet)
        {
            _familyName = familyName;
            _size = size;
            _bold = bold;
            _italic = italic;
            _strikeout = strikeout;
            _underline = underline;
            _unit = unit;
            _charSet = charSet;
        }

        #endregion



        #region Properties

        /// <summary>Gets the font family name.</summary>
        public string FamilyName
        {
            get { return _familyName; }
        }

        /// <summary>Gets the font size, in <see cref="Unit"/>.</summary>
        public float Size
        {
            get { return _size; }
        }

        /// <summary>Gets a value indicating whether the font is bold.</summary>
        public bool Bold
        {
            get { return _bold; }
        }

        /// <summary>Gets a value indicating whether the font is italic.</summary>
        public bool Italic
        {
            get { return _italic; }
        }

        /// <summary>Gets a value indicating whether the font is struck out.</summary>
        public bool Strikeout
        {
            get { return _strikeout; }
        }

        /// <summary>Gets a value indicating whether the font is underlined.</summary>
        public bool Underline
        {
            get { return _underline; }
        }

        /// <summary>Gets the unit of <see cref="Size"/>.</summary>
        public AnnotationFontUnit Unit
        {
            get { return _unit; }
        }

        /// <summary>Gets the GDI character set.</summary>
        public byte CharSet
        {
            get { return _charSet; }
        }

        #endregion



        /// <summary>Creates a copy of the font.</summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

    }
}
