/*
 * Multiplies the top two values into one; a zero top value sets the result to 0 without reading
 * the left, even if that is NaN.
 */
namespace App.Text
{
	internal class MultiplyOp : OperationBase
	{
		internal MultiplyOp()
			: base(OpCode.Multiply) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			
			right = stack.Pop();
			if (right == 0.0f) {
				stack.SetTop(0.0f);
				return;
			}
			
			left = stack.Peek();
			
			stack.SetTop(left * right);
		}
	}
}
