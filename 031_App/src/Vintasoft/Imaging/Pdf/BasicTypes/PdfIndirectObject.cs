using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The PDF indirect object ("n g obj ... endobj", ISO 32000-1, 7.3.10).
    /// </summary>
    public sealed class PdfIndirectObject : PdfBasicObject
    {
        int _objectNumber;

        int _generation;

        PdfBasicObject _value;

        internal bool IsLoaded;

        internal bool IsChanged;

        internal PdfIndirectObject(PdfDocument document, int objectNumber, int generation, PdfBasicObject value)
            : base(document)
        {
            _objectNumber = objectNumber;
            _generation = generation;
            _value = value;
            IsLoaded = value != null;
        }

        /// <summary>
        /// Gets the object number.
        /// </summary>
        public int ObjectNumber
        {
            get { return _objectNumber; }
        }

        /// <summary>
        /// Gets the generation number.
        /// </summary>
        public int GenerationNumber
        {
            get { return _generation; }
        }

        /// <summary>
        /// Gets or sets the direct object held by this indirect object.
        /// </summary>
        public PdfBasicObject Value
        {
            get
            {
                if (!IsLoaded && Document != null)
                    Document.LoadIndirectObject(this);
                return _value;
            }
            set
            {
                _value = value;
                IsLoaded = true;
                IsChanged = true;
            }
        }

        internal void SetLoadedValue(PdfBasicObject value)
        {
            _value = value;
            IsLoaded = true;
        }

        /// <summary>
        /// Gets a reference to this object.
        /// </summary>
        public PdfIndirectReference Reference
        {
            get { return new PdfIndirectReference(Document, _objectNumber, _generation); }
        }

        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        public override PdfBasicObjectType ObjectType
        {
            get { return PdfBasicObjectType.IndirectObject; }
        }

        /// <summary>
        /// Returns the indirect object a reference names.
        /// </summary>
        public static PdfIndirectObject GetByReference(PdfIndirectReference reference)
        {
            if (reference == null || reference.Document == null)
                return null;
            return reference.Document.GetIndirectObject(reference);
        }

        /// <summary>
        /// Returns the value as a dictionary.
        /// </summary>
        internal PdfDictionary GetValueAsDictionary()
        {
            return Value as PdfDictionary;
        }

        internal override void Write(PdfObjectWriter writer)
        {
            Reference.Write(writer);
        }
    }
}
