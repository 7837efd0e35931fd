/*
 * Converts a GDI+ GraphicsPath into a flat list of glyph segments with relative coordinates,
 * builds a text-show operator from glyph names, data and codes, and formats values through
 * printf-style and picture-style helpers. BuildSegments emits a CoordinateSegment holding each
 * point group's numbers followed by the matching operator segment, and ends with one EndSegment.
 * When run, that EndSegment reads the operands collected so far into a glyph state. printf
 * rewrites each regex match of the format in place, using FormatSigned, FormatUnsigned and
 * ChangeSeparators for numbers. printx walks a picture string against a source string, and two
 * color helpers convert between component arrays and arrays headed by a color-space name.
 */
using System;
using System.Globalization;

namespace App.Text
{
	internal class PathConverter
	{
		internal PathConverter()
		{
		}

		/// <summary>
		/// The result pairs each path element with its operands: a CoordinateSegment with the
		/// numbers, then a Move, Line or Curve segment, and a CloseSegment after an element whose
		/// last point ends a subpath. Coordinates after the first move are deltas from the previous
		/// end point. For example, a start at (10,20) followed by a line to (15,20) gives [10,20]
		/// Move, then [5,0] Line. An empty path yields only the advance width (if positive) and the
		/// EndSegment.
		/// </summary>
		internal GlyphFilter[] BuildSegments(System.Drawing.Drawing2D.GraphicsPath path, float advanceWidth)
		{
			System.Collections.Generic.List<GlyphFilter> segments = new System.Collections.Generic.List<GlyphFilter>();
			bool isFirst = true;
			if (path.PointCount != 0)
			{
				System.Drawing.PointF[] points = path.PathPoints;
				byte[] types = path.PathTypes;
				int index = 0;
				System.Drawing.PointF lastPoint = points[0];
				while (index < points.Length)
				{
					byte type = types[index];
					float[] moveValues;
					float[] lineValues;
					float[] curveValues;
					// The low three bits of a GDI+ path type give the point kind (0 start, 1 line,
					// 3 Bézier); the higher bits are flags, such as 0x80 for the close-subpath
					// flag checked below.
					int pointType = type & 7;
					switch (pointType)
					{
					case 0:
						// Only the very first start point is written as absolute coordinates,
						// preceded by advanceWidth when it is positive; later starts are relative
						// to the previous end point.
						if (isFirst)
						{
							if (advanceWidth > 0f)
							{
								moveValues = new float[]
								{
									advanceWidth,
									points[index].X,
									points[index].Y
								};
							}
							else
							{
								moveValues = new float[]
								{
									points[index].X,
									points[index].Y
								};
							}
							isFirst = false;
						}
						else
						{
							moveValues = new float[]
							{
								points[index].X - lastPoint.X,
								points[index].Y - lastPoint.Y
							};
						}
						segments.Add(new CoordinateSegment(moveValues));
						segments.Add(new MoveSegment());
						lastPoint = points[index];
						index++;
						break;
					case 1:
						lineValues = new float[]
						{
							points[index].X - lastPoint.X,
							points[index].Y - lastPoint.Y
						};
						segments.Add(new CoordinateSegment(lineValues));
						segments.Add(new LineSegment());
						lastPoint = points[index];
						index++;
						break;
					// A Bézier occupies three consecutive points, the two control points and the
					// end point. Each delta is taken from the point before it, so the end point
					// becomes the new reference.
					case 3:
						curveValues = new float[]
						{
							points[index].X - lastPoint.X,
							points[index].Y - lastPoint.Y,
							points[index + 1].X - points[index].X,
							points[index + 1].Y - points[index].Y,
							points[index + 2].X - points[index + 1].X,
							points[index + 2].Y - points[index + 1].Y
						};
						segments.Add(new CoordinateSegment(curveValues));
						segments.Add(new CurveSegment());
						lastPoint = points[index + 2];
						index += 3;
						break;
					}
					// index already points past the element, so index - 1 is the element's last
					// point, which carries the close flag for its subpath.
					if ((types[index - 1] & 128) != 0)
					{
						segments.Add(new CloseSegment());
					}
				}
			}
			else if (advanceWidth > 0f)
			{
				segments.Add(new CoordinateSegment(new float[]
				{
					advanceWidth
				}));
			}
			segments.Add(new EndSegment());
			return segments.ToArray();
		}
	}
	/// <summary>
	/// Keeps the operand array it was given; BuildSegments places one directly before each operator
	/// segment it describes.
	/// </summary>
	internal class CoordinateSegment : GlyphFilter
	{
		private readonly float[] values;

