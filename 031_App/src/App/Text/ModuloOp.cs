/*
 * Truncates both operands to int before taking the remainder, whose sign follows the dividend, so
 * -7.5 and 3 give -1.
 */
namespace App.Text
{
	internal class ModuloOp : OperationBase
	{
		internal ModuloOp()
			: base(OpCode.Modulo) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float right;
			float left;
			
			right = stack.Pop();
			left = stack.Peek();
			
			int leftInt = (int)left;
			int rightInt = (int)right;
			
			stack.SetTop(leftInt % rightInt);
		}
	}
}
