/*
 * Replaces the top value with its floor, rounding toward negative infinity, so -2.5 becomes -3.
 */
namespace App.Text
{
	internal class FloorOp : OperationBase
	{
		internal FloorOp()
			: base(OpCode.Floor) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			stack.SetTop((float)System.Math.Floor(operand));
		}
	}
}
