/*
 * Executes its opcode only by calling dok on the operand stack, popping nothing itself.
 */
namespace App.Text
{
    internal class Halt : OperationBase
    {
        internal Halt()
            : base(OpCode.Halt)
        {
        }

        internal override void Execute(OperandStack<float> stack)
        {
            stack.dok();
        }
    }
}
