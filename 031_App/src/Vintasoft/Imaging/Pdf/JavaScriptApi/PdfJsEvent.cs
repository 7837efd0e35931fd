using System;

namespace Vintasoft.Imaging.Pdf.JavaScriptApi
{
    /// <summary>
    /// Event object which is passed to script contexts in <see cref="Vintasoft.Imaging.Pdf.Tree.PdfJavaScriptAction"/> objects.
    /// </summary>
    public class PdfJsEvent : PdfJsObject
    {

        #region Fields

        bool willCommitValue;
        int commitKeyValue;
        string targetNameValue;
        PdfJsObject targetObject;
        string eventName;
        string eventType;
        /// <summary>
        /// Events start as accepted; a script rejects a change by setting Accepted to false.
        /// </summary>
        bool accepted = true;
        string changeValue;
        object changeExValue;
        object fieldValue;
        int selStartValue;
        int selEndValue;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfJsEvent"/> class.
        /// </summary>
        /// <param name="type">The type of the event.</param>
        /// <param name="name">The name of the event.</param>
        /// <param name="target">The target of the event.</param>
        protected PdfJsEvent(string type, string name, PdfJsObject target)
        {
            this.eventType = type;
            this.eventName = name;
            this.targetObject = target;
        }

        #endregion



        #region Properties

        /// <summary>
        /// If <b>true</b> indicates that a keystroke event
        /// should take effect. Only documented for keystroke scripts.
        /// </summary>
        /// <value><b>true</b> if commit should take effect after this event; otherwise, <b>false</b>.</value>
        public bool willCommit
        {
            get
            {
                return willCommitValue;
            }
        }

        /// <summary>
        /// The key pressed. The Unicode value of the key.
        /// 0 if it is not a character key (such as an arrow key) or a commit on blur or enter.
        /// Present for all but format events.
        /// </summary>
        /// <value>The key pressed or commit key.</value>
        public int commitKey
        {
            get
            {
                return commitKeyValue;
            }
            set
            {
                commitKeyValue = value;
            }
        }

        /// <summary>
        /// The name of the target of the event.
        /// </summary>
        /// <value>The name of the target of the event.</value>
        public string targetName
        {
            get
            {
                return targetNameValue;
            }
        }

        /// <summary>
        /// The target associated with the event.
        /// </summary>
        /// <value>The target associated with the event.</value>
        public PdfJsObject target
        {
            get
            {
                return targetObject;
            }
        }

        /// <summary>
        /// The name of the field.
        /// </summary>
        public string name
        {
            get
            {
                return eventName;
            }
        }

        /// <summary>
        /// The type of the event.
        /// </summary>
        /// <value>The type of the event.</value>
        public string type
        {
            get
            {
                return eventType;
            }
        }

        /// <summary>
        /// Controls if the event is canceled. For example,
        /// if an invalid value is entered in the field, The script can set this property to <b>false</b> to indicate
        /// that the value is invalid and the application must reject the value change.
        /// </summary>
        public bool Accepted
        {
            get
            {
                return accepted;
            }
            set
            {
                accepted = value;
            }
        }

        /// <summary>
        /// String containing the change that would be applied in the form field.
        /// Only modifiable for keystroke events.
        /// 
        /// The change to the neighbouring text can be calculated like this:
        /// "The accumulated value which will be in the field will be: oField.value.substring(0,Math.min(event.selStart,event.selEnd)) + event.change + oField.value.substring(Math.max(event.selStart,event.selEnd));"
        /// </summary>
        public string change
        {
            get
            {
                return changeValue;
            }
            set
            {
                changeValue = value;
            }
        }

        /// <summary>
        /// Text that is replaced by change. This is new text that is inserted as a result of the user action.
        /// Read-only.
        /// </summary>
        /// <value>Text that is replaced by change.</value>
        public object changeEx
        {
            get
            {
                return changeExValue;
            }
        }

