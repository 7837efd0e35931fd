namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// Base class of the PDF numeric objects.
    /// </summary>
    public abstract class PdfNumber : PdfBasicObject
    {
        /// <summary>
        /// Gets the value as a double.
        /// </summary>
        public abstract double ValueAsDouble { get; }

        /// <summary>
        /// Gets the value as a float.
        /// </summary>
        public float ValueAsFloat
        {
            get { return (float)ValueAsDouble; }
        }

        /// <summary>
        /// Gets the value as a float.
        /// </summary>
        public float Number
        {
            get { return (float)ValueAsDouble; }
        }

        /// <summary>
        /// Gets the value as an integer (rounded).
        /// </summary>
        public int ValueAsInt
        {
            get { return (int)System.Math.Round(ValueAsDouble); }
        }
    }
}
