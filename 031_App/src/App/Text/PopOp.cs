namespace App.Text
{
	internal class PopOp : OperationBase
	{
		internal PopOp()
			: base(OpCode.Pop) {
		}

		internal override void Apply(OperandStack<float> stack) {
			// Discards the top operand without reading it.
			stack.Pop();
		}
	}
}
