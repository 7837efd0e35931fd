namespace App.Text
{
    /// <summary>
    /// The "logical OR" operator.
    /// </summary>
    internal class BitwiseOr : OperationBase
    {
        internal BitwiseOr()
            : base(OpCode.BitwiseOr)
        {
        }

        internal override void Execute(OperandStack<float> stack)
        {
            float right = stack.Pop();
            float left = stack.Pop();
            // When AreBooleans holds for the pair, the operands are combined as booleans; otherwise both
            // are truncated to int and OR-ed bit by bit.
            if (AreBooleans(left, right))
            {
                stack.Push((ToBoolean(left) || ToBoolean(right)) ? 1f : 0f);
            }
            else
            {
                stack.Push((int)left | (int)right);
            }
        }
    }
}
