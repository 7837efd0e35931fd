using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public abstract partial class PdfTreeNodeBase
    {
        /// <summary>
        /// Sets the entry to the object of a tree node (indirect when the node is an indirect object);
        /// null removes the entry.
        /// </summary>
        internal void SetPropertyValue(string key, PdfTreeNodeBase value)
        {
            GetDictionary()[key] = value == null ? null : value.BasicObject;
        }
    }
}
