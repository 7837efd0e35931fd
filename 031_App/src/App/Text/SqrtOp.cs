/*
 * Replaces the top value with its square root; a negative input gives NaN instead of throwing.
 */
namespace App.Text
{
	internal class SqrtOp : OperationBase
	{
		internal SqrtOp()
			: base(OpCode.Sqrt) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			stack.SetTop((float)System.Math.Sqrt(operand));
		}
	}
}
