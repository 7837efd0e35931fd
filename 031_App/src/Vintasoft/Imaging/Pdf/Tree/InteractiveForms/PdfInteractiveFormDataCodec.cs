using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

using Vintasoft.Imaging;
using App.Text;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// Defines methods for importing/exporting PdfDocumentInteractiveForm data in
    /// various serialization formats.
    /// </summary>
    public abstract class PdfInteractiveFormDataCodec
    {
        #region Fields

        /// <summary>
        /// Only stored and returned through Version; nothing here reads it.
        /// </summary>
        int version;
        
        #endregion



        #region Events

        EventHandler<PropertyChangingEventArgs<object>> fieldValueChanging;
        /// <summary>
        /// Occurs when a field value is changing.
        /// </summary>
        public event EventHandler<PropertyChangingEventArgs<object>> FieldValueChanging
        {
            add
            {
                // Lock-free subscribe: the new delegate is published only if no other thread
                // changed the field since it was read, otherwise the read and combine are retried.
                while (true)
                {
                    EventHandler<PropertyChangingEventArgs<object>> eventHandler1 = fieldValueChanging;
                    EventHandler<PropertyChangingEventArgs<object>> eventHandler2 = eventHandler1;
                    eventHandler2 = (EventHandler<PropertyChangingEventArgs<object>>)System.Delegate.Combine(eventHandler2, value);
                    // CompareExchange returns the previous value, and it equals eventHandler1 only
                    // when the swap took place.
                    if (System.Threading.Interlocked.CompareExchange<EventHandler<PropertyChangingEventArgs<object>>>(ref fieldValueChanging, eventHandler2, eventHandler1) == eventHandler1)
                    {
                        break;
                    }
                }
            }
            remove
            {
                // Unsubscribing uses the same retry loop so concurrent add and remove calls do not
                // lose each other's changes.
                while (true)
                {
                    EventHandler<PropertyChangingEventArgs<object>> eventHandler1 = fieldValueChanging;
                    EventHandler<PropertyChangingEventArgs<object>> eventHandler2 = eventHandler1;
                    eventHandler2 = (EventHandler<PropertyChangingEventArgs<object>>)System.Delegate.Remove(eventHandler2, value);
                    if (System.Threading.Interlocked.CompareExchange<EventHandler<PropertyChangingEventArgs<object>>>(ref fieldValueChanging, eventHandler2, eventHandler1) == eventHandler1)
                    {
                        break;
                    }
                }
            }
        }

        EventHandler<PropertyChangedEventArgs<object>> fieldValueChanged;
        /// <summary>
        /// Occurs when a field value is changed.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs<object>> FieldValueChanged
        {
            add
            {
                // Same compare-and-swap retry as FieldValueChanging, applied to the changed event.
                while (true)
                {
                    EventHandler<PropertyChangedEventArgs<object>> eventHandler1 = fieldValueChanged;
                    EventHandler<PropertyChangedEventArgs<object>> eventHandler2 = eventHandler1;
                    eventHandler2 = (EventHandler<PropertyChangedEventArgs<object>>)System.Delegate.Combine(eventHandler2, value);
                    if (System.Threading.Interlocked.CompareExchange<EventHandler<PropertyChangedEventArgs<object>>>(ref fieldValueChanged, eventHandler2, eventHandler1) == eventHandler1)
                    {
                        break;
                    }
                }
            }
            remove
            {
                // Unsubscribing retries until the field is swapped without interference from
                // another thread.
                while (true)
                {
                    EventHandler<PropertyChangedEventArgs<object>> eventHandler1 = fieldValueChanged;
                    EventHandler<PropertyChangedEventArgs<object>> eventHandler2 = eventHandler1;
                    eventHandler2 = (EventHandler<PropertyChangedEventArgs<object>>)System.Delegate.Remove(eventHandler2, value);
                    if (System.Threading.Interlocked.CompareExchange<EventHandler<PropertyChangedEventArgs<object>>>(ref fieldValueChanged, eventHandler2, eventHandler1) == eventHandler1)
                    {
                        break;
                    }
                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfInteractiveFormDataCodec"/> class.
        /// </summary>
        protected PdfInteractiveFormDataCodec()
        {
        }

        #endregion

        #region Properties

        internal int Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Exports the form field data to a stream.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="fields">The fields.</param>
        /// <param name="stream">The stream.</param>
        public abstract void Export(PdfDocument document, IEnumerable<PdfInteractiveFormField> fields, Stream stream);
        /// <summary>
        /// Imports the document interactive form data from a stream.
        /// </summary>
        /// <param name="interactiveForm">The interactive form.</param>
        /// <param name="stream">The stream.</param>
        public abstract void Import(PdfDocumentInteractiveForm interactiveForm, Stream stream);

        /// <summary>
        /// Exports the data of interactive form fields from <see cref="Vintasoft.Imaging.Pdf.Tree.InteractiveForms.PdfDocumentInteractiveForm"/>
        /// and writes the data to a stream.
        /// </summary>
        /// <param name="interactiveForm">The interactive form.</param>
        /// <param name="stream">The stream.</param>
        public void Export(PdfDocumentInteractiveForm interactiveForm, Stream stream)
        {
            // Both arguments are checked here before the abstract Export overload is reached, so
            // implementations receive non-null values from this path.
            if (interactiveForm == null)
                throw new ArgumentNullException(StringTable.DecodeText1472());
            if (stream == null)
                throw new ArgumentNullException(StringTable.DecodeText1492());

            // The fields come from the form itself, so all of its fields are exported.
            Export(interactiveForm.Document, interactiveForm.GetFields(), stream);
        }

        /// <summary>
        /// Raises the <see cref="FieldValueChanging" /> event.
        /// </summary>
        /// <param name="formField">The field of PdfDocument which value is changing.</param>
        /// <param name="e">A PropertyChangingEventArgs that contains the event data.</param>
        /// <returns>
        /// <b>True</b> - value of field is changed.<br />
        /// <b>False</b> - changing of value was canceled.
        /// </returns>
        protected virtual bool OnFieldValueChanging(PdfInteractiveFormField formField, PropertyChangingEventArgs<object> e)
        {
            // With no subscribers the change is always allowed.
            if (fieldValueChanging != null)
            {
                fieldValueChanging(formField, e);
                // A handler can veto the change by setting Cancel; with several handlers the value
                // seen here is whatever the last one left.
                return !e.Cancel;
            }
            return true;
        }

        /// <summary>
        /// Raises the <see cref="FieldValueChanged" /> event.
        /// </summary>
        /// <param name="formField">The field of PdfDocument which value is changed.</param>
        /// <param name="e">A PropertyChangedEventArgs that contains the event data.</param>
        protected virtual void OnFieldValueChanged(PdfInteractiveFormField formField, PropertyChangedEventArgs<object> e)
        {
            // The field is passed as the sender, so handlers get the affected field rather than
            // the codec.
            if (fieldValueChanged != null)
            {
                fieldValueChanged(formField, e);
            }
        }

        #endregion


    }
}
