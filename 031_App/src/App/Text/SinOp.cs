/*
 * Converts the top value with AngleConverter.ToRadians, then replaces it with Math.Sin of the
 * result.
 */
namespace App.Text
{
	internal class SinOp : OperationBase
	{
		internal SinOp()
			: base(OpCode.Sin) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			stack.SetTop(
				(float)System.Math.Sin(
					AngleConverter.ToRadians((double)operand)));
		}
	}
}
