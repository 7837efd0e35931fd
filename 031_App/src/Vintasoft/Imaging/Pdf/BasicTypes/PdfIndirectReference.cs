using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The PDF indirect reference ("n g R", ISO 32000-1, 7.3.10).
    /// </summary>
    public sealed class PdfIndirectReference : PdfBasicObject
    {
        int _objectNumber;

        int _generation;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfIndirectReference"/> class.
        /// </summary>
        public PdfIndirectReference(PdfDocument document, int objectNumber, int generation)
            : base(document)
        {
            _objectNumber = objectNumber;
            _generation = generation;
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
        /// Gets the type of this object.
        /// </summary>
        public override PdfBasicObjectType ObjectType
        {
            get { return PdfBasicObjectType.IndirectReference; }
        }

        internal override void Write(PdfObjectWriter writer)
        {
            int number = _objectNumber;
            int generation = _generation;
            if (writer.ObjectNumberMap != null)
            {
                PdfIndirectObject target = Document == null ? null : Document.GetIndirectObject(this);
                int mapped;
                if (target != null && writer.ObjectNumberMap.TryGetValue(target, out mapped))
                {
                    number = mapped;
                    generation = 0;
                }
            }
            writer.WriteToken(number.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteToken(generation.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteToken("R");
        }

        /// <summary>
        /// Determines whether this reference names the same object as another.
        /// </summary>
        public override bool Equals(object obj)
        {
            PdfIndirectReference other = obj as PdfIndirectReference;
            return other != null && other._objectNumber == _objectNumber && other._generation == _generation && other.Document == Document;
        }

        /// <summary>
        /// Returns a hash code for this reference.
        /// </summary>
        public override int GetHashCode()
        {
            return _objectNumber * 31 + _generation;
        }
    }
}