		internal CoordinateSegment(float[] values)
		{
			this.values = values;
		}
	}
	internal class MoveSegment : GlyphFilter
	{
		internal MoveSegment()
		{
		}
	}
	internal class LineSegment : GlyphFilter
	{
		internal LineSegment()
		{
		}
	}
	internal class CurveSegment : GlyphFilter
	{
		internal CurveSegment()
		{
		}
	}
	internal class CloseSegment : GlyphFilter
	{
		internal CloseSegment()
		{
		}
	}
	internal class EndSegment : GlyphFilter
	{
		internal EndSegment()
		{
		}

		/// <summary>
		/// Interprets the operand count: 1 sets the advance width, 4 sets an item style from x, y
		/// and two codes, and 5 does both, with the width first. Any other count sets nothing. The
		/// operands are cleared and every open figure is closed either way, and the method returns
		/// true.
		/// </summary>
		internal override bool Execute(System.Drawing.Drawing2D.GraphicsPath path, GlyphState state)
		{
			FloatStack operands = state.GetOperands();
			int count = operands.GetCount();
			int index = 0;
			if (count == 1)
			{
				state.SetAdvanceWidth(operands.ItemAt(index++));
			}
			if (count == 4)
			{
				float x = operands.ItemAt(index++);
				float y = operands.ItemAt(index++);
				// The codes arrive as floats on the operand stack and are truncated to uint by the
				// cast.
				uint firstCode = (uint)operands.ItemAt(index++);
				uint secondCode = (uint)operands.ItemAt(index++);
				state.SetItemStyle(new ItemStyle(firstCode, secondCode, x, y));
			}
			if (count == 5)
			{
				state.SetAdvanceWidth(operands.ItemAt(index++));
				float x2 = operands.ItemAt(index++);
				float y2 = operands.ItemAt(index++);
				uint firstCode2 = (uint)operands.ItemAt(index++);
				uint secondCode2 = (uint)operands.ItemAt(index++);
				state.SetItemStyle(new ItemStyle(firstCode2, secondCode2, x2, y2));
			}
			operands.Clear();
			path.CloseAllFigures();
			return true;
		}
	}
	internal class EmptySegment
	{
		internal EmptySegment()
		{
		}
	}
	internal class TextShowOperator : TextOperatorBase
	{
		private GlyphEncoder encoder;

		private FontNameHolder fontNameHolder;

		private TextObjectBuilder textBuilder;

		private CharMapper charMapper;

		private TextStateHolder textState;

		private GlyphDataTable glyphTable;

		private CodeListItem codeList;

		private bool visible;

		internal TextShowOperator(FontStream stream) : base(stream)
		{
		}

