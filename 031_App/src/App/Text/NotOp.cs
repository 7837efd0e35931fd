namespace App.Text
{
	internal class NotOp : OperationBase
	{
		internal NotOp()
			: base(OpCode.Not) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			// A boolean (1 or 0) is negated, another value has its integer bits inverted.
			if (AreBooleans(operand, operand))
			{
				stack.SetTop(ToBoolean(operand) ? 0f : 1f);
			}
			else
			{
				stack.SetTop(~(int)operand);
			}
		}
	}
}
