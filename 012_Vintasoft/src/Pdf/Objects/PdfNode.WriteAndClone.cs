namespace Pdf.Objects
{
    internal abstract partial class PdfNode
    {
        /// <summary>
        /// Writes the node in its text form; nodes with their own syntax override this.
        /// </summary>
        internal virtual void Write(Pdf.Parsing.PdfSource source)
        {
            source.WriteText(this.ToString());
        }

        /// <summary>
        /// A shallow copy, so the copy can be stored under another parent.
        /// </summary>
        internal PdfNode Clone()
        {
            PdfNode node = (PdfNode)this.MemberwiseClone();
            node.parent = null;
            return node;
        }
    }
}
