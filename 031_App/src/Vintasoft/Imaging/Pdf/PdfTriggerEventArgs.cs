using System;

using Vintasoft.Imaging.Pdf.JavaScriptApi;
using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// The arguments of PDF event.
    /// </summary>
    public class PdfTriggerEventArgs : EventArgs
    {
        #region Fields

        string _actionName;

        PdfTreeNodeBase _target;

        PdfJsEvent _jsEvent;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTriggerEventArgs"/> class.
        /// </summary>
        /// <param name="target">The event target.</param>
        /// <param name="jsEvent">The JavaScript event.</param>
        public PdfTriggerEventArgs(PdfTreeNodeBase target, PdfJsEvent jsEvent)
        {
            _target = target;
            _jsEvent = jsEvent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTriggerEventArgs"/> class.
        /// </summary>
        /// <param name="target">The event target.</param>
        /// <param name="actionName">The action name.</param>
        /// <param name="jsEvent">The JavaScript event.</param>
        public PdfTriggerEventArgs(PdfTreeNodeBase target, string actionName, PdfJsEvent jsEvent)
        {
            _target = target;
            _actionName = actionName;
            _jsEvent = jsEvent;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the PDF action name.
        /// </summary>
        public string ActionName
        {
            get
            {
                // An explicit action name takes precedence over the JavaScript event name.
                if (_actionName != null)
                    return _actionName;

                // Falls back to the JavaScript event name when no action name is given; the result
                // stays null if neither is set.
                if (JsEvent != null)
                    return JsEvent.name;

                return _actionName;
            }
        }

        /// <summary>
        /// Gets the event source.
        /// </summary>
        public PdfTreeNodeBase Target
        {
            get
            {
                return _target;
            }
        }

        /// <summary>
        /// Returns the JavaScript event.
        /// </summary>
        public PdfJsEvent JsEvent
        {
            get
            {
                return _jsEvent;
            }
        }

        #endregion

    }
}
