/*
 * Replaces the top value with its integer part, dropping the fraction toward zero, so -2.7 becomes
 * -2.
 */
namespace App.Text
{
	internal class TruncateOp : OperationBase
	{
		internal TruncateOp()
			: base(OpCode.Truncate) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			stack.SetTop((float)System.Math.Truncate(operand));
		}
	}
}
