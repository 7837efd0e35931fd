/*
 * Executes its opcode only by calling dol on the operand stack, popping nothing itself.
 */
namespace App.Text
{
    internal class Return : OperationBase
    {
        internal Return()
            : base(OpCode.Return)
        {
        }

        internal override void Execute(OperandStack<float> stack)
        {
            stack.dol();
        }
    }
}
