namespace Vintasoft.Imaging.Pdf.Tree
{
    public abstract partial class PdfTreeNodeBase
    {
        /// <summary>
        /// Returns the resources of this node (of a page, form or annotation appearance).
        /// </summary>
        internal PdfResources iqg()
        {
            return GetResources();
        }
    }
}
