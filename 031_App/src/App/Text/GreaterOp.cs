/*
 * Pops right, then left, and pushes 1 when left > right, else 0; pushing 5 then 3 gives 1.
 */
namespace App.Text
{
	internal class GreaterOp : OperationBase
	{
		internal GreaterOp()
			: base(OpCode.Greater) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			
			right = stack.Pop();
			left = stack.Pop();
			
			stack.Push(left > right ? 1.0f : 0.0f);
		}
	}
}
