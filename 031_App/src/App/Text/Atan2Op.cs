/*
 * Pops the right operand, then replaces the left value beneath it with Math.Atan2(left, right)
 * passed through AngleConverter.ToDegrees.
 */
namespace App.Text
{
	internal class Atan2Op : OperationBase
	{
		internal Atan2Op()
			: base(OpCode.Atan2) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			
			right = stack.Pop();
			left = stack.Peek();
			
			stack.SetTop(
				(float)AngleConverter.ToDegrees(System.Math.Atan2(left, right)));
		}
	}
}
