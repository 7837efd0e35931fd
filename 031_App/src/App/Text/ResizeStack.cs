namespace App.Text
{
    internal class ResizeStack : OperationBase
    {
        internal ResizeStack()
            : base(OpCode.ResizeStack)
        {
        }

        internal override void Execute(OperandStack<float> stack)
        {
            // The popped value is truncated toward zero before being passed to PushCopy.
            stack.PushCopy((int)stack.Pop());
        }
    }
}