		/// <summary>
		/// Assembles the item sequence in a fixed order: code point of the name, code list of the
		/// glyph names, render codes, glyph table, bounds, an optional scale matrix, and an empty
		/// operand item. The mapper that produced the codes is kept in charMapper.
		/// </summary>
		internal TextShowOperator(string name, System.Drawing.RectangleF bounds, float scale, FontInfo fontInfo, string[] glyphNames, byte[][] glyphData, ushort[] codes) : base(null)
		{
			this.encoder = new GlyphEncoder();
			this.fontNameHolder = new FontNameHolder(name);
			System.Collections.Generic.List<ushort> list = new System.Collections.Generic.List<ushort>();
			CharMapper mapper = new CharMapper();
			CodePointItem codePoint = new CodePointItem((uint)mapper.GetCode(name));
			ScaleMatrix matrix = null;
			// A scale of 0 or 1000 adds no matrix; otherwise the matrix scales both axes by
			// 1/scale, so 2048 gives a factor of about 0.000488.
			if (scale != 0f && scale != 1000f)
			{
				float factor = 1f / scale;
				matrix = new ScaleMatrix(factor, 0f, 0f, factor, 0f, 0f);
			}
			for (int i = 0; i < glyphNames.Length; i++)
			{
				list.Add(mapper.GetCode(glyphNames[i]));
			}
			CodeListItem item = new CodeListItem(list.ToArray());
			this.glyphTable = new GlyphDataTable(glyphData);
			EmptyOperands item2 = new EmptyOperands(new ContentItem[0]);
			System.Collections.Generic.List<ContentItem> list2 = new System.Collections.Generic.List<ContentItem>();
			list2.Add(codePoint);
			list2.Add(item);
			list2.Add(new RenderCodeItem(codes));
			list2.Add(this.glyphTable);
			list2.Add(new BoundsItem(bounds.X, bounds.Y, bounds.Width, bounds.Height));
			if (matrix != null)
			{
				list2.Add(matrix);
			}
			list2.Add(item2);
			ItemSequence sequence = new ItemSequence(list2.ToArray());
			this.textBuilder = new TextObjectBuilder(sequence);
			this.charMapper = mapper;
			this.textState = new TextStateHolder();
		}

		internal bool IsVisible()
		{
			return this.visible;
		}
	}
	internal class FontDescriptorEntry : FontEntryBase
	{
		/// <summary>
		/// Key taken from the string table and passed to the base constructor for every instance.
		/// </summary>
		internal static readonly string ResourceKey = StringTable.DecodeText349();

		private ushort minCode;

		private ushort maxCode;

		private ushort defaultCode;

		private byte[] rawData;

		internal FontDescriptorEntry(FontStream stream, GlyphSource source) : base(stream, FontDescriptorEntry.ResourceKey, source)
		{
		}

		internal ushort MinCode()
		{
			return this.minCode;
		}

		internal ushort MaxCode()
		{
			return this.maxCode;
		}

		internal byte[] RawData()
		{
			return this.rawData;
		}
	}
}
namespace Vintasoft.Imaging.Pdf.JavaScriptApi
{
	public class PdfJsObject
	{
		protected PdfJsObject()
		{
		}
	}

	public class PdfJsUtil : PdfJsObject
	{
		public PdfJsUtil()
		{
		}

