using System;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
    class PdfDefaultValuesNode : PdfValueNode
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDefaultValuesNode" /> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="value">Basic PDF object.</param>
        internal PdfDefaultValuesNode(PdfDocument document, PdfBasicObject value)
            : base(document, value)
        {
            // Reports through the document's message channel during construction instead of
            // throwing, so creation still succeeds.
            document.AddProcessingError(StringTable.qwu(), string.Format(StringTable.qwv(), this.lmi()));
        }
        
        /// <summary>
        /// Returns an array of zero values, sized by the underlying node if there is one.
        /// </summary>
        /// <param name="values">An array of component values.</param>
        /// <returns>
        /// Array of zero values.
        /// </returns>
        internal override float[] GetDefaultValues(float[] values)
        {
            // The result length follows the underlying node's array when it exists; otherwise four
            // zeros are returned. The input values are ignored.
            if (lmk() != null)
                return new float[lmk().qbr().Length];
            return new float[4];
        }
        #endregion
    }
}
