/*
 * Pops the divisor and replaces the dividend beneath it with the quotient; a zero divisor gives
 * infinity or NaN rather than throwing.
 */
namespace App.Text
{
	internal class DivideOp : OperationBase
	{
		internal DivideOp()
			: base(OpCode.Divide) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			
			right = stack.Pop();
			left = stack.Peek();
			
			stack.SetTop(left / right);
		}
	}
}
