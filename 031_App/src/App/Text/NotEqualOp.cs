/*
 * Pops both operands and pushes 1 when they differ, else 0; a NaN operand always gives 1.
 */
namespace App.Text
{
	internal class NotEqualOp : OperationBase
	{
		internal NotEqualOp()
			: base(OpCode.NotEqual) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			
			right = stack.Pop();
			left = stack.Pop();
			
			stack.Push(left != right ? 1.0f : 0.0f);
		}
	}
}
