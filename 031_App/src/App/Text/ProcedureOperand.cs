namespace App.Text
{
	/// <summary>
	/// A procedure of a PostScript calculator function: runs its operations in order.
	/// </summary>
	internal class ProcedureOperand : OperationBase
	{
		private OperationBase[] operations;

		internal ProcedureOperand(OperationBase[] procedure)
		{
			operations = procedure;
		}

		internal override void Emit(OperandStack<float> stack)
		{
			for (int i = 0; i < operations.Length; i++)
			{
				operations[i].Emit(stack);
			}
		}
	}
}
