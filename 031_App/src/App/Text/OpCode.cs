namespace App.Text
{
	/// <summary>
	/// The operators of a PostScript calculator (type 4) function that have an operation class.
	/// </summary>
	internal enum OpCode
	{
		Abs,
		Add,
		And,
		Atan2,
		BitShift,
		BitwiseOr,
		BitwiseXor,
		Ceiling,
		CopyRange,
		Cos,
		Divide,
		Dup,
		Equal,
		Exch,
		Floor,
		Greater,
		GreaterOrEqual,
		Halt,
		IntCast,
		IntDivide,
		Less,
		LessOrEqual,
		Log,
		Log10,
		Modulo,
		Multiply,
		Negate,
		Nop,
		Not,
		NotEqual,
		Pop,
		Pow,
		PushOne,
		PushZero,
		RepeatBlock,
		ResizeStack,
		Return,
		Round,
		Sin,
		Sqrt,
		Subtract,
		Truncate
	}
}
