namespace App.Text
{
	internal class DupOp : OperationBase
	{
		internal DupOp()
			: base(OpCode.Dup) {
		}

		/// <summary>
		/// Pushes the top value a second time, so it sits on top twice.
		/// </summary>
		internal override void Apply(OperandStack<float> stack) {
			stack.Push(stack.Peek());
		}
	}
}
