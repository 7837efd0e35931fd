/*
 * Replaces the top value with its natural logarithm; a negative input gives NaN.
 */
namespace App.Text
{
	internal class LogOp : OperationBase
	{
		internal LogOp()
			: base(OpCode.Log) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			stack.SetTop((float)System.Math.Log(operand));
		}
	}
}
