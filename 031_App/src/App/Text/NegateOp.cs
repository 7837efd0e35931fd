/*
 * Replaces the top value with its negation, so 4 becomes -4 and 0 becomes -0.
 */
namespace App.Text
{
	internal class NegateOp : OperationBase
	{
		internal NegateOp()
			: base(OpCode.Negate) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			
			stack.SetTop(-operand);
		}
	}
}
