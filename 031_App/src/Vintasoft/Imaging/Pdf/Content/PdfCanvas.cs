using System;
using System.Collections.Generic;
using System.IO;

namespace Vintasoft.Imaging.Pdf.Content
{
    /// <summary>
    /// Content that is drawn to be rendered, not stored in the document: its operators, in order.
    /// </summary>
    internal class PdfCanvas : IDisposable
    {
        List<PdfRenderingOperator> _operators = new List<PdfRenderingOperator>();

        /// <summary>
        /// Gets the operators of the canvas.
        /// </summary>
        internal List<PdfRenderingOperator> Operators
        {
            get { return _operators; }
        }

        /// <summary>
        /// Returns the content stream data of the operators.
        /// </summary>
        internal byte[] GetContentData()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                foreach (PdfRenderingOperator item in _operators)
                {
                    byte[] data = item.GetBytes();
                    stream.Write(data, 0, data.Length);
                    stream.WriteByte((byte)'\n');
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Drops the operators.
        /// </summary>
        public void Dispose()
        {
            _operators.Clear();
        }
    }
}
