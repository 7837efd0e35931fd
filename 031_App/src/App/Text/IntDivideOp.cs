/*
 * Truncates both operands to int, then divides: 7.9 and 2.5 give 7 / 2 = 3, and a divisor that
 * truncates to zero throws DivideByZeroException.
 */
namespace App.Text
{
	internal class IntDivideOp : OperationBase
	{
		internal IntDivideOp()
			: base(OpCode.IntDivide) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			
			right = stack.Pop();
			left = stack.Peek();
			
			int leftInt = (int)left;
			int rightInt = (int)right;
			
			stack.SetTop(leftInt / rightInt);
		}
	}
}
