namespace App.Text
{
	internal class GreaterOrEqualOp : OperationBase
	{
		internal GreaterOrEqualOp()
			: base(OpCode.GreaterOrEqual) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			right = stack.Pop();
			left = stack.Pop();
			// Second-from-top compared with top; pushes 1 for true and 0 for false.
			stack.Push(left >= right ? 1.0f : 0.0f);
		}
	}
}
