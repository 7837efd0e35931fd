/*
 * Compares the two top operands and pushes 1 when the left one is less than or equal to the right,
 * otherwise 0.
 */
namespace App.Text
{
    /// <summary>
    /// The "less or equal" operator.
    /// </summary>
    internal class LessOrEqual : OperationBase
    {
        internal LessOrEqual()
            : base(OpCode.LessOrEqual)
        {
        }

        internal override void Execute(OperandStack<float> stack)
        {
            float right = stack.Pop();
            float left = stack.Pop();
            // Any NaN operand makes the comparison false and pushes 0.
            stack.Push(((double)left <= (double)right) ? 1f : 0f);
        }
    }
}
