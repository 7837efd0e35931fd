using System.Collections.Generic;

namespace App.Text
{
    /// <summary>
    /// The text font operation of a content stream ("font size Tf", PDF 32000-1, 9.3.1):
    /// the name of the font resource and the font size.
    /// </summary>
    internal class TextElement : ContentElement
    {

        #region Constructors

        internal TextElement(List<object> operands)
            : base("Tf", operands)
        {
        }

        internal TextElement(string fontResourceName, float fontSize)
            : base("Tf", new List<object>(new object[] { new ContentName(fontResourceName), (double)fontSize }))
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the font size.
        /// </summary>
        internal float GetFontSize()
        {
            List<object> operands = GetOperands();
            return operands.Count > 1 && operands[1] is double ? (float)(double)operands[1] : 0f;
        }

        /// <summary>
        /// Sets the font size.
        /// </summary>
        internal void SetFontSize(float value)
        {
            List<object> operands = GetOperands();
            while (operands.Count < 2)
                operands.Add(null);
            operands[1] = (double)value;
        }

        /// <summary>
        /// Returns the name of the font resource.
        /// </summary>
        internal string GetFontResourceName()
        {
            List<object> operands = GetOperands();
            return operands.Count > 0 && operands[0] is ContentName ? ((ContentName)operands[0]).Value : null;
        }

        #endregion

    }
}
