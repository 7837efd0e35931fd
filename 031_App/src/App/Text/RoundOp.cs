/*
 * Replaces the top value with Math.Round, which rounds halves to even: 2.5 gives 2 and 3.5 gives
 * 4.
 */
namespace App.Text
{
	internal class RoundOp : OperationBase
	{
		internal RoundOp()
			: base(OpCode.Round) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			stack.SetTop((float)System.Math.Round(operand));
		}
	}
}
