/*
 * Pops an index, then a count, truncating each toward zero, and hands both to the stack's Roll
 * operation.
 */
namespace App.Text
{
    internal class CopyRange : OperationBase
    {
        internal CopyRange()
            : base(OpCode.CopyRange)
        {
        }

        internal override void Execute(OperandStack<float> stack)
        {
            int index = (int)stack.Pop();
            int count = (int)stack.Pop();
            stack.Roll(index, count);
        }
    }
}
