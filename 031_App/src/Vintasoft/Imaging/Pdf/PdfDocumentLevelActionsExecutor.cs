using Vintasoft.Imaging.Pdf.JavaScriptApi;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Defines a basic functionality of a PDF document-level actions executor.
    /// </summary>
    public class PdfDocumentLevelActionsExecutor
    {

        #region Fields

        PdfJsApp jsApp;

        IObjectSetListener<PdfDocument> documentSet;

        PdfActionExecutorBase actionExecutor;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentLevelActionsExecutor"/> class.
        /// </summary>
        /// <param name="jsApp">The PDF JavaScript API application.</param>
        public PdfDocumentLevelActionsExecutor(PdfJsApp jsApp)
            : this(jsApp.DocumentSet)
        {
            // Set after the chained constructor, so the document set is subscribed before jsApp is
            // known.
            this.jsApp = jsApp;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentLevelActionsExecutor"/> class.
        /// </summary>
        /// <param name="documentSet">The PDF document set.</param>
        public PdfDocumentLevelActionsExecutor(IObjectSetListener<PdfDocument> documentSet)
        {
            DocumentSet = documentSet;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the document set.
        /// </summary>
        public IObjectSetListener<PdfDocument> DocumentSet
        {
            get
            {
                return documentSet;
            }
            set
            {
                // Detaches from the previous set first, so a replaced set no longer triggers open
                // and close handling.
                if (documentSet != null)
                    documentSet.Changed -= new System.EventHandler<ObjectSetListenerEventArgs<PdfDocument>>(documentSet_Changed);
                documentSet = value;
                if (documentSet != null)
                    documentSet.Changed += new System.EventHandler<ObjectSetListenerEventArgs<PdfDocument>>(documentSet_Changed);
            }
        }

        /// <summary>
        /// Gets or sets the PDF actions executor.
        /// </summary>
        public PdfActionExecutorBase ActionExecutor
        {
            get
            {
                return actionExecutor;
            }
            set
            {
                actionExecutor = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Called when document is opened.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        protected virtual void OnDocumentOpened(PdfDocument document)
        {
            // Document-level scripts run only when a JavaScript application is attached and the
            // document defines any.
            if (jsApp != null && document.JavaScripts != null)
            {
                // execute javascripts
                foreach (PdfJavaScriptAction javaScript in document.JavaScripts.Values)
                {
                    // Document scripts have no trigger target and get an undefined event whose
                    // target is the document wrapper.
                    PdfTriggerEventArgs e = new PdfTriggerEventArgs(
                        null,
                        PdfJsEvent.CreateUndefinedEventObject(jsApp.GetDoc(document)));
                    // ActionExecutor must be set before documents are opened when scripts are
                    // present.
                    ActionExecutor.ExecuteActionSequence(javaScript, e);
                }
            }
        }

        /// <summary>
        /// Called when document is closed.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        protected virtual void OnDocumentClosed(PdfDocument document)
        {
        }

        void documentSet_Changed(object sender, ObjectSetListenerEventArgs<PdfDocument> e)
        {
            // Opened documents are handled before closed ones within a single change.
            if (e.NewElements != null)
            {
                foreach (PdfDocument document in e.NewElements)
                    OnDocumentOpened(document);
            }
            if (e.RemovedElements != null)
            {
                foreach (PdfDocument document in e.RemovedElements)
                    OnDocumentClosed(document);
            }
        }

        #endregion

    }
}
