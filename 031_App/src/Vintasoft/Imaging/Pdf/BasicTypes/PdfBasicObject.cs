using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// Base class of the PDF basic objects (ISO 32000-1, 7.3).
    /// </summary>
    public abstract class PdfBasicObject
    {
        PdfDocument _document;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBasicObject"/> class.
        /// </summary>
        protected PdfBasicObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBasicObject"/> class.
        /// </summary>
        protected PdfBasicObject(PdfDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Gets the document this object belongs to.
        /// </summary>
        public PdfDocument Document
        {
            get { return _document; }
            internal set { _document = value; }
        }

        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        public abstract PdfBasicObjectType ObjectType { get; }

        /// <summary>
        /// Returns the direct object: indirect references are followed to the object they name.
        /// </summary>
        public static PdfBasicObject Extract(PdfBasicObject basicObject)
        {
            int depth = 0;
            while (basicObject is PdfIndirectReference && depth++ < 32)
            {
                PdfIndirectReference reference = (PdfIndirectReference)basicObject;
                PdfIndirectObject indirectObject = PdfIndirectObject.GetByReference(reference);
                basicObject = indirectObject == null ? PdfNull.Null : indirectObject.Value;
            }
            if (basicObject is PdfIndirectObject)
                return ((PdfIndirectObject)basicObject).Value;
            return basicObject;
        }

        /// <summary>
        /// Reads the value of this object from the parser; the parser stands after the object's
        /// first token. Returns false when the bytes do not hold this kind of object.
        /// </summary>
        internal virtual bool ReadFrom(PdfObjectParser parser)
        {
            return false;
        }

        /// <summary>
        /// Returns the numbers of this object (an array, references followed) as floats; null for no array.
        /// </summary>
        internal float[] ToFloatArray()
        {
            PdfArray array = Extract(this) as PdfArray;
            return array == null ? null : array.GetFloats();
        }

        /// <summary>
        /// Writes this object in PDF syntax.
        /// </summary>
        internal abstract void Write(PdfObjectWriter writer);

        /// <summary>
        /// Returns a string that represents this object in PDF syntax.
        /// </summary>
        public override string ToString()
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                PdfObjectWriter writer = new PdfObjectWriter(stream, null);
                Write(writer);
                return PdfObjectWriter.Latin1.GetString(stream.ToArray());
            }
        }
    }
}
