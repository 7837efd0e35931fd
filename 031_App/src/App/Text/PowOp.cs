/*
 * Pops the exponent and replaces the base beneath it with Math.Pow(base, exponent), so 2 and 3
 * give 8.
 */
namespace App.Text
{
	internal class PowOp : OperationBase
	{
		internal PowOp()
			: base(OpCode.Pow) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			
			right = stack.Pop();
			left = stack.Peek();
			
			stack.SetTop(
				(float)System.Math.Pow(left, right));
		}
	}
}
