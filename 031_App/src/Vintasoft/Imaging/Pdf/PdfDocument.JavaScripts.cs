using System.Collections.Generic;

using App.Text;
using PdfObjectFactories;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf
{
    public partial class PdfDocument
    {
        /// <summary>
        /// Gets a value indicating whether the document has a document information dictionary (Info).
        /// </summary>
        public bool HasDocumentInformation
        {
            get { return PdfBasicObject.Extract(_trailer["Info"]) is PdfDictionary; }
        }

        /// <summary>
        /// Gets the document-level JavaScript actions by name (the JavaScript name tree of the
        /// catalog's Names), or null when the document has none.
        /// </summary>
        public Dictionary<string, PdfJavaScriptAction> JavaScripts
        {
            get
            {
                if (Catalog.Names == null || Catalog.Names.JavaScript == null)
                    return null;
                Dictionary<string, PdfJavaScriptAction> result = new Dictionary<string, PdfJavaScriptAction>();
                AddJavaScripts(Catalog.Names.JavaScript, result);
                return result;
            }
        }

        void AddJavaScripts(NameTreeNode node, Dictionary<string, PdfJavaScriptAction> result)
        {
            if (node.Names != null)
            {
                foreach (KeyValuePair<string, PdfBasicObject> entry in node.Names)
                {
                    // The values of this name tree are JavaScript actions (ISO 32000-1, 7.7.4).
                    PdfJavaScriptAction action = ActionFactory.CreateAction(this, entry.Value, node) as PdfJavaScriptAction;
                    if (action != null)
                        result[entry.Key] = action;
                }
            }
            else if (node.Kids != null)
            {
                foreach (NameTreeNode kid in node.Kids)
                    AddJavaScripts(kid, result);
            }
        }
    }
}
