/*
 * Pops right, then left, and pushes 1 when left < right, else 0; pushing 3 then 5 gives 1.
 */
namespace App.Text
{
	internal class LessOp : OperationBase
	{
		internal LessOp()
			: base(OpCode.Less) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			
			right = stack.Pop();
			left = stack.Pop();
			
			stack.Push(left < right ? 1.0f : 0.0f);
		}
	}
}
