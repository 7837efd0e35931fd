using System;

namespace App.Text
{
    /// <summary>
    /// The "throw exception" operator. This operator is used for all unsupported PS operators.
    /// </summary>
    internal class UnsupportedOperation : OperationBase
    {
        internal UnsupportedOperation(string operatorName)
            : base(operatorName)
        {
        }

        internal override void Execute(OperandStack<float> stack)
        {
            // This always throws, so any function using this operator fails when it is evaluated.
            throw new NotSupportedException(string.Format(StringTable.DecodeText1502(), GetOperatorName()));
        }
    }
}
