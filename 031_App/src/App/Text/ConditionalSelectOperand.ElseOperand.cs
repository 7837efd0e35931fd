namespace App.Text
{
	internal partial class ConditionalSelectOperand
	{
		/// <summary>
		/// Returns the operand run when the selecting value is zero.
		/// </summary>
		internal OperationBase ElseOperand()
		{
			return elseOperand;
		}
	}
}
