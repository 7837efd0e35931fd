using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    /// <summary>
    /// Reads content streams (and default appearance strings) into content elements with
    /// <see cref="ContentTokenizer"/>.
    /// </summary>
    internal static class ContentStreamParser
    {

        #region Methods

        /// <summary>
        /// Parses content given as text (a default appearance string, PDF 32000-1, 12.7.3.3).
        /// </summary>
        /// <param name="content">The content; characters 0 to 255 are its bytes.</param>
        /// <param name="resources">The resources the names of the content refer to; names are kept as written.</param>
        internal static ContentStreamBuffer Parse(string content, PdfResources resources)
        {
            byte[] data = new byte[content == null ? 0 : content.Length];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)content[i];
            return Parse(data);
        }

        /// <summary>
        /// Parses the content stream of a form XObject.
        /// </summary>
        internal static ContentStreamBuffer Parse(PdfFormXObjectResource form)
        {
            return Parse(form.GetBytes() ?? new byte[0]);
        }

        static ContentStreamBuffer Parse(byte[] data)
        {
            ContentStreamBuffer result = new ContentStreamBuffer();
            ContentTokenizer tokenizer = new ContentTokenizer(data);
            List<object> operands = new List<object>();
            string op;
            while (tokenizer.ReadOperation(operands, out op))
            {
                List<object> elementOperands = new List<object>(operands);
                if (op == "BI")
                    result.GetElements().Add(new ContentElement(op, new List<object>(new object[] { tokenizer.ReadInlineImage() })));
                else if (op == "Tf")
                    result.GetElements().Add(new TextElement(elementOperands));
                else
                    result.GetElements().Add(new ContentElement(op, elementOperands));
            }
            return result;
        }

        #endregion

    }
}
