using System;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// The interactive form of the document.
    /// </summary>
    public partial class PdfDocument
    {
        PdfDocumentInteractiveForm _interactiveForm;

        PdfXfaData _xfaData;

        /// <summary>
        /// Gets or sets the interactive form of the document (the catalog's AcroForm), or null.
        /// </summary>
        public PdfDocumentInteractiveForm InteractiveForm
        {
            get
            {
                PdfDictionary catalog = Catalog.GetDictionary();
                if (!(catalog.Get("AcroForm") is PdfDictionary))
                    return null;
                if (_interactiveForm == null || _interactiveForm.GetDictionary() != catalog.Get("AcroForm"))
                    _interactiveForm = new PdfDocumentInteractiveForm(this, catalog["AcroForm"]);
                return _interactiveForm;
            }
            set
            {
                _interactiveForm = value;
                Catalog.GetDictionary()["AcroForm"] = value == null ? null : value.BasicObject;
            }
        }

        /// <summary>
        /// Gets the XFA data the document keeps for the export of its form data.
        /// </summary>
        internal PdfXfaData XfaData
        {
            get
            {
                if (_xfaData == null)
                    _xfaData = new PdfXfaData();
                return _xfaData;
            }
        }

        /// <summary>
        /// Returns the tree node made for the object a reference names when it is of the type the key names.
        /// </summary>
        internal bool TryGetTreeNode(Type key, PdfIndirectReference reference, out PdfTreeNodeBase treeNode)
        {
            return TryGetTreeNode(reference, out treeNode) && key.IsInstanceOfType(treeNode);
        }
    }
}
