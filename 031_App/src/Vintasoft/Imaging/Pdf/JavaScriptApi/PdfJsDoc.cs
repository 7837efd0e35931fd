using System;
using System.Collections.Generic;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace Vintasoft.Imaging.Pdf.JavaScriptApi
{
    /// <summary>
    /// PDF document.
    /// </summary>
    public class PdfJsDoc : PdfJsObject
    {

        #region Fields

        /// <summary>
        /// Cached list of fully qualified field names, built on first use by GetFieldNames and
        /// never rebuilt afterwards.
        /// </summary>
        PdfDocument source;
        PdfJsApp app;

        string[] fieldNames;
        /// <summary>
        /// One wrapper per form field, so repeated getField calls for the same field return the
        /// same PdfJsField instance.
        /// </summary>
        readonly Dictionary<PdfInteractiveFormField, PdfJsField> dictionaryInteractiveFormFieldToJsField = new Dictionary<PdfInteractiveFormField, PdfJsField>();
        /// <summary>
        /// One wrapper per annotation, keyed by the annotation, so repeated getAnnot calls return
        /// the same PdfJsAnnotation instance.
        /// </summary>
        readonly Dictionary<PdfAnnotation, PdfJsAnnotation> dictionaryJsAnnotationToPdfAnnotation = new Dictionary<PdfAnnotation, PdfJsAnnotation>();

        /// <summary>
        /// When false, calculateNow returns without running any calculate scripts.
        /// </summary>
        bool calculateEnabled = true;

        /// <summary>
        /// Set while calculateNow is running, so a script that triggers a nested calculateNow
        /// returns at once instead of recursing.
        /// </summary>
        bool inCalculation = false;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfJsDoc"/> class.
        /// </summary>
        /// <param name="app">JavaScript application.</param>
        /// <param name="source">The source PDF document.</param>
        public PdfJsDoc(PdfJsApp app, PdfDocument source)
        {
            // Both arguments are required because every member reads Source or Application without
            // null checks.
            if (app == null)
                throw new ArgumentNullException("app");
            this.app = app;

            if (source == null)
                throw new ArgumentNullException("source");
            this.source = source;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the modification date of the document.
        /// </summary>
        /// <returns>The DateTime object representing the document modification date.</returns>
        public DateTime modDate
        {
            get
            {
                // Documents without an information dictionary report DateTime.MinValue rather than
                // throwing.
                if (Source.HasDocumentInformation)
                    return Source.DocumentInformation.ModifyDate;
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the number of pages in the document.
        /// </summary>
        /// <returns>Number of pages in the document.</returns>
        public int numPages
        {
            get
            {
                return Source.Pages.Count;
            }
        }

        /// <summary>
        /// Gets or sets the current page number.
        /// </summary>
        /// <returns>Integer corresponding to the page number.</returns>
        public int pageNum
        {
            get
            {
                // The focused page is owned by the host application; the base PdfJsApp always
                // reports 0.
                return Application.GetFocusedPageIndex(this);
            }
            set
            {
                Application.SetFocusedPageIndex(this, value);
            }
        }

        /// <summary>
        /// Gets the path to the document.
        /// </summary>
        /// <returns>String containing the path to the document.</returns>
        public string documentFileName
        {
            get
            {
                // Only documents opened from a FileStream have a path; memory streams and
                // documents without a stream give an empty string.
                if (Source.SourceStream != null)
                {
                    System.IO.FileStream fileStream = Source.SourceStream as System.IO.FileStream;
                    if (fileStream != null)
                        return fileStream.Name;
                }
                return "";
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether field values are calculated.
        /// </summary>
        public bool calculate
        {
            get
            {
                return calculateEnabled;
            }
            set
            {
                calculateEnabled = value;
            }
        }

        /// <summary>
        /// Gets number of fields in the PDF document.
        /// </summary>
        public int numFields
        {
            get
            {
                // Counts every field returned by GetFields, not only terminal fields, so it can
                // differ from the number of fields that resetForm touches.
                return GetFieldNames().Length;
            }
        }

        /// <summary>
        /// Gets the source PDF document.
        /// </summary>
        public PdfDocument Source
        {
            get
            {
                return source;
            }
        }

        /// <summary>
        /// Gets JavaScript application, hosting the document.
        /// </summary>
        public PdfJsApp Application
        {
            get
            {
                return app;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Opens the system print dialog for the current document.
        /// </summary>
        /// <param name="bUI">Show the print dialog.</param>
        /// <param name="nStart">Start page number.</param>
        /// <param name="nEnd">End page number.</param>
        /// <param name="bSilent">Hide print progress bar.</param>
        /// <param name="bShrinkToFit">Shrink the page to fit the printer page.</param>
        /// <param name="bPrintAsImage">Print as an image.</param>
        /// <param name="bReverse">Print from the last page to the first.</param>
        /// <param name="bAnnotations">Print with annotations.</param>
		public virtual void print([System.ComponentModel.DefaultValue(true)]bool bUI, [System.ComponentModel.DefaultValue(-1)]int nStart, [System.ComponentModel.DefaultValue(-1)]int nEnd, [System.ComponentModel.DefaultValue(false)]bool bSilent, [System.ComponentModel.DefaultValue(false)]bool bShrinkToFit, [System.ComponentModel.DefaultValue(false)]bool bPrintAsImage, [System.ComponentModel.DefaultValue(false)]bool bReverse, [System.ComponentModel.DefaultValue(true)]bool bAnnotations)
        {
            // Printing is delegated to the application, so the host decides how the eight script
            // arguments are honoured.
            Application.PrintDoc(this, bUI, nStart, nEnd, bSilent, bShrinkToFit, bPrintAsImage, bReverse, bAnnotations);
        }

        /// <summary>
        /// Gets a JavaScript wrapper for annotation.
        /// </summary>
        /// <param name="nPage">Zero-based page index.</param>
        /// <param name="cName">The name of the annotation.</param>
        /// <returns>PdfJsAnnotation object corresponding to the annotation.</returns>
        public PdfJsAnnotation getAnnot(int nPage, string cName)
        {
            // An out-of-range page index gives null, not an exception, so scripts can probe pages
            // safely.
            if (nPage < 0 || nPage >= Source.Pages.Count)
                return null;

            PdfAnnotationList annotations = Source.Pages[nPage].Annotations;
            if (annotations == null)
                return null;

            // Returns null when no annotation on the page has this name; the cache is then left
            // unchanged.
            PdfAnnotation annot = annotations.FindAnnotationByName(cName);
            if (annot == null)
                return null;

            PdfJsAnnotation result;
            // The wrapper is created through the virtual CreateJsAnnotation only on first access
            // and is then reused.
            if (!dictionaryJsAnnotationToPdfAnnotation.TryGetValue(annot, out result))
            {
                result = CreateJsAnnotation(annot);
                dictionaryJsAnnotationToPdfAnnotation[annot] = result;
            }
            return result;
        }

        /// <summary>
        /// Gets a wrapper object through which the value of the specified field can be get or set.
        /// </summary>
        /// <param name="name">Fully qualified field name.</param>
        /// <returns>PdfJsField object.</returns>
        public PdfJsField getField(string name)
        {
            // Documents without an interactive form have no fields, so any name gives null.
            if (Source.InteractiveForm == null)
                return null;
            PdfInteractiveFormField field = Source.InteractiveForm.FindField(name);
            if (field == null)
                return null;
            PdfJsField result;
            // The wrapper is created through the virtual CreateJsField only on first access and is
            // then reused.
            if (!dictionaryInteractiveFormFieldToJsField.TryGetValue(field, out result))
            {
                result = CreateJsField(field);
                dictionaryInteractiveFormFieldToJsField[field] = result;
            }
            return result;
        }

        /// <summary>
        /// Resets specified form fields to their default values.
        /// </summary>
        /// <param name="aFields">Array of fully qualified field names.</param>
        public void resetForm(string[] aFields)
        {
            // A null list means all terminal fields except push buttons, since push buttons hold
            // no value to reset.
            if (aFields == null)
            {
                PdfInteractiveFormField[] allTerminalFields = Source.InteractiveForm.GetTerminalFields();
                // Keying by fully qualified name removes duplicates, so a field reached twice is
                // reset only once.
                Dictionary<string, PdfInteractiveFormField> fieldNames = new Dictionary<string, PdfInteractiveFormField>();
                for (int i = 0; i < allTerminalFields.Length; i++)
                {
                    if (!(allTerminalFields[i] is PdfInteractiveFormPushButtonField))
                        fieldNames[allTerminalFields[i].FullyQualifiedName] = allTerminalFields[i];
                }

                aFields = new string[fieldNames.Count];
                fieldNames.Keys.CopyTo(aFields, 0);
            }

            // Calculation is turned off while fields are reset so each assignment does not trigger
            // a full recalculation; it runs once at the end.
            bool bCalculate = calculate;
            calculate = false;
            for (int i = 0; i < aFields.Length; i++)
            {
                // Names that match no field are skipped.
                PdfJsField jsField = getField(aFields[i]);
                if (jsField != null)
                    jsField.value = jsField.defaultValue;
            }
            // The previous setting is restored before calculateNow, so the final recalculation
            // runs only if calculation was enabled.
            calculate = bCalculate;
            calculateNow();
        }

        /// <summary>
        /// Resets form fields to their default values.
        /// </summary>
        public void resetForm()
        {
            resetForm(null);
        }

        /// <summary>
        /// Gets name of the field, specified by index.
        /// </summary>
        /// <param name="nIndex">Zero-based field index.</param>
        /// <returns>The name of the field.</returns>
        public string getNthFieldName(int nIndex)
        {
            // An index outside 0..numFields-1 throws IndexOutOfRangeException.
            string[] fields = GetFieldNames();
            return fields[nIndex];
        }

        /// <summary>
        /// Sequentially performs calculations on all fields.
        /// </summary>
        public void calculateNow()
        {
            // Returns early when calculation is off, when a calculation is already running, or
            // when there is no form.
            if (!calculate || inCalculation || Source.InteractiveForm == null)
                return;

            inCalculation = true;
            try
            {
                // Fields are calculated strictly in the document's calculation order, so a field
                // can use values computed earlier in the same pass.
                PdfInteractiveFormFieldList calculationOrder = Source.InteractiveForm.CalculationOrder;
                if (calculationOrder != null && calculationOrder.Count > 0)
                {
                    for (int i = 0; i < calculationOrder.Count; i++)
                    {
                        PdfInteractiveFormField fieldModel = calculationOrder[i];
                        PdfJsField jsField = getField(fieldModel.FullyQualifiedName);

                        // Each field gets a fresh event with Accepted set to true, so one script's
                        // rejection does not carry over to the next field.
                        PdfJsEvent jsEvent = PdfJsEvent.CreateFieldCalculateEventObject(jsField);

                        // Runs the field's calculate action; the script reports its result through
                        // the event's value and Accepted.
                        Application.ExecuteAction(new PdfTriggerEventArgs(jsField.Source, jsEvent));

                        // if calculation is performed
                        if (jsEvent.Accepted && jsEvent.value != null)
                        {
                            // set value of the field
                            jsField.value = jsEvent.value;
                        }
                    }
                }
            }
            finally
            {
                // Cleared in finally so an exception thrown by a script does not block every later
                // calculation.
                inCalculation = false;
            }
        }

        /// <summary>
        /// Returns a string representation of PDF document.
        /// </summary>
        /// <returns>
        /// A string representation of PDF document.
        /// </returns>
        public override string ToString()
        {
            return "[Doc]";
        }

        /// <summary>
        /// Creates the JavaScript wrapper for interactive form field.
        /// </summary>
        /// <param name="field">The interactive form field.</param>
        /// <returns>
        /// The JavaScript wrapper for interactive form field.
        /// </returns>
        protected virtual PdfJsField CreateJsField(PdfInteractiveFormField field)
        {
            return new PdfJsField(this, field);
        }

        /// <summary>
        /// Creates the JavaScript wrapper for annotation.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <returns>
        /// The JavaScript wrapper for annotation.
        /// </returns>
        protected virtual PdfJsAnnotation CreateJsAnnotation(PdfAnnotation annotation)
        {
            return new PdfJsAnnotation(this, annotation);
        }


        /// <summary>
        /// Gets the field names.
        /// </summary>
        /// <returns>The field names.</returns>
        protected virtual string[] GetFieldNames()
        {
            // Built once; fields added to or removed from the form later are not reflected.
            if (fieldNames == null)
            {
                if (Source.InteractiveForm == null)
                    fieldNames = new string[0];
                else
                {
                    PdfInteractiveFormField[] fields = Source.InteractiveForm.GetFields();
                    fieldNames = new string[fields.Length];
                    for (int i = 0; i < fields.Length; i++)
                    {
                        fieldNames[i] = fields[i].FullyQualifiedName;
                    }
                }
            }
            return fieldNames;
        }

        #endregion

    }
}
