using System.Collections.Generic;

using PdfObjectFactories;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// An action (ISO 32000-1, 12.6): a dictionary whose S entry names its type; Next names the
    /// actions that follow it.
    /// </summary>
    public class PdfAction : PdfTreeNodeBase
    {

        #region Constructors

        internal PdfAction(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Initializes a new action of a type, held by a new indirect object.
        /// </summary>
        protected PdfAction(PdfDocument document, PdfActionType actionType)
            : base(document, null, "Action", new PdfDictionary(document))
        {
            GetDictionary().SetName("S", actionType.ToString());
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the actions that follow this action (Next: one action or an array of them), or null.
        /// </summary>
        public IList<PdfAction> NextActions
        {
            get
            {
                PdfBasicObject next = GetDictionary()["Next"];
                PdfBasicObject value = PdfBasicObject.Extract(next);
                List<PdfAction> actions = new List<PdfAction>();
                if (value is PdfDictionary)
                {
                    actions.Add(ActionFactory.CreateAction(Document, next, this));
                }
                else if (value is PdfArray)
                {
                    PdfArray array = (PdfArray)value;
                    for (int i = 0; i < array.Count; i++)
                        if (PdfBasicObject.Extract(array[i]) is PdfDictionary)
                            actions.Add(ActionFactory.CreateAction(Document, array[i], this));
                }
                else
                {
                    return null;
                }
                return actions;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Executes the action; an action that this library cannot carry out by itself returns false.
        /// </summary>
        /// <returns><b>True</b> if the action is executed, <b>false</b> otherwise.</returns>
        public virtual bool Execute()
        {
            return false;
        }

        #endregion

    }
}
