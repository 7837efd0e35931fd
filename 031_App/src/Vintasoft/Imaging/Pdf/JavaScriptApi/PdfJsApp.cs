using System;
using System.Collections.Generic;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf.JavaScriptApi
{
    /// <summary>
    /// Reader application.
    /// </summary>
    public class PdfJsApp : PdfJsObject
    {

        #region Fields

        /// <summary>
        /// Fixed at construction and exposed to scripts as read-only properties.
        /// </summary>
        float viewerVersionValue;
        string viewerTypeValue;
        string viewerVariationValue;
        string platformValue;
        /// <summary>
        /// Wrappers of the documents currently in DocumentSet, in set order; rebuilt by
        /// UpdateDocuments.
        /// </summary>
        List<PdfJsDoc> baseObjects = new List<PdfJsDoc>();

        PdfActionExecutorBase actionExecutor;

        /// <summary>
        /// Starts with no child listeners; the host adds listeners so that opened documents get
        /// wrappers.
        /// </summary>
        CompositeObjectSetListener<PdfDocument> documentSet;

        /// <summary>
        /// Backing delegate for the UIAction event, updated without locks by the add and remove
        /// accessors.
        /// </summary>
        EventHandler<PdfJsUIActionEventArgs> uiAction;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfJsApp"/> class with default settings.
        /// </summary>
        public PdfJsApp()
            : this(8.0f, "IxbevelSoftWinPVN", "IxbevelSoftWinPVN", "WIN")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfJsApp"/> class.
        /// </summary>
        /// <param name="viewerVersion">The viewer version.</param>
        /// <param name="viewerType">The viewer type.</param>
        /// <param name="viewerVariation">The viewer variation.</param>
        /// <param name="platform">The platform.</param>
        public PdfJsApp(float viewerVersion, string viewerType, string viewerVariation, string platform)
        {
            this.viewerVersionValue = viewerVersion;
            this.viewerTypeValue = viewerType;
            this.viewerVariationValue = viewerVariation;
            this.platformValue = platform;

            // Subscribes before any documents exist, so every later change to the set refreshes
            // the wrappers.
            documentSet = new CompositeObjectSetListener<PdfDocument>(new IObjectSetListener<PdfDocument>[0]);
            documentSet.Changed += new EventHandler<ObjectSetListenerEventArgs<PdfDocument>>(documentSet_Changed);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the version of the viewer, if the viewer is Acrobat the version will be a win-32 version.
        /// </summary>
        public float viewerVersion
        {
            get
            {
                return viewerVersionValue;
            }
        }

        /// <summary>
        /// Gets the type of viewer.
        /// </summary>
        public string viewerType
        {
            get
            {
                return viewerTypeValue;
            }
        }

        /// <summary>
        /// Gets the variation of the viewer, typically Exchange, Reader, or Fullsuite.
        /// </summary>
        public string viewerVariation
        {
            get
            {
                return viewerVariationValue;
            }
        }

        /// <summary>
        /// Gets the "WIN", "MAC", or "UNIX" string, depending on the platform on which the viewer is running.
        /// </summary>
        public string platform
        {
            get
            {
                return platformValue;
            }
        }

        /// <summary>
        /// Gets an array of currently opened PDF document.
        /// </summary>
        /// <returns>An array of currently opened documents.</returns>
        public PdfJsArray<PdfJsDoc> activeDocs
        {
            get
            {
                // Returns a snapshot; later changes to the document set do not affect an array
                // already handed to a script.
                return new PdfJsArray<PdfJsDoc>(baseObjects.ToArray());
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

        /// <summary>
        /// Gets the document set.
        /// </summary>
        public CompositeObjectSetListener<PdfDocument> DocumentSet
        {
            get
            {
                return documentSet;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a locale specific string for the given key.
        /// </summary>
        /// <param name="resourceName">resource name.</param>
        /// <param name="key">key.</param>
        /// <returns>String corresponding to the key.</returns>
        public virtual string getString(string resourceName, string key)
        {
            // Only the exportDialog resource is known; any other resource or unknown key returns
            // the key unchanged.
            if (resourceName == "exportDialog")
            {
                switch (key)
                {
                    case "android":
                        return "Android";
                    case "csv":
                        return "Comma-separated values (.csv)";
                    case "excel":
                        return "Microsoft Excel Workbook (.xls)";
                    case "html":
                        return "Web Page 4.01 with svg/smil";
                    case "ipad":
                        return "Apple iPad";
                    case "serverLink":
                        return "Stream Anywhere&#64257; on demand service";
                    case "tiff":
                        return "Tagged Image File Format (.tiff)";
                    case "xml":
                        return "XML 1.0";
                    case "xlwindows":
                        return "Microsoft Excel 2007 or newer Workbook (.xlsx)";
                    default:
                        break;
                }
            }
            return key;
        }

        /// <summary>
        /// Causes a system defined sound to be played.
        /// </summary>
        /// <param name="nType">Type of the sound.
        /// 0 - default beep from OS;
        /// 1 - error;
        /// 2 - warning;
        /// 3 - question presented to the user;
        /// 4 - status message.</param>
        public virtual void beep([System.ComponentModel.DefaultValue(4)]int nType)
        {
        }

        /// <summary>
        /// Gets the PDF document.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <returns>
        /// The JavaScript API wrapper for PDF document
        /// or <b>null</b> if JavaScript API wrapper for specified PDF document not exists.
        /// </returns>
        public virtual PdfJsDoc GetDoc(PdfDocument document)
        {
            // Compares by reference; gives null for a document that is not in the document set.
            for (int i = 0; i < baseObjects.Count; i++)
            {
                if (baseObjects[i].Source == document)
                    return baseObjects[i];
            }
            return null;
        }

        /// <summary>
        /// Executes PDF document-level action.
        /// </summary>
        /// <param name="args">Action event arguments.</param>
        public void ExecuteAction(PdfTriggerEventArgs args)
        {
            // Without an executor, actions are neither run nor reported.
            if (ActionExecutor != null)
            {
                PdfAction action = args.Target.GetAction(args.ActionName);
                if (action != null)
                {
                    PdfTriggerEventArgs actionEventArgs;
                    // With a script event the event carries the trigger; otherwise the action name
                    // and the null event are passed on.
                    if (args.JsEvent != null)
                        actionEventArgs = new PdfTriggerEventArgs(args.Target, args.JsEvent);
                    else
                        actionEventArgs = new PdfTriggerEventArgs(args.Target, args.ActionName, args.JsEvent);
                    ActionExecutor.ExecuteActionSequence(action, actionEventArgs);
                }
                // Raised even when the target has no action for this trigger, so the executor
                // still sees the event.
                ActionExecutor.ExecuteJavaScriptApiEvent(args);
            }
        }

        /// <summary>
        /// Executes the UI action.
        /// </summary>
        /// <param name="args">The <see cref="PdfJsUIActionEventArgs"/> instance containing the event data.</param>
        public void DoUIAction(PdfJsUIActionEventArgs args)
        {
            OnUIAction(args);
        }

        /// <summary>
        /// Gets the focused page index.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <returns>
        /// Focused page index.
        /// </returns>
        public virtual int GetFocusedPageIndex(PdfJsDoc doc)
        {
            // Base implementation has no page focus; derived hosts override this and the matching
            // setter.
            return 0;
        }

        /// <summary>
        /// Sets the focused page index.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="pageIndex">The page index.</param>
        public virtual void SetFocusedPageIndex(PdfJsDoc doc, int pageIndex)
        {
            // Base implementation has no page focus, so there is nothing to move.
        }

        /// <summary>
        /// Prints the document; the base application has no printer and prints nothing (hosts override this).
        /// </summary>
        public virtual void PrintDoc(PdfJsDoc doc, bool bUI, int nStart, int nEnd, bool bSilent, bool bShrinkToFit, bool bPrintAsImage, bool bReverse, bool bAnnotations)
        {
        }

        /// <summary>
        /// Creates the JS document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The JS wrapper for PDF document.</returns>
        protected virtual PdfJsDoc CreateJsDoc(PdfDocument document)
        {
            return new PdfJsDoc(this, document);
        }

        /// <summary>
        /// Raises the <see cref="UIAction"/> event.
        /// </summary>
        /// <param name="e">The <see cref="PdfJsUIActionEventArgs"/> instance containing the event data.</param>
        protected virtual void OnUIAction(PdfJsUIActionEventArgs e)
        {
            if (uiAction != null)
                uiAction(this, e);
        }

        /// <summary>
        /// Handles the Changed event of the documentSet control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        void documentSet_Changed(object sender, ObjectSetListenerEventArgs<PdfDocument> e)
        {
            UpdateDocuments();
        }

        /// <summary>
        /// Updates the documents.
        /// </summary>
        void UpdateDocuments()
        {
            List<PdfDocument> documents = new List<PdfDocument>();
            // The set is copied first so the wrapper list is built from one consistent view.
            foreach (PdfDocument doc in documentSet)
            {
                documents.Add(doc);
            }

            List<PdfJsDoc> newBaseObjects = new List<PdfJsDoc>();

            for (int i = 0; i < documents.Count; i++)
            {
                bool create = true;
                // An existing wrapper is kept for a document that is still open, which preserves
                // its field and annotation caches.
                for (int j = 0; j < baseObjects.Count; j++)
                {
                    if (baseObjects[j].Source == documents[i])
                    {
                        newBaseObjects.Add(baseObjects[j]);
                        create = false;
                        break;
                    }
                }
                if (create)
                {
                    PdfJsDoc jsDoc = CreateJsDoc(documents[i]);
                    newBaseObjects.Add(jsDoc);
                }
            }

            // Wrappers of documents no longer in the set are dropped.
            baseObjects = newBaseObjects;
        }

        #endregion



        #region Events

        /// <summary>
        /// Occurs when UI action is occurred.
        /// </summary>
        public event EventHandler<PdfJsUIActionEventArgs> UIAction
        {
            add
            {
                EventHandler<PdfJsUIActionEventArgs> eh = uiAction;
                EventHandler<PdfJsUIActionEventArgs> newhldr;
                // Retries the combine until no other thread has changed the delegate in between,
                // so concurrent subscriptions are not lost.
                do
                {
                    eh = uiAction;
                    EventHandler<PdfJsUIActionEventArgs> neweh = (EventHandler<PdfJsUIActionEventArgs>)Delegate.Combine(eh, value);
                    newhldr = System.Threading.Interlocked.CompareExchange<EventHandler<PdfJsUIActionEventArgs>>(ref uiAction, neweh, eh);
                }
                while (newhldr != eh);
            }
            remove
            {
                EventHandler<PdfJsUIActionEventArgs> eh = uiAction;
                EventHandler<PdfJsUIActionEventArgs> newhldr;
                // Same retry loop as add, so concurrent unsubscriptions are not lost.
                do
                {
                    eh = uiAction;
                    EventHandler<PdfJsUIActionEventArgs> neweh = (EventHandler<PdfJsUIActionEventArgs>)Delegate.Remove(eh, value);
                    newhldr = System.Threading.Interlocked.CompareExchange<EventHandler<PdfJsUIActionEventArgs>>(ref uiAction, neweh, eh);
                }
                while (newhldr != eh);
            }
        }

        #endregion


    }
}
