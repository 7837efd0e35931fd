/*
 * Runs a two-branch conditional on the shared float stack, where the popped top value picks the
 * operand that emits next.
 */
namespace App.Text
{
	internal partial class ConditionalSelectOperand : NonZeroGuardOperand
	{
		private OperationBase elseOperand;

		internal ConditionalSelectOperand(OperationBase thenOperand, OperationBase otherOperand)
			: base(thenOperand)
		{
			elseOperand = otherOperand;
		}

		internal override void Emit(OperandStack<float> stack)
		{
			// The condition value is consumed whichever branch runs.
			if ((double)stack.Pop() != 0.0)
			{
				InnerOperand().Emit(stack);
			}
			else
			{
				ElseOperand().Emit(stack);
			}
		}

		public override string ToString()
		{
			return string.Format(StringTable.DecodeText222(), InnerOperand(), ElseOperand());
		}
	}
}
