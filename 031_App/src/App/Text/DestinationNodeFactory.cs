using System.Linq;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    /// <summary>
    /// Builds destination nodes for a tree node list; the parent argument is ignored, so the
    /// resulting destination does not know which node holds it.
    /// </summary>
    class DestinationNodeFactory : TreeNodeFactory
    {
        
        /// <summary>
        /// Returns an object created from PDF dictionary.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="dictionary">PDF dictionary.</param>
        /// <param name="parent">Node's parent.</param>
        /// <returns>An object created from PDF dictionary.</returns>
        internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject dictionary, PdfTreeNodeBase parent)
        {
            // The concrete destination class is chosen by PdfDestinationBase.Create from the
            // content of the basic object.
            return PdfDestinationBase.Create(document, dictionary);
        }
    }
}
