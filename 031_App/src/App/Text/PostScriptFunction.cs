using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
	/// <summary>
	/// A PostScript calculator function (function type 4, ISO 32000-1, 7.10.5): the stream holds one
	/// procedure of numbers, operators and conditional blocks, run on the operation classes.
	/// </summary>
	internal static class PostScriptFunction
	{
		/// <summary>
		/// Makes an evaluator of the function; null when the stream holds no procedure.
		/// </summary>
		internal static Func<float[], float[]> Create(PdfStream stream, float[] domain, float[] range)
		{
			if (stream == null || domain == null || range == null)
				return null;
			OperationBase procedure = Parse(stream.GetDecodedData());
			if (procedure == null)
				return null;
			int inputCount = domain.Length / 2;
			int outputCount = range.Length / 2;
			return delegate (float[] input)
			{
				OperandStack<float> stack = new OperandStack<float>();
				for (int i = 0; i < inputCount; i++)
					stack.Push(Clip(i < input.Length ? input[i] : 0, domain, i));
				procedure.Emit(stack);
				// The outputs are the top values, the last output on top.
				float[] result = new float[outputCount];
				for (int i = outputCount - 1; i >= 0; i--)
					result[i] = Clip(stack.Pop(), range, i);
				return result;
			};
		}

		/// <summary>
		/// Reads the procedure "{ ... }" of the function's code; null when there is none or its
		/// braces do not match.
		/// </summary>
		internal static OperationBase Parse(byte[] code)
		{
			List<string> tokens = Tokenize(Encoding.ASCII.GetString(code));
			int position = 0;
			if (tokens.Count == 0 || tokens[0] != "{")
				return null;
			position++;
			return ParseProcedure(tokens, ref position);
		}

		private static OperationBase ParseProcedure(List<string> tokens, ref int position)
		{
			List<OperationBase> operations = new List<OperationBase>();
			while (position < tokens.Count)
			{
				string token = tokens[position++];
				if (token == "}")
					return new ProcedureOperand(operations.ToArray());
				if (token == "{")
				{
					OperationBase block = ParseProcedure(tokens, ref position);
					if (block == null)
						return null;
					operations.Add(block);
					continue;
				}
				if (token == "if" || token == "ifelse")
				{
					// The blocks stand just before the operator; the condition is taken from the
					// stack when the operator runs.
					int count = token == "if" ? 1 : 2;
					if (operations.Count < count)
						return null;
					for (int i = operations.Count - count; i < operations.Count; i++)
						if (!(operations[i] is ProcedureOperand))
							return null;
					OperationBase last = operations[operations.Count - 1];
					operations.RemoveAt(operations.Count - 1);
					if (count == 1)
					{
						operations.Add(new NonZeroGuardOperand(last));
					}
					else
					{
						OperationBase first = operations[operations.Count - 1];
						operations.RemoveAt(operations.Count - 1);
						operations.Add(new ConditionalSelectOperand(first, last));
					}
					continue;
				}
				float number;
				if (float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					operations.Add(new FloatLiteralOperand(number));
					continue;
				}
				operations.Add(CreateOperator(token));
			}
			return null;
		}

		private static OperationBase CreateOperator(string name)
		{
			switch (name)
			{
				case "abs": return new AbsOp();
				case "add": return new AddOp();
				case "and": return new AndOp();
				case "atan": return new Atan2Op();
				case "bitshift": return new BitShiftOp();
				case "ceiling": return new CeilingOp();
				case "copy": return new RepeatBlock();
				case "cos": return new CosOp();
				case "cvi": return new IntCastOp();
				case "cvr": return new NopOp();
				case "div": return new DivideOp();
				case "dup": return new DupOp();
				case "eq": return new EqualOp();
				case "exch": return new ExchOp();
				case "exp": return new PowOp();
				case "false": return new PushZeroOp();
				case "floor": return new FloorOp();
				case "ge": return new GreaterOrEqualOp();
				case "gt": return new GreaterOp();
				case "idiv": return new IntDivideOp();
				case "index": return new ResizeStack();
				case "le": return new LessOrEqual();
				case "ln": return new LogOp();
				case "log": return new Log10Op();
				case "lt": return new LessOp();
				case "mod": return new ModuloOp();
				case "mul": return new MultiplyOp();
				case "ne": return new NotEqualOp();
				case "neg": return new NegateOp();
				case "not": return new NotOp();
				case "or": return new BitwiseOr();
				case "pop": return new PopOp();
				case "roll": return new CopyRange();
				case "round": return new RoundOp();
				case "sin": return new SinOp();
				case "sqrt": return new SqrtOp();
				case "sub": return new SubtractOp();
				case "true": return new PushOneOp();
				case "truncate": return new TruncateOp();
				case "xor": return new BitwiseXor();
				default: return new UnsupportedOperation(name);
			}
		}

		/// <summary>
		/// Splits the code into braces and words; a "%" starts a comment that runs to the line end.
		/// </summary>
		private static List<string> Tokenize(string text)
		{
			List<string> tokens = new List<string>();
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (c == '%')
				{
					while (i < text.Length && text[i] != '\r' && text[i] != '\n')
						i++;
				}
				else if (c == '{' || c == '}')
				{
					tokens.Add(c.ToString());
					i++;
				}
				else if (char.IsWhiteSpace(c) || c == '\0')
				{
					i++;
				}
				else
				{
					int start = i;
					while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '{' && text[i] != '}' && text[i] != '%' && text[i] != '\0')
						i++;
					tokens.Add(text.Substring(start, i - start));
				}
			}
			return tokens;
		}

		private static float Clip(float value, float[] bounds, int index)
		{
			if (bounds == null || bounds.Length < 2 * index + 2)
				return value;
			return Math.Min(Math.Max(value, bounds[2 * index]), bounds[2 * index + 1]);
		}
	}
}
