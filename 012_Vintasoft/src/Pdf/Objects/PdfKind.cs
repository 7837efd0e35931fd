namespace Pdf.Objects
{
    /// <summary>
    /// The kind of a PDF object node.
    /// </summary>
    internal enum PdfKind
    {
        Null,
        Boolean,
        Integer,
        Float,
        String,
        Name,
        Array,
        Dictonary,
        Stream,
        Reference,
        Object
    }
}