        /// <summary>
        /// Modifiable. The current value of the field,
        /// not yet committed, or for validate events,
        /// the value to which the field is about to be
        /// set. To prevent the field from receiving the
        /// value and the value from being committed, rc
        /// may be set to false.
        /// </summary>
        /// <value>Value of the target object.</value>
        public object value
        {
            get
            {
                PdfJsField jsField = target as PdfJsField;
                // For a multi-select list box holding several selected values, scripts see an
                // empty string and cannot set the value.
                if (jsField != null && jsField.multipleSelection && jsField.type == "ListBox" && jsField.value is string[])
                    return "";
                return fieldValue;
            }
            set
            {
                PdfJsField jsField = target as PdfJsField;
                if (jsField != null && jsField.multipleSelection && jsField.type == "ListBox" && jsField.value is string[])
                    return;
                this.fieldValue = value;
            }
        }

        /// <summary>
        /// The start of the selection, which will
        /// be replaced. Also will be replaced by
        /// the insertion. Therefore if no text is selected and
        /// text is inserted at the caret then selEnd and
        /// selStart are the same value.
        /// </summary>
        /// <value>The start of the selection.</value>
        public int selStart
        {
            get
            {
                return selStartValue;
            }
            set
            {
                selStartValue = value;
            }
        }

