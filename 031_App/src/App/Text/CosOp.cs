/*
 * Converts the top value with AngleConverter.ToRadians, then replaces it with Math.Cos of the
 * result.
 */
namespace App.Text
{
	internal class CosOp : OperationBase
	{
		internal CosOp()
			: base(OpCode.Cos) {
		}

		internal override void Apply(OperandStack<float> stack) {
			float operand;
			operand = stack.Peek();
			stack.SetTop(
				(float)System.Math.Cos(
					AngleConverter.ToRadians((double)operand)));
		}
	}
}
