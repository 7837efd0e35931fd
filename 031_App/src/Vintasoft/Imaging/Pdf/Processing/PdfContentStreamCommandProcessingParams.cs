using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// The parameters of content stream command processing: one operator with its operands.
    /// </summary>
    public class PdfContentStreamCommandProcessingParams
    {
        string _operatorName;

        PdfBasicObject[] _operands;

        PdfContentStreamProcessingParams _contentStreamParams;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentStreamCommandProcessingParams"/> class.
        /// </summary>
        public PdfContentStreamCommandProcessingParams(PdfContentStreamProcessingParams contentStreamParams,
            string operatorName, PdfBasicObject[] operands)
        {
            _contentStreamParams = contentStreamParams;
            _operatorName = operatorName;
            _operands = operands;
        }

        /// <summary>
        /// Gets the name of the operator.
        /// </summary>
        public string OperatorName
        {
            get
            {
                return _operatorName;
            }
        }

        /// <summary>
        /// Gets the operands of the operator (an inline image is a <b>null</b> operand).
        /// </summary>
        public PdfBasicObject[] Operands
        {
            get
            {
                return _operands;
            }
        }

        /// <summary>
        /// Gets the parameters of the content stream, which holds the operator.
        /// </summary>
        public PdfContentStreamProcessingParams ContentStreamParams
        {
            get
            {
                return _contentStreamParams;
            }
        }
    }
}
