/*
 * Pops both operands and pushes 1 if they are equal, else 0; a NaN operand always gives 0.
 */
namespace App.Text
{
	internal class EqualOp : OperationBase
	{
		internal EqualOp()
			: base(OpCode.Equal) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			
			right = stack.Pop();
			left = stack.Pop();
			
			stack.Push(left == right ? 1.0f : 0.0f);
		}
	}
}
