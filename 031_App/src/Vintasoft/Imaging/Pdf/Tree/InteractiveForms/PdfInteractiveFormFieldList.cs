using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A list of interactive form fields kept in a PDF array (Fields, Kids, CO, a form action's Fields).
    /// </summary>
    public class PdfInteractiveFormFieldList : PdfTreeNodeList<PdfInteractiveFormField>
    {

        #region Nested types

        sealed class FieldNodeFactory : TreeNodeFactory
        {
            readonly bool _searchByFullName;

            internal FieldNodeFactory(bool searchByFullName)
            {
                _searchByFullName = searchByFullName;
            }

            internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parent)
            {
                return new PdfObjectFactories.FormFieldFactory(_searchByFullName).CreateNode(document, basicObject, parent);
            }
        }

        #endregion



        #region Fields

        PdfArray _array;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new empty list, not yet stored in a dictionary.
        /// </summary>
        public PdfInteractiveFormFieldList(PdfDocument document)
            : this(document, new PdfArray(document), null)
        {
        }

        internal PdfInteractiveFormFieldList(PdfDocument document, PdfBasicObject array, PdfTreeNodeBase parent)
            : this(document, array, parent, false)
        {
        }

        /// <summary>
        /// Initializes a list whose text-string items are the full names of fields of the form (a form action's Fields).
        /// </summary>
        internal PdfInteractiveFormFieldList(PdfDocument document, PdfBasicObject array, PdfTreeNodeBase parent, bool searchByFullName)
            : base(document, array, parent, new FieldNodeFactory(searchByFullName))
        {
            _array = PdfBasicObject.Extract(array) as PdfArray;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the array of the list (null when the list was made for a missing array).
        /// </summary>
        internal PdfArray Array
        {
            get { return _array; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Adds fields to the list.
        /// </summary>
        public void AddRange(IEnumerable<PdfInteractiveFormField> fields)
        {
            foreach (PdfInteractiveFormField field in fields)
                Add(field);
        }

        /// <summary>
        /// Returns the field node of an object: the node already made for an indirect object, else a
        /// new node of the class the field type and flags call for.
        /// </summary>
        internal static PdfInteractiveFormField CreateField(PdfDocument document, PdfBasicObject basicObject)
        {
            return (PdfInteractiveFormField)new PdfObjectFactories.FormFieldFactory(false).CreateNode(document, basicObject, null);
        }

        #endregion

    }
}
