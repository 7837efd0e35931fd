namespace App.Text
{
	/// <summary>
	/// An operation of a PostScript calculator (type 4) function: works on the operand stack.
	/// </summary>
	internal abstract class OperationBase
	{
		private OpCode code;

		private string name;

		internal OperationBase()
		{
		}

		internal OperationBase(OpCode opCode)
		{
			code = opCode;
		}

		internal OperationBase(string operatorName)
		{
			name = operatorName;
		}

		/// <summary>
		/// Returns the operator name given for this operation.
		/// </summary>
		internal string GetOperatorName()
		{
			return name;
		}

		/// <summary>
		/// Runs the operation on the stack.
		/// </summary>
		internal virtual void Emit(OperandStack<float> stack)
		{
			Execute(stack);
		}

		internal virtual void Execute(OperandStack<float> stack)
		{
			Apply(stack);
		}

		internal virtual void Apply(OperandStack<float> stack)
		{
		}

		/// <summary>
		/// Returns whether both values are booleans (a boolean is kept on the stack as 1 or 0).
		/// </summary>
		internal static bool AreBooleans(float left, float right)
		{
			return IsBoolean(left) && IsBoolean(right);
		}

		/// <summary>
		/// Returns the boolean a stack value stands for: non-zero is true.
		/// </summary>
		internal static bool ToBoolean(float value)
		{
			return value != 0f;
		}

		private static bool IsBoolean(float value)
		{
			return value == 0f || value == 1f;
		}
	}
}
