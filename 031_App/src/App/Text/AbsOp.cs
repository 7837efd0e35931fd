/*
 * Replaces the top stack value with its absolute value, so -3.5 becomes 3.5.
 */
namespace App.Text
{
	internal class AbsOp : OperationBase
	{
		internal AbsOp()
			: base(OpCode.Abs) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			stack.SetTop(System.Math.Abs(operand));
		}
	}
}
