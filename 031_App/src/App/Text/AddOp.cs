namespace App.Text
{
	internal class AddOp : OperationBase
	{
		internal AddOp()
			: base(OpCode.Add) {
		}

		/// <summary>
		/// Pops the right operand and replaces the left one, left on top, with the sum.
		/// </summary>
		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			right = stack.Pop();
			left = stack.Peek();
			stack.SetTop(left + right);
		}
	}
}
