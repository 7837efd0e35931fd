/*
 * Pops a count, removes that many operands, then pushes them back twice in their original order.
 */
namespace App.Text
{
    /// <summary>
    /// Duplicates the top n operands of the stack.
    /// </summary>
    internal class RepeatBlock : OperationBase
    {
        internal RepeatBlock()
            : base(OpCode.RepeatBlock)
        {
        }

        internal override void Execute(OperandStack<float> stack)
        {
            int count = (int)stack.Pop();
            float[] values = new float[count];
            // Filling from the end keeps values[0] as the deepest operand, e.g. stack 5 6 7 with
            // count 2 ends as 5 6 7 6 7.
            for (int index = count - 1; index >= 0; index--)
            {
                values[index] = stack.Pop();
            }
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < count; j++)
                {
                    stack.Push(values[j]);
                }
            }
        }
    }
}
