/*
 * Pops one value and emits the inner operand only when that value is nonzero; a zero is dropped
 * and nothing is emitted.
 */
namespace App.Text
{
	internal class NonZeroGuardOperand : OperationBase
	{
		private OperationBase innerOperand;

		internal OperationBase InnerOperand()
		{
			return innerOperand;
		}

		internal NonZeroGuardOperand(OperationBase operand)
		{
			innerOperand = operand;
		}

		internal override void Emit(OperandStack<float> stack)
		{
			if ((double)stack.Pop() != 0.0)
			{
				innerOperand.Emit(stack);
			}
		}

		public override string ToString()
		{
			return string.Format(StringTable.DecodeText267(), innerOperand);
		}
	}
}
