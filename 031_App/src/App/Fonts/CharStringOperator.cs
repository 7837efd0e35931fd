/*
 * Turns charstring bytes into a flat array of operator objects and defines the fixed-capacity
 * float stack that operators check their operands against. Parse walks the bytes once: bytes of 32
 * and above are decoded as numbers and gathered in a list, and each operator byte first flushes
 * the gathered numbers as one OperandsOp and then appends its own operator object. Escape byte 12
 * selects a second opcode table from the following byte. Hint mask operators need the current hint
 * count from a GraphicsState2, so without one parsing stops at the first mask and returns a
 * PendingMaskOp that carries the data, the position and the mode so it can be resumed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Fonts
{
    /// <summary>
    /// Represents a charstring operator.
    /// </summary>
    abstract class CharStringOperator
    {
        /// <summary>
        /// Held only through the Elements overloads below, which store and return the same array
        /// reference.
        /// </summary>
        GraphicsElement[] elements;

        /// <summary>
        /// Gets the graphics elements.
        /// </summary>
        internal GraphicsElement[] Elements()
        {
            return elements;
        }
        /// <summary>
        /// Sets the graphics elements.
        /// </summary>
        /// <param name="value">Graphics elements.</param>
        internal void Elements(GraphicsElement[] value)
        {
            elements = value;
        }

        internal CharStringOperator()
        {

        }

        /// <summary>
        /// The base implementation reports every path as contained, so operators that don't
        /// override it never exclude anything.
        /// </summary>
        internal virtual bool Contains(System.Drawing.Drawing2D.GraphicsPath graphicsPath, GraphicsState2 state)
        {
            return true;
        }

        /// <summary>
        /// Throws when fewer than count values are held; with count 2 and one value pushed, the
        /// message is formatted with this operator's ToString.
        /// </summary>
        internal void CheckStackDepth(OperandStack stack, int count)
        {
            if (stack.Count() < count)
                throw new System.ArgumentException(string.Format(Resources.DataProviderInvalidOperands, ToString()));
        }
    }

    /// <summary>
    /// Represents the "Stack" class.
    /// </summary>
    class OperandStack
    {
        /// <summary>
        /// Push refuses a value once top + 1 reaches this limit, so at most 99 values fit and the
        /// last array slot stays unused.
        /// </summary>
        private const int StackLimit = 100;

        private float[] arguments;
        /// <summary>
        /// Number of values held and also the index of the next free slot, since values fill the
        /// array from index 0 upward.
        /// </summary>
        private int top;

        internal int Count()
        {
            return top;
        }
        /// <summary>
        /// Initializes a new instance of the "Stack" class.
        /// </summary>
        internal OperandStack()
        {
            arguments = new float[StackLimit];
            top = 0;
        }

        /// <summary>
        /// Pushes a value onto the stack.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void Push(float value)
        {
            // Example: with top at 98 the value goes into slot 98 and top becomes 99, and the next
            // push sees 99 + 1 == 100 and throws.
            if (top + 1 == StackLimit)
                throw new System.ApplicationException(Resources.DataProviderStackOverflow);
            arguments[top++] = value;
        }

        /// <summary>
        /// Pops a value out of stack.
        /// </summary>
        internal float Pop()
        {
            if (top == 0)
                throw new System.ApplicationException(Resources.DataProviderStackIsEmpty);
            // The popped slot is not cleared; its value stays in the array but Get and Peek can no
            // longer reach it because both check against top.
            top--;
            return arguments[top];
        }

        /// <summary>
        /// Peeks the value on top of stack.
        /// </summary>
        internal float Peek()
        {
            if (top == 0)
                throw new System.ApplicationException(Resources.DataProviderStackIsEmpty);
            return arguments[top - 1];
        }

        /// <summary>
        /// Returns the value from index.
        /// </summary>
        /// <param name="index">The value index.</param>
        internal float Get(int index)
        {
            // Indexes count from the bottom of the stack, so 0 is the first value pushed, not the
            // top.
            if (index >= Count())
                throw new System.ApplicationException(Resources.DataProviderStackIndexOutOfRange);
            return arguments[index];
        }

        /// <summary>
        /// Clears the stack.
        /// </summary>
        internal void Clear()
        {
            // Only the count is reset; old values remain in the array and are overwritten by later
            // pushes.
            top = 0;
        }
    }

    /// <summary>
    /// Represents the charstring parser.
    /// </summary>
    class CharStringParser
    {
        /// <summary>
        /// Parses the charstring data into operators.
        /// </summary>
        /// <param name="data">The charstring data.</param>
        internal static CharStringOperator[] Parse(byte[] data, bool isCharString)
        {
            // Passing no graphics state means the first hint mask or counter mask operator ends
            // parsing with a PendingMaskOp.
            return Parse(data, 0, isCharString, null);
        }

        /// <summary>
        /// Parses the charstring data into operators.
        /// </summary>
        /// <param name="data">The charstring data.</param>
        internal static CharStringOperator[] Parse(byte[] data, int start, bool isCharString, GraphicsState2 ext)
        {
            int dataLength = data.Length;
            // A start at or past the end yields null rather than an empty array.
            if (dataLength - start <= 0)
                return null;
            List<CharStringOperator> result = new List<CharStringOperator>();
            // Numbers decoded since the last operator byte; they become the operands of the next
            // operator.
            List<float> argStack = new List<float>();
            int op;
            // hint mask byte counters
            int numRefByte = 0;
            // Number of hint mask bytes that follow a mask operator, derived from the hint count
            // in the mask case below.
            int refByteL = 0;

            for (int i = start; i < dataLength; i++)
            {
                // op first holds the raw byte and is then overwritten with the decoded number when
                // the byte starts an operand.
                op = data[i];
                // If it is an operand
                if (op >= 32)
                {
                    // Single-byte number: byte 139 gives 0, 32 gives -107 and 246 gives 107.
                    if (op >= 32 && op <= 246)
                        op = op - 139;
                    else if (op >= 247 && op <= 250)
                    {
                        // Two-byte positive number: (b0 - 247) * 256 + b1 + 108, so 247,0 gives
                        // 108 and 250,255 gives 1131. If the second byte is missing, the raw first
                        // byte is pushed unchanged.
                        i++;
                        if (i < data.Length)
                            op = ((op - 247) * 256 + data[i] + 108);
                    }
                    else if (op >= 251 && op <= 254)
                    {
                        // Two-byte negative number, the mirror of the case above: 251,0 gives -108
                        // and 254,255 gives -1131.
                        i++;
                        if (i < data.Length)
                            op = (-((op - 251) * 256) - data[i] - 108);
                    }
                    else if (isCharString)
                    {
                        // In charstring mode byte 255 starts a big-endian 32-bit integer built
                        // from the next four bytes; bytes past the end are skipped, and the index
                        // always advances by four.
                        if ((i + 1) < data.Length)
                            op = data[i + 1] << 24;
                        if ((i + 2) < data.Length)
                            op |= data[i + 2] << 16;
                        if ((i + 3) < data.Length)
                            op |= data[i + 3] << 8;
                        if ((i + 4) < data.Length)
                            op |= data[i + 4];
                        i += 4;
                    }
                    else
                    {
                        // Outside charstring mode byte 255 starts a 16-bit integer part followed
                        // by a 16-bit fraction; shifting left 24 then right 16 sign-extends the
                        // integer part.
                        int result16 = data[i + 1] << 24;
                        if ((i + 2) >= data.Length)
                        {
                            //not enough data
                            result16 >>= 16;
                            // Only one byte follows, so it is pushed as that byte times 256; byte
                            // 0x01 becomes 256.
                            argStack.Add(result16);
                            i++;
                            continue;
                        }
                        //integer part
                        result16 |= data[i + 2] << 16;
                        // The arithmetic shift keeps the sign, so integer bytes 0xFF,0xFE give -2.
                        result16 >>= 16;
                        //decimal part
                        uint result16u = (uint)data[i + 3] << 8;
                        result16u |= data[i + 4];

                        // Example: bytes 255, 0x00, 0x02, 0x13, 0x88 give 2 + 5000 / 100000 =
                        // 2.05.
                        argStack.Add((result16 + ((float)result16u / 100000f)));
                        i += 4;
                        continue;
                    }
                    argStack.Add((float)op);
                    continue;
                }

                // If it is an operator
                if (op != 28 && argStack.Count > 0)
                {
                    // Code 28 is excluded because outside charstring mode it introduces another
                    // number, which must join the same operand group instead of closing it.
                    result.Add(new OperandsOp(argStack.ToArray()));
                }
                // Codes without a case here, such as 0, 2, 15 and 17, add no operator but still
                // clear the gathered numbers below.
                switch (op)
                {
                    case 1:
                        result.Add(new HStemOp());
                        break;
                    case 3:
                        result.Add(new VStemOp());
                        break;
                    case 4:
                        result.Add(new VMoveToOp());
                        break;
                    case 5:
                        result.Add(new RLineToOp());
                        break;
                    case 6:
                        result.Add(new HLineToOp());
                        break;
                    case 7:
                        result.Add(new VLineToOp());
                        break;
                    case 8:
                        result.Add(new RRCurveToOp());
                        break;
                    case 9:
                        result.Add(new ClosePathOp());
                        break;
                    case 10:
                        result.Add(new CallSubrOp());
                        break;
                    case 11:
                        result.Add(new ReturnOp());
                        break;
                    case 12:
                        {
                            // Escape code: the next byte picks the operator, and second bytes with
                            // no case, such as 19, 25 and 31, add nothing.
                            i++;
                            op = data[i];
                            switch (op)
                            {
                                case 0:
                                    result.Add(new DotSectionOp());
                                    break;
                                case 1:
                                    result.Add(new VStem3Op());
                                    break;
                                case 2:
                                    result.Add(new HStem3Op());
                                    break;
                                case 3:
                                    result.Add(new AndOp());
                                    break;
                                case 4:
                                    result.Add(new OrOp());
                                    break;
                                case 5:
                                    result.Add(new NotOp());
                                    break;
                                case 6:
                                    result.Add(new SeacOp());
                                    break;
                                case 7:
                                    result.Add(new SbwOp());
                                    break;
                                case 8:
                                    result.Add(new StoreOp());
                                    break;
                                case 9:
                                    result.Add(new AbsOp());
                                    break;
                                case 10:
                                    result.Add(new AddOp());
                                    break;
                                case 11:
                                    result.Add(new SubOp());
                                    break;
                                case 12:
                                    result.Add(new DivOp());
                                    break;
                                case 13:
                                    result.Add(new LoadOp());
                                    break;
                                case 14:
                                    result.Add(new NegOp());
                                    break;
                                case 15:
                                    result.Add(new EqOp());
                                    break;
                                case 16:
                                    result.Add(new CallOtherSubrOp());
                                    break;
                                case 17:
                                    result.Add(new PopOp());
                                    break;
                                case 18:
                                    result.Add(new DropOp());
                                    break;
                                case 20:
                                    result.Add(new PutOp());
                                    break;
                                case 21:
                                    result.Add(new GetOp());
                                    break;
                                case 22:
                                    result.Add(new IfElseOp());
                                    break;
                                case 23:
                                    result.Add(new RandomOp());
                                    break;
                                case 24:
                                    result.Add(new MulOp());
                                    break;
                                case 26:
                                    result.Add(new SqrtOp());
                                    break;
                                case 27:
                                    result.Add(new DupOp());
                                    break;
                                case 28:
                                    result.Add(new ExchOp());
                                    break;
                                case 29:
                                    result.Add(new IndexOp());
                                    break;
                                case 30:
                                    result.Add(new RollOp());
                                    break;
                                case 33:
                                    result.Add(new SetCurrentPointOp());
                                    break;
                                case 34:
                                    result.Add(new HFlexOp());
                                    break;
                                case 35:
                                    result.Add(new FlexOp());
                                    break;
                                case 36:
                                    result.Add(new HFlex1Op());
                                    break;
                                case 37:
                                    result.Add(new Flex1Op());
                                    break;
                            }
                            break;
                        }
                    case 13:
                        result.Add(new HsbwOp());
                        break;
                    case 14:
                        result.Add(new EndCharOp());
                        break;
                    case 16:
                        result.Add(new BlendOp());
                        break;
                    case 18:
                        result.Add(new HStemHmOp());
                        break;
                    case 19:
                    case 20:
                        if (ext == null)
                        {
                            // The mask length depends on the hint count, which only the graphics
                            // state knows, so parsing stops here and position i still points at
                            // the mask operator byte.
                            result.Add(new PendingMaskOp(data, i, isCharString));
                            return result.ToArray();
                        }
                        else
                        {
                            // With a state, the hint count is the state's hint count plus one per
                            // pair of values left on its stack.
                            if (op == 19)
                                result.Add(new HintMaskOp());
                            else
                                result.Add(new CntrMaskOp());

                            // count of hints
                            numRefByte = ext.HintCount() + ext.Stack.Count() / 2;
                            // count of hint mask bytes to skip
                            refByteL = (numRefByte - 1) / 8 + 1;
                            // Skips ceil(hints / 8) mask bytes; 10 hints give (9 / 8) + 1 = 2
                            // bytes, 8 hints give 1, and 0 hints give 1 because -1 / 8 truncates
                            // to 0.
                            i += refByteL;
                            // The state is used for one mask only, so a second mask operator in
                            // the same data ends parsing with a PendingMaskOp.
                            ext = null;
                            break;
                        }
                    case 21:
                        result.Add(new RMoveToOp());
                        break;
                    case 22:
                        result.Add(new HMoveToOp());
                        break;
                    case 23:
                        result.Add(new VStemHmOp());
                        break;
                    case 24:
                        result.Add(new RCurveLineOp());
                        break;
                    case 25:
                        result.Add(new RLineCurveOp());
                        break;
                    case 26:
                        result.Add(new VVCurveToOp());
                        break;
                    case 27:
                        result.Add(new HHCurveToOp());
                        break;
                    case 28:
                        // operand is 16-bit
                        if (!isCharString)
                        {
                            // Outside charstring mode code 28 is a big-endian 16-bit signed
                            // number; if only one byte follows, that byte times 256 is pushed
                            // without sign handling.
                            op = data[i + 1] << 8;

                            if ((i + 2) >= data.Length)
                            {
                                i++;
                                argStack.Add(op);
                                continue;
                            }
                            op |= data[i + 2];
                            i += 2;

                            // Sign extension: 0xFFFE has the top bit set, and the OR with -0x8000
                            // turns it into -2.
                            if ((op & 0x8000) != 0)
                                op |= -0x8000;
                            argStack.Add(op);
                            continue;
                        }
                        // In charstring mode code 28 adds no operator and was not flushed above,
                        // so the numbers gathered before it are cleared below.
                        break;
                    case 29:
                        result.Add(new CallGSubrOp());
                        break;
                    case 30:
                        result.Add(new VHCurveToOp());
                        break;
                    case 31:
                        result.Add(new HVCurveToOp());
                        break;
                }
                // Runs after every operator code, so each operator's operands are taken from the
                // numbers since the previous operator only.
                argStack.Clear();
            }


            // Numbers after the last operator byte are never flushed into an OperandsOp, so they
            // do not appear in the result.
            return result.ToArray();
        }
    }
}
