/*
 * Leaves the stack untouched, so applying this operation has no effect.
 */
namespace App.Text
{
	internal class NopOp : OperationBase
	{
		internal NopOp()
			: base(OpCode.Nop) {
		}

		internal override void Apply(OperandStack<float> stack) {}
	}
}