        /// <summary>
        /// The end of the selection, which will be
        /// replaced. Also will be replaced by the
        /// insertion. Therefore if no text is selected and
        /// text is inserted at the caret then selEnd and
        /// selStart are the same value.
        /// </summary>
        /// <value>The end of the selection.</value>
        public int selEnd
        {
            get
            {
                return selEndValue;
            }
            set
            {
                selEndValue = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds page open action.
        /// </summary>
        /// <param name="doc">The JavaScript wrapper for PDF document.</param>
        /// <returns>The PdfJsEvent object which corresponds page open action.</returns>
        public static PdfJsEvent CreatePageOpenEventObject(PdfJsDoc doc)
        {
            return CreateDocEventObject(doc, "Open");
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds page close action.
        /// </summary>
        /// <param name="doc">The JavaScript wrapper for PDF document.</param>
        /// <returns>The PdfJsEvent object which corresponds page close action.</returns>
        public static PdfJsEvent CreatePageCloseEventObject(PdfJsDoc doc)
        {
            return CreateDocEventObject(doc, "Close");
        }

        /// <summary>
        /// Creates the empty PdfJsEvent object.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>The empty PdfJsEvent object.</returns>
        public static PdfJsEvent CreateUndefinedEventObject(PdfJsDoc target)
        {
            PdfJsEvent result = new PdfJsEvent("undefined", "undefined", target);
            // Undefined events report the literal name "undefined" instead of a field name.
            result.targetNameValue = "undefined";
            return result;
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds field
        /// mouse enter action.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for interactive form field.</param>
        /// <returns>
        /// The PdfJsEvent object which corresponds field
        /// mouse enter action.
        /// </returns>
        public static PdfJsEvent CreateFieldMouseEnterEventObject(PdfJsField target)
        {
            return CreatePdfJsEventObject(target, "Enter");
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds
        /// field mouse exit action.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for interactive form field.</param>
        /// <returns>
        /// The PdfJsEvent object which corresponds
        /// field mouse exit action.
        /// </returns>
        public static PdfJsEvent CreateFieldMouseExitEventObject(PdfJsField target)
        {
            return CreatePdfJsEventObject(target, "Exit");
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds
        /// field mouse up action.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for interactive form field.</param>
        /// <returns>
        /// The PdfJsEvent object which corresponds
        /// field mouse up action.
        /// </returns>
        public static PdfJsEvent CreateFieldMouseUpEventObject(PdfJsField target)
        {
            return CreatePdfJsEventObject(target, "Up");
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds
        /// link mouse up action.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for PDF document.</param>
        /// <returns>
        /// The PdfJsEvent object which corresponds
        /// link mouse up action.
        /// </returns>
        public static PdfJsEvent CreateLinkMouseUpEventObject(PdfJsDoc target)
        {
            // Link events target the document, not a field, so they have no field name.
            PdfJsEvent result = new PdfJsEvent("LinkFocusOutAction", "Up", target);
            result.targetNameValue = "undefined";
            return result;
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds
        /// field mouse down action.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for interactive form field.</param>
        /// <returns>
        /// The PdfJsEvent object which corresponds
        /// field mouse down action.
        /// </returns>
        public static PdfJsEvent CreateFieldMouseDownEventObject(PdfJsField target)
        {
            return CreatePdfJsEventObject(target, "Down");
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds
        /// text field blur action.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for interactive form field.</param>
        /// <returns>
        /// The PdfJsEvent object which corresponds
        /// text field blur action.
        /// </returns>
        public static PdfJsEvent CreateFieldBlurEventObject(PdfJsField target)
        {
            if (target == null)
                return null;
            PdfJsEvent result = CreatePdfJsEventObject(target, "blur");
            // Blur and focus events start with the field's current value.
            result.value = target.value;
            return result;
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds
        /// field format action.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for interactive form field.</param>
        /// <param name="value">Value of the target field.</param>
        /// <param name="willCommit">
        /// <b>True</b> if <see cref="willCommit"/> must be set to <b>true</b>; otherwise <b>false</b>.
        /// </param>
        /// <returns>
        /// The PdfJsEvent object which corresponds
        /// field format action.
        /// </returns>
        public static PdfJsEvent CreateFieldFormatEventObject(PdfJsField target, object value, bool willCommit)
        {
            if (target == null)
                return null;
            PdfJsEvent result = CreatePdfJsEventObject(target, "Format");
            result.value = value;
            result.willCommitValue = willCommit;
            return result;
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds
        /// text field focus action.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for interactive form field.</param>
        /// <returns>
        /// The PdfJsEvent object which corresponds
        /// text field focus action.
        /// </returns>
        public static PdfJsEvent CreateFieldFocusEventObject(PdfJsField target)
        {
            if (target == null)
                return null;
            PdfJsEvent result = CreatePdfJsEventObject(target, "focus");
            result.value = target.value;
            return result;
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds
        /// text field keystroke action.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for interactive form field.</param>
        /// <param name="value">Value of the target field.</param>
        /// <param name="change">Changes of the target field.</param>
        /// <param name="changeEx">Export changes of the target field.</param>
        /// <param name="selStart">Start of selected text in the target field.</param>
        /// <param name="selEnd">End of selected text in the target field.</param>
        /// <param name="willCommit">
        /// <b>True</b> if <see cref="willCommit"/> must be set to <b>true</b>; otherwise <b>false</b>.
        /// </param>
        /// <returns>
        /// The PdfJsEvent object which corresponds
        /// text field keystroke action.
        /// </returns>
        public static PdfJsEvent CreateFieldKeystrokeEventObject(PdfJsField target, object value, string change, string changeEx, int selStart, int selEnd, bool willCommit)
        {
            if (target == null)
                return null;
            PdfJsEvent result = CreatePdfJsEventObject(target, "Keystroke");
            // Accepted is reset explicitly, so a keystroke starts accepted even if the defaults
            // change.
            result.Accepted = true;
            result.change = change;
            result.value = value;
            result.selStart = selStart;
            result.selEnd = selEnd;
            result.changeExValue = changeEx;
            result.willCommitValue = willCommit;
            return result;
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds
        /// field validate action.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for interactive form field.</param>
        /// <param name="change">Changes of the target field.</param>
        /// <param name="changeEx">Export changes of the target field.</param>
        /// <param name="value">Value of the target field.</param>
        /// <returns>
        /// The PdfJsEvent object which corresponds
        /// field validate action.
        /// </returns>
        public static PdfJsEvent CreateFieldValidateEventObject(PdfJsField target, string change, string changeEx, object value)
        {
            // Gives null for a null target because the shared helper returns null.
            if (target == null)
                return null;
            PdfJsEvent result = CreatePdfJsEventObject(target, "Validate");
            result.Accepted = true;
            result.change = change;
            result.changeExValue = changeEx;
            result.value = value;
            return result;
        }

        /// <summary>
        /// Creates the PdfJsEvent object which corresponds
        /// field calculate action.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for interactive form field.</param>
        /// <returns>
        /// The PdfJsEvent object which corresponds
        /// field calculate action.
        /// </returns>
        public static PdfJsEvent CreateFieldCalculateEventObject(PdfJsField target)
        {
            if (target == null)
                return null;
            PdfJsEvent result = CreatePdfJsEventObject(target, "Calculate");
            result.Accepted = true;
            return result;
        }

        /// <summary>
        /// Creates a script event object.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for PDF document.</param>
        /// <returns>A script event object.</returns>
        public static PdfJsEvent CreateAnnotShowEventObject(PdfJsDoc target)
        {
            return CreatePdfJsEventObject(target, "AnnotVisible");
        }

        /// <summary>
        /// Creates a script event object.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for PDF document.</param>
        /// <returns>A script event object.</returns>
        public static PdfJsEvent CreateAnnotOpenEventObject(PdfJsDoc target)
        {
            return CreatePdfJsEventObject(target, "Open");
        }

        /// <summary>
        /// Creates a script event object.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for PDF document.</param>
        /// <returns>A script event object.</returns>
        public static PdfJsEvent CreateAnnotHideEventObject(PdfJsDoc target)
        {
            return CreatePdfJsEventObject(target, "AnnotInvisible");
        }

        /// <summary>
        /// Creates a script event object.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for PDF document.</param>
        /// <returns>A script event object.</returns>
        public static PdfJsEvent CreateAnnotCloseEventObject(PdfJsDoc target)
        {
            return CreatePdfJsEventObject(target, "Close");
        }

        /// <summary>
        /// Returns a string representation of PDF JavaScript Event.
        /// </summary>
        /// <returns>A string representation of PDF JavaScript Event.</returns>
        public override string ToString()
        {
            return string.Format("{0}: Name={1}", this.type, this.name);
        }

        /// <summary>
        /// Creates the PdfJsEvent object.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for PDF document.</param>
        /// <param name="name">The name of PdfJsEvent.</param>
        /// <returns>The PdfJsEvent object.</returns>
        static PdfJsEvent CreatePdfJsEventObject(PdfJsDoc target, string name)
        {
            if (target == null)
                return null;
            // Document-targeted events built here keep the type "Field" and leave targetName
            // unset.
            return new PdfJsEvent("Field", name, target);
        }

        /// <summary>
        /// Creates the PdfJsEvent object.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for PDF document.</param>
        /// <param name="name">The name of PdfJsEvent.</param>
        /// <returns>The PdfJsEvent object.</returns>
        static PdfJsEvent CreateDocEventObject(PdfJsDoc target, string name)
        {
            if (target == null)
                return null;
            PdfJsEvent result = new PdfJsEvent("Doc", name, target);
            // Document events use the event name, such as "Open" or "Close", as the target name.
            result.targetNameValue = name;
            return result;
        }

        /// <summary>
        /// Creates the PdfJsEvent object.
        /// </summary>
        /// <param name="target">The JavaScript wrapper for interactive form field.</param>
        /// <param name="name">The name of PdfJsEvent.</param>
        /// <returns>The PdfJsEvent object.</returns>
        static PdfJsEvent CreatePdfJsEventObject(PdfJsField target, string name)
        {
            if (target == null)
                return null;
            PdfJsEvent result = new PdfJsEvent("Field", name, target);
            // Field events take the target name from the field's name.
            result.targetNameValue = target.name;
            return result;
        }

        #endregion

    }
}