		/// <summary>
		/// Substitutions are done in place in the builder. After each match the search resumes just
		/// after the inserted text, so replacement text is never parsed as a format. Any exception,
		/// such as a missing argument reaching ToInt64 or a non-numeric positional group, is
		/// absorbed by the catch, and the text substituted so far is returned.
		/// </summary>
		public string printf(string cFormat, params object[] arguments)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			try
			{
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(App.Text.StringTable.ReadSegment_65636_156());
				System.Text.RegularExpressions.Match match = null;
				string text = string.Empty;
				int argumentCounter = 0;
				int index;
				object oData = null;
				bool leftAlign = false;
				bool alternate = false;
				bool plusSign = false;
				bool spaceSign = false;
				bool zeroPad = false;
				bool shortOne = false;
				bool appendDecimalSeparator = false;
				int width = 0;
				int precision = 0;
				char sizeModifier = '\0';
				char conversion = '\0';
				char padChar = ' ';
				stringBuilder.Append(cFormat);
				match = regex.Match(stringBuilder.ToString());
				while (match.Success)
				{
					// Without a positional group the next sequential argument is used. The
					// positional group's last character is dropped and the 1-based number is made
					// 0-based, so a group whose digits are 3 selects arguments[2].
					index = argumentCounter;
					if (match.Groups[2] != null && match.Groups[2].Value.Length > 0)
					{
						string position = match.Groups[2].Value.Substring(0, match.Groups[2].Value.Length - 1);
						index = Convert.ToInt32(position) - 1;
					}
					alternate = false;
					leftAlign = false;
					plusSign = false;
					spaceSign = false;
					zeroPad = false;
					shortOne = false;
					appendDecimalSeparator = false;
					if (match.Groups[3] != null && match.Groups[3].Value.Length > 0)
					{
						string flags = match.Groups[3].Value;
						alternate = (flags.IndexOf('#') >= 0);
						leftAlign = (flags.IndexOf('-') >= 0);
						plusSign = (flags.IndexOf('+') >= 0);
						spaceSign = (flags.IndexOf(' ') >= 0);
						shortOne = (flags.IndexOf('\'') >= 0);
						// When both a plus flag and a space flag are given, the plus flag wins.
						if (plusSign)
						{
							if (spaceSign)
							{
								spaceSign = false;
							}
						}
					}
					padChar = ' ';
					// int.MinValue stands for "no width" here and in the format helpers. An
					// explicit width of 0 is treated the same, and a width written with a leading
					// 0 turns on zero padding.
					width = int.MinValue;
					if (match.Groups[4] != null && match.Groups[4].Value.Length > 0)
					{
						width = Convert.ToInt32(match.Groups[4].Value);
						if (width == 0)
						{
							width = int.MinValue;
						}
						else
						{
							zeroPad = (match.Groups[4].Value[0] == '0');
						}
					}
					if (zeroPad)
					{
						padChar = '0';
					}
					// Left alignment overrides zero padding, so padding falls back to spaces.
					if (leftAlign && zeroPad)
					{
						zeroPad = false;
						padChar = ' ';
					}
					precision = int.MinValue;
					if (match.Groups[5] != null && match.Groups[5].Value.Length > 0)
					{
						precision = Convert.ToInt32(match.Groups[5].Value);
					}
					sizeModifier = '\0';
					if (match.Groups[6] != null && match.Groups[6].Value.Length > 0)
					{
						sizeModifier = match.Groups[6].Value[0];
					}
					conversion = '\0';
					if (match.Groups[7] != null && match.Groups[7].Value.Length > 0)
					{
						conversion = match.Groups[7].Value[0];
					}
					// An 'f' without a precision is formatted with zero decimals and then has the
					// invariant decimal separator appended. Other conversions except s, c, x, X
					// and o default to precision 6.
					if (precision == int.MinValue && conversion == 'f')
					{
						precision = 0;
						appendDecimalSeparator = true;
					}
					if (precision == int.MinValue && conversion != 's' && conversion != 'c' && char.ToUpper(conversion) != 'X' && conversion != 'o')
					{
						precision = 6;
					}
					if (arguments == null || index >= arguments.Length)
					{
						oData = null;
					}
					else
					{
						oData = arguments[index];
						// The 'h' modifier narrows int and long arguments to 16 bits and the
						// unsigned ones to ushort. 'l' widens 16- and 32-bit arguments to 64 bits.
						// Other argument types pass through unchanged.
						if (sizeModifier == 'h')
						{
							if (oData is int)
							{
								oData = (short)((int)oData);
							}
							else if (oData is long)
							{
								oData = (short)((long)oData);
							}
							else if (oData is uint)
							{
								oData = (ushort)((uint)oData);
							}
							else if (oData is ulong)
							{
								oData = (ushort)((ulong)oData);
							}
						}
						else if (sizeModifier == 'l')
						{
							if (oData is short)
							{
								oData = (long)((short)oData);
							}
							else if (oData is int)
							{
								oData = (long)((int)oData);
							}
							else if (oData is ushort)
							{
								oData = (ulong)((ushort)oData);
							}
							else if (oData is uint)
							{
								oData = (ulong)((uint)oData);
							}
						}
					}
					text = string.Empty;
					switch (conversion)
					{
					case '%':
						text = App.Text.StringTable.ReadSegment_1580_2();
						break;
					case 'd':
					{
						// 'd' truncates a fractional argument toward zero and ignores precision,
						// always passing int.MinValue.
						long integerValue = PdfJsUtil.ToInt64(oData, false);
						text = PdfJsUtil.FormatSigned(shortOne ? App.Text.StringTable.GroupedNumberFormat() : App.Text.StringTable.IntegerFormat(), alternate, width, int.MinValue, leftAlign, plusSign, spaceSign, padChar, integerValue);
						argumentCounter++;
						break;
					}
					case 'f':
						text = PdfJsUtil.FormatSigned(shortOne ? App.Text.StringTable.GroupedNumberFormat() : App.Text.StringTable.FixedPointFormat(), alternate, width, precision, leftAlign, plusSign, spaceSign, padChar, oData);
						if (appendDecimalSeparator)
						{
							NumberFormatInfo numberFormat = CultureInfo.InvariantCulture.NumberFormat;
							text += numberFormat.NumberDecimalSeparator;
						}
						argumentCounter++;
						break;
					case 'x':
					{
						long hexValue = PdfJsUtil.ToInt64(oData, false);
						// Only non-negative values are formatted as hex, with no width or flags; a
						// negative value becomes a fixed string from the table.
						if (hexValue >= 0L)
						{
							text = PdfJsUtil.FormatUnsigned(App.Text.StringTable.HexFormat(), false, 0, 0, false, ' ', hexValue);
						}
						else
						{
							text = App.Text.StringTable.DecodeText2152();
						}
						argumentCounter++;
						break;
					}
					case 's':
						// Strings are padded to the width with padChar, on the right when
						// left-aligned and on the left otherwise, and are never truncated.
						text = Convert.ToString(oData, CultureInfo.InvariantCulture);
						if (width != int.MinValue)
						{
							if (leftAlign)
							{
								text = text.PadRight(width, padChar);
							}
							else
							{
								text = text.PadLeft(width, padChar);
							}
						}
						argumentCounter++;
						break;
					// Unknown conversions produce table text built around the conversion
					// character, and still consume an argument.
					default:
						text = string.Format(CultureInfo.InvariantCulture, App.Text.StringTable.ReadSegment_63006_8(), new object[]
						{
							conversion
						});
						argumentCounter++;
						break;
					}
					// The separator-style group trims its leading commas and selects a style: 0
					// groups with ',' and uses '.' as the decimal separator, 1 uses '.' with no
					// grouping, 2 groups with '.' and uses ',', and 3 uses ',' with no grouping.
					// Other values leave the text alone, and x and s results are never changed.
					if (conversion != 'x' && conversion != 's' && match.Groups[1] != null && match.Groups[1].Value.Length > 0)
					{
						string separatorStyle = match.Groups[1].Value.TrimStart(new char[]
						{
							','
						});
						switch (Convert.ToInt32(separatorStyle))
						{
						case 0:
							text = PdfJsUtil.ChangeSeparators(text, ',', '.');
							break;
						case 1:
							text = PdfJsUtil.ChangeSeparators(text, '\0', '.');
							break;
						case 2:
							text = PdfJsUtil.ChangeSeparators(text, '.', ',');
							break;
						case 3:
							text = PdfJsUtil.ChangeSeparators(text, '\0', ',');
							break;
						}
					}
					stringBuilder.Remove(match.Index, match.Length);
					stringBuilder.Insert(match.Index, text);
					match = regex.Match(stringBuilder.ToString(), match.Index + text.Length);
				}
			}
			catch
			{
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The picture codes are: '?' copies any character, 'X' copies the next letter or digit,
		/// 'A' the next letter and '9' the next digit, skipping source characters that don't fit.
		/// '*' copies the rest. '&gt;', '&lt;' and '=' switch to upper, lower or unchanged case,
		/// and a backslash emits the following picture character literally. Any other picture
		/// character is emitted as is. For example, "(999) 999" over "5551234" gives "(555) 123".
		/// An exhausted source emits only literals.
		/// </summary>
		public string printx(string cFormat, string cSource)
		{
			string text = cSource;
			int position = 0;
			string result = string.Empty;
			bool upperCase = false;
			bool lowerCase = false;
			string part = string.Empty;
			try
			{
				for (int i = 0; i < cFormat.Length; i++)
				{
					char c = cFormat[i];
					part = string.Empty;
					switch (c)
					{
					case '?':
						if (position < text.Length)
						{
							char character = text[position++];
							part = character.ToString();
						}
						break;
					case 'X':
						if (position < text.Length)
						{
							while (position < text.Length && !char.IsLetterOrDigit(text[position]))
							{
								position++;
							}
							if (position < text.Length)
							{
								char character = text[position++];
								part = character.ToString();
							}
						}
						break;
					case 'A':
						if (position < text.Length)
						{
							while (position < text.Length && !char.IsLetter(text[position]))
							{
								position++;
							}
							if (position < text.Length)
							{
								char character = text[position++];
								part = character.ToString();
							}
						}
						break;
					case '9':
						if (position < text.Length)
						{
							while (position < text.Length && !char.IsDigit(text[position]))
							{
								position++;
							}
							if (position < text.Length)
							{
								char character = text[position++];
								part = character.ToString();
							}
						}
						break;
					case '*':
						if (position < text.Length)
						{
							part = text.Substring(position);
							position = text.Length;
						}
						break;
					case '>':
						upperCase = true;
						lowerCase = false;
						break;
					case '<':
						upperCase = false;
						lowerCase = true;
						break;
					case '=':
						upperCase = false;
						lowerCase = false;
						break;
					default:
						if (c == '\\')
						{
							i++;
							// A trailing backslash emits nothing and ends the loop.
							if (i >= cFormat.Length)
							{
								break;
							}
						}
						part = cFormat[i].ToString();
						break;
					}
					if (!string.IsNullOrEmpty(part))
					{
						if (lowerCase)
						{
							result += part.ToLowerInvariant();
						}
						else if (upperCase)
						{
							result += part.ToUpperInvariant();
						}
						else
						{
							result += part;
						}
					}
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// The first element names the color space and selects whether 1, 3 or 4 numeric components
		/// follow. An unrecognised name returns null, and too few elements throw.
		/// </summary>
		internal static float[] DecodeColorArray(object[] color)
		{
			if (color == null || color.Length == 0)
			{
				return null;
			}
			string colorSpace = (string)color[0];
			if (colorSpace == App.Text.StringTable.SingleComponentColorSpace())
			{
				return new float[]
				{
					Convert.ToSingle(color[1])
				};
			}
			if (colorSpace == App.Text.StringTable.ReadSegment_17586_6())
			{
				return new float[]
				{
					Convert.ToSingle(color[1]),
					Convert.ToSingle(color[2]),
					Convert.ToSingle(color[3])
				};
			}
			if (colorSpace == App.Text.StringTable.ReadSegment_40496_8())
			{
				return new float[]
				{
					Convert.ToSingle(color[1]),
					Convert.ToSingle(color[2]),
					Convert.ToSingle(color[3]),
					Convert.ToSingle(color[4])
				};
			}
			return null;
		}

		/// <summary>
		/// The inverse of DecodeColorArray, with components widened to double. Any length other
		/// than 1, 3 or 4, and an empty or null array, give a one-element array holding the default
		/// color-space name.
		/// </summary>
		internal static object[] EncodeColorArray(float[] components)
		{
			if (components != null && components.Length > 0)
			{
				switch (components.Length)
				{
				case 1:
					return new object[]
					{
						App.Text.StringTable.SingleComponentColorSpace(),
						(double)components[0]
					};
				case 3:
					return new object[]
					{
						App.Text.StringTable.ReadSegment_17586_6(),
						(double)components[0],
						(double)components[1],
						(double)components[2]
					};
				case 4:
					return new object[]
					{
						App.Text.StringTable.ReadSegment_40496_8(),
						(double)components[0],
						(double)components[1],
						(double)components[2],
						(double)components[3]
					};
				}
			}
			return new object[]
			{
				App.Text.StringTable.DefaultColorSpace()
			};
		}

		private static bool IsNumeric(object value)
		{
			return value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal;
		}

		/// <summary>
		/// With allowZero the test is "not negative". Unsigned types and char are then always true,
		/// and without allowZero they are true when nonzero. Any other type, including bool,
		/// returns false.
		/// </summary>
		private static bool IsPositive(object value, bool allowZero)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.SByte:
				if (!allowZero)
				{
					return (sbyte)value > 0;
				}
				return (sbyte)value >= 0;
			case TypeCode.Int16:
				if (!allowZero)
				{
					return (short)value > 0;
				}
				return (short)value >= 0;
			case TypeCode.Int32:
				if (!allowZero)
				{
					return (int)value > 0;
				}
				return (int)value >= 0;
			case TypeCode.Int64:
				if (!allowZero)
				{
					return (long)value > 0L;
				}
				return (long)value >= 0L;
			case TypeCode.Single:
				if (!allowZero)
				{
					return (float)value > 0f;
				}
				return (float)value >= 0f;
			case TypeCode.Double:
				if (!allowZero)
				{
					return (double)value > 0.0;
				}
				return (double)value >= 0.0;
			case TypeCode.Decimal:
				if (!allowZero)
				{
					return (decimal)value > default(decimal);
				}
				return (decimal)value >= default(decimal);
			case TypeCode.Byte:
				return allowZero || (byte)value > 0;
			case TypeCode.UInt16:
				return allowZero || (ushort)value > 0;
			case TypeCode.UInt32:
				return allowZero || (uint)value != 0u;
			case TypeCode.UInt64:
				return allowZero || (ulong)value != 0uL;
			case TypeCode.Char:
				return allowZero || (char)value > '\0';
			default:
				return false;
			}
		}

		/// <summary>
		/// Floating and decimal values are truncated unless round is set, in which case Math.Round
		/// rounds halves to even. A ulong above long.MaxValue comes out negative in the default
		/// unchecked context, and unknown types give 0.
		/// </summary>
		private static long ToInt64(object value, bool round)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.SByte:
				return (long)((sbyte)value);
			case TypeCode.Int16:
				return (long)((short)value);
			case TypeCode.Int32:
				return (long)((int)value);
			case TypeCode.Int64:
				return (long)value;
			case TypeCode.Byte:
				return (long)((byte)value);
			case TypeCode.UInt16:
				return (long)((ushort)value);
			case TypeCode.UInt32:
				return (long)((uint)value);
			case TypeCode.UInt64:
				return (long)((ulong)value);
			case TypeCode.Single:
				if (!round)
				{
					return (long)((float)value);
				}
				return (long)Math.Round((double)((float)value));
			case TypeCode.Double:
				if (!round)
				{
					return (long)((double)value);
				}
				return (long)Math.Round((double)value);
			case TypeCode.Decimal:
				if (!round)
				{
					return (long)((decimal)value);
				}
				return (long)Math.Round((decimal)value);
			default:
				return 0L;
			}
		}

