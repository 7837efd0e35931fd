/*
 * Pushes the constant 0 onto the stack without consuming any value.
 */
namespace App.Text
{
	internal class PushZeroOp : OperationBase
	{
		internal PushZeroOp()
			: base(OpCode.PushZero) {
		}

		internal override void Apply(OperandStack<float> stack) {
			stack.Push(0.0f);
		}
	}
}
