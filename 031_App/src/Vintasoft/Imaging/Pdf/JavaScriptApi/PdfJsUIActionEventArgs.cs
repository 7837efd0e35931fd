using System;

namespace Vintasoft.Imaging.Pdf.JavaScriptApi
{
    /// <summary>
    /// Provides data for <see cref="PdfJsApp.UIAction"/> event.
    /// </summary>
    public class PdfJsUIActionEventArgs : EventArgs
    {

        #region Knonwn action names

        /// <summary>
        /// Indicates that value of form field is
        /// changed.
        /// </summary>
        public const string UIActionFieldValueChanged = "FieldValueChanged";

        /// <summary>
        /// Indicates that appearance of form field is changed.
        /// </summary>
        public const string UIActionFieldAppearanceChanged = "FieldAppearanceChanged";

        /// <summary>
        /// Indicates that appearance of the annotation is changed.
        /// </summary>
        public const string UIActionAnnotationAppearanceChanged = "AnnotationAppearanceChanged";

        /// <summary>
        /// Indicates that focus is set to form field.
        /// </summary>
        public const string UIActionFieldSetFocus = "FieldSetFocus";

        #endregion



        #region Fields

        /// <summary>
        /// Receivers compare this against the UIAction constants declared above.
        /// </summary>
        private string uiActionName;
        /// <summary>
        /// The script object whose state changed, for example a field or an annotation wrapper.
        /// </summary>
        private PdfJsObject target;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfJsUIActionEventArgs"/> class.
        /// </summary>
        /// <param name="target">The target which UI action is performed.</param>
        /// <param name="uiActionName">The name of the UI action.</param>
        public PdfJsUIActionEventArgs(PdfJsObject target, string uiActionName)
        {
            this.target = target;
            this.uiActionName = uiActionName;
        }


        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the UI action.
        /// </summary>
        /// <value>The name of the UI action.</value>
        public string UIActionName
        {
            get { return uiActionName; }
        }

        /// <summary>
        /// Gets the target which UI action is performed.
        /// </summary>
        public PdfJsObject Target
        {
            get
            {
                return target;
            }
        }

        #endregion

    }
}
