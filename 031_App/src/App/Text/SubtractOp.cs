/*
 * Pops the subtrahend and replaces the value beneath it with left minus right, so pushing 5 then 3
 * gives 2.
 */
namespace App.Text
{
	internal class SubtractOp : OperationBase
	{
		internal SubtractOp()
			: base(OpCode.Subtract) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			
			right = stack.Pop();
			left = stack.Peek();
			
			stack.SetTop(left - right);
		}
	}
}