		/// <summary>
		/// alignFormat and valueFormat are format strings passed to string.Format. alignFormat
		/// holds the width, with an extra table entry in front of it when left-aligned; valueFormat
		/// joins the given format with the precision. A non-numeric value yields an empty string.
		/// </summary>
		private static string FormatUnsigned(string format, bool alternate, int width, int precision, bool leftAlign, char padChar, object value)
		{
			string text = string.Empty;
			string alignFormat = App.Text.StringTable.ReadSegment_3420_4() + ((width != int.MinValue) ? (App.Text.StringTable.ReadSegment_1522_2() + (leftAlign ? App.Text.StringTable.DecodeText2152() : string.Empty) + width) : string.Empty) + App.Text.StringTable.DecodeText225();
			string valueFormat = App.Text.StringTable.ReadSegment_61376_6() + format + ((precision != int.MinValue) ? precision.ToString() : string.Empty) + App.Text.StringTable.DecodeText225();
			if (PdfJsUtil.IsNumeric(value))
			{
				text = string.Format(CultureInfo.InvariantCulture, valueFormat, new object[]
				{
					value
				});
				if (leftAlign || padChar == ' ')
				{
					if (alternate)
					{
						text = ((format == App.Text.StringTable.AlternateHexFormat()) ? App.Text.StringTable.ReadSegment_27962_4() : App.Text.StringTable.ReadSegment_38410_4()) + text;
					}
					text = string.Format(CultureInfo.InvariantCulture, alignFormat, new object[]
					{
						text
					});
				}
				else
				{
					// With zero padding the number is padded first and the alternate prefix is
					// added after it, so two columns are reserved for that prefix inside the
					// width.
					if (width != int.MinValue)
					{
						text = text.PadLeft(width - (alternate ? 2 : 0), padChar);
					}
					if (alternate)
					{
						text = ((format == App.Text.StringTable.AlternateHexFormat()) ? App.Text.StringTable.ReadSegment_27962_4() : App.Text.StringTable.ReadSegment_38410_4()) + text;
					}
				}
			}
			return text;
		}

