using System.Text;

using App.Text;

namespace Vintasoft.Imaging.Pdf.Content
{
    /// <summary>
    /// An operator (or a run of operators) of a <see cref="PdfCanvas"/>.
    /// </summary>
    internal class PdfRenderingOperator
    {
        /// <summary>
        /// The operator that saves the graphics state ("q").
        /// </summary>
        internal static readonly PdfRenderingOperator q = new PdfRenderingOperator(Encoding.ASCII.GetBytes("q"));

        /// <summary>
        /// The operator that restores the graphics state ("Q").
        /// </summary>
        internal static readonly PdfRenderingOperator Q = new PdfRenderingOperator(Encoding.ASCII.GetBytes("Q"));

        byte[] _data;

        /// <summary>
        /// The drawing of a graphics, read when the operator is rendered (after the graphics is disposed).
        /// </summary>
        ContentStreamBuffer _buffer;

        internal PdfRenderingOperator(byte[] data)
        {
            _data = data;
        }

        internal PdfRenderingOperator(ContentStreamBuffer buffer)
        {
            _buffer = buffer;
        }

        /// <summary>
        /// Returns the content stream data of the operator.
        /// </summary>
        internal byte[] GetBytes()
        {
            return _buffer != null ? _buffer.GetBytes() : _data;
        }
    }
}
