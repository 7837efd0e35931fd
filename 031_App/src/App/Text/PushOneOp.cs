/*
 * Pushes the constant 1 onto the stack without consuming any value.
 */
namespace App.Text
{
	internal class PushOneOp : OperationBase
	{
		internal PushOneOp()
			: base(OpCode.PushOne) {
		}

		internal override void Apply(OperandStack<float> stack) {
			stack.Push(1.0f);
		}
	}
}