		private static string FormatSigned(string format, bool alternate, int width, int precision, bool leftAlign, bool plusSign, bool spaceSign, char padChar, object value)
		{
			string text = string.Empty;
			string alignFormat = App.Text.StringTable.ReadSegment_3420_4() + ((width != int.MinValue) ? (App.Text.StringTable.ReadSegment_1522_2() + (leftAlign ? App.Text.StringTable.DecodeText2152() : string.Empty) + width) : string.Empty) + App.Text.StringTable.DecodeText225();
			// An absent precision falls back to a fixed table entry rather than being left empty
			// as in FormatUnsigned.
			string valueFormat = App.Text.StringTable.ReadSegment_61376_6() + format + ((precision != int.MinValue) ? precision.ToString() : App.Text.StringTable.ReadSegment_136_2()) + App.Text.StringTable.DecodeText225();
			if (PdfJsUtil.IsNumeric(value))
			{
				text = string.Format(CultureInfo.InvariantCulture, valueFormat, new object[]
				{
					value
				});
				if (leftAlign || padChar == ' ')
				{
					// Non-negative values get the plus or space prefix before alignment; negative
					// values keep the prefix produced by formatting.
					if (PdfJsUtil.IsPositive(value, true))
					{
						text = (plusSign ? App.Text.StringTable.ReadSegment_1050_2() : (spaceSign ? App.Text.StringTable.SpacePrefix() : string.Empty)) + text;
					}
					text = string.Format(CultureInfo.InvariantCulture, alignFormat, new object[]
					{
						text
					});
				}
				else
				{
					// For zero padding, the one-character prefix that is later restored for
					// negative values is removed. The number is padded to width - 1, and then the
					// sign prefix, or padChar for a plain non-negative value with a width, fills
					// the last column. If formatting gives 42 with width 5, the result is "0042"
					// and then "00042".
					if (text.StartsWith(App.Text.StringTable.DecodeText2152()))
					{
						text = text.Substring(1);
					}
					if (width != int.MinValue)
					{
						text = text.PadLeft(width - 1, padChar);
					}
					if (PdfJsUtil.IsPositive(value, true))
					{
						text = (plusSign ? App.Text.StringTable.ReadSegment_1050_2() : (spaceSign ? App.Text.StringTable.SpacePrefix() : ((width != int.MinValue) ? padChar.ToString() : string.Empty))) + text;
					}
					else
					{
						text = App.Text.StringTable.DecodeText2152() + text;
					}
				}
			}
			return text;
		}

		/// <summary>
		/// The first step replaces every ',' or every '.' with decimalSeparator, depending on which
		/// table entry the text contains. Grouping then walks left from the decimal separator, or
		/// from the end, inserting groupSeparator every three characters and stopping at a
		/// non-digit such as a sign. Taking "1234567.5" after the replacement step, with ',' as the
		/// group separator and '.' as the decimal separator, inserts at 4 and then at 1, giving
		/// "1,234,567.5".
		/// </summary>
		private static string ChangeSeparators(string value, char groupSeparator, char decimalSeparator)
		{
			string text = value;
			if (value.Contains(App.Text.StringTable.ReadSegment_1522_2()))
			{
				text = value.Replace(',', decimalSeparator);
			}
			else if (value.Contains(App.Text.StringTable.ReadSegment_94_2()))
			{
				text = value.Replace('.', decimalSeparator);
			}
			if (groupSeparator != '\0')
			{
				int position = text.IndexOf(decimalSeparator);
				if (position == -1)
				{
					position = text.Length;
				}
				while (position > 3)
				{
					position -= 3;
					if (position != 0 && !char.IsNumber(text, position - 1))
					{
						break;
					}
					text = text.Insert(position, groupSeparator.ToString());
				}
			}
			return text;
		}
	}
}
