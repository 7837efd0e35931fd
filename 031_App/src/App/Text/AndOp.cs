namespace App.Text
{
	internal class AndOp : OperationBase
	{
		internal AndOp()
			: base(OpCode.And) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			right = stack.Pop();
			left = stack.Pop();
			// Booleans (1 or 0) are combined as booleans, other values bit by bit as integers.
			if (AreBooleans(left, right))
			{
				stack.Push(ToBoolean(left) && ToBoolean(right) ? 1f : 0f);
			}
			else
			{
				stack.Push((int)left & (int)right);
			}
		}
	}
}
