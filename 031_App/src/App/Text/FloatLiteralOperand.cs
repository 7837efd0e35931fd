/*
 * Pushes one fixed float onto the operand stack; ToString formats it with the current culture.
 */
namespace App.Text
{
	internal class FloatLiteralOperand : OperationBase
	{
		private float value;

		internal float Value()
		{
			return value;
		}

		internal FloatLiteralOperand(float literal)
		{
			value = literal;
		}

		internal override void Emit(OperandStack<float> stack)
		{
			stack.Push(value);
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
