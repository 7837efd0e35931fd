/*
 * Replaces the top value with its base-10 logarithm: 100 gives 2, and 0 gives negative infinity.
 */
namespace App.Text
{
	internal class Log10Op : OperationBase
	{
		internal Log10Op()
			: base(OpCode.Log10) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			stack.SetTop((float)System.Math.Log10(operand));
		}
	}
}
