using System.Collections.Generic;
using System.Text;

namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// The object that stores text and information about some recognized text in OCR page.
    /// </summary>
    public class OcrTextObject : OcrObject, IOcrTextObject
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrTextObject"/> class.
        /// </summary>
        /// <param name="type">The type of OCR object.</param>
        /// <param name="location">The location of OCR object.</param>
        /// <param name="orientation">The orientation of OCR object.</param>
        /// <param name="writingDirection">The writing direction of OCR object.</param>
        /// <param name="confidence">The confidence level of OCR object.</param>
        /// <param name="text">The text of OCR object.</param>
        public OcrTextObject(
            OcrObjectType type,
            OcrObjectLocation location,
            OcrObjectOrientation orientation,
            OcrObjectWritingDirection writingDirection,
            float confidence,
            string text)
            : base(type, location, orientation, writingDirection, confidence)
        {
            // Text may be null; ToString returns an empty string then.
            this.text = text;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Overwritten when the object is refreshed from its children.
        /// </summary>
        string text;
        /// <summary>
        /// Gets the OCR text.
        /// </summary>
        /// <value>
        /// The the OCR text.
        /// </value>
        public string Text
        {
            // Read-only from outside; changed only through SetText and ConcatenateText.
            get { return text; }
        }

        #endregion

        #region Method

        #region PUBLIC

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Null text is shown as an empty string.
            if (text != null)
                return text;
            else
                return "";
        }
        #endregion

        #region PROTECTED

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name="text">The text.</param>
        protected void SetText(string text)
        {
            // Lets derived classes replace the text without refreshing parents.
            this.text = text;
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Sets the text as concatenation of texts of specified OCR objects.
        /// </summary>
        /// <typeparam name="T">Type of OCR object.</typeparam>
        /// <param name="objects">The OCR objects.</param>
        internal void ConcatenateText<T>(IList<T> objects) where T : OcrTextObject
        {
            // create the builder of string
            StringBuilder textBuilder = new StringBuilder();
            // for each object
            foreach (T obj in objects)
            {
                // Null texts append nothing.
                OcrTextObject textObject = obj;
                textBuilder.Append(textObject.Text);
            }
            // update text
            this.text = textBuilder.ToString();
        }
        #endregion

        #endregion
    }
}
