namespace App.Text
{
	internal class BitShiftOp : OperationBase
	{
		internal BitShiftOp()
			: base(OpCode.BitShift) {
		}

		internal override void Apply(OperandStack<float> stack) {
			int shift;
			int value;
			shift = (int)stack.Pop();
			value = (int)stack.Peek();
			// A positive shift moves bits left, a negative one right.
			stack.SetTop(shift >= 0 ? value << shift : value >> -shift);
		}
	}
}
