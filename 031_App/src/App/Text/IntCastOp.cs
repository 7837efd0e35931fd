/*
 * Truncates the top value toward zero through an int cast, so -2.7 becomes -2.
 */
namespace App.Text
{
	internal class IntCastOp : OperationBase
	{
		internal IntCastOp()
			: base(OpCode.IntCast) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			stack.SetTop((int)operand);
		}
	}
}
