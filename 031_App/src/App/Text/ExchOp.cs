namespace App.Text
{
	internal class ExchOp : OperationBase
	{
		internal ExchOp()
			: base(OpCode.Exch) {
		}

		/// <summary>
		/// Swaps the top two values: the former top ends up second.
		/// </summary>
		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			right = stack.Pop();
			left = stack.Pop();
			stack.Push(right);
			stack.Push(left);
		}
	}
}
