namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// Specifies available types of PDF basic objects (ISO 32000-1, 7.3).
    /// </summary>
    public enum PdfBasicObjectType
    {
        /// <summary>The null object.</summary>
        Null,
        /// <summary>Boolean.</summary>
        Boolean,
        /// <summary>Integer number.</summary>
        IntegerNumber,
        /// <summary>Real number.</summary>
        RealNumber,
        /// <summary>String.</summary>
        String,
        /// <summary>Name.</summary>
        Name,
        /// <summary>Array.</summary>
        Array,
        /// <summary>Dictionary.</summary>
        Dictionary,
        /// <summary>Stream.</summary>
        Stream,
        /// <summary>Indirect reference.</summary>
        IndirectReference,
        /// <summary>Indirect object.</summary>
        IndirectObject
    }
}
