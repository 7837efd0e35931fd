namespace App.Text
{
    /// <summary>
    /// The "logical XOR" operator.
    /// </summary>
    internal class BitwiseXor : OperationBase
    {
        internal BitwiseXor()
            : base(OpCode.BitwiseXor)
        {
        }

        internal override void Execute(OperandStack<float> stack)
        {
            float right = stack.Pop();
            float left = stack.Pop();
            if (AreBooleans(left, right))
            {
                // Negating both sides leaves XOR unchanged, so this is true exactly when ToBoolean
                // differs between the operands.
                stack.Push((!ToBoolean(left)) ^ !ToBoolean(right) ? 1f : 0f);
            }
            else
            {
                // Casting to int truncates toward zero, so 2.7 XOR 1 gives 2 XOR 1 = 3.
                stack.Push((int)left ^ (int)right);
            }
        }
    }
}
