/*
 * Replaces the top value with its ceiling, rounding toward positive infinity, so -2.5 becomes -2.
 */
namespace App.Text
{
	internal class CeilingOp : OperationBase
	{
		internal CeilingOp()
			: base(OpCode.Ceiling) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			stack.SetTop((float)System.Math.Ceiling(operand));
		}
	}
}
