/*
 * Interpreter state for a glyph program: two float stacks, the current point, two point buffers
 * with their counts, a style, an advance width, and hint and call counters.
 */
using System.Drawing.Drawing2D;

namespace App.Text
{
	internal class GlyphState
	{
		private FloatStack operandStack;

		private FloatStack transientStack;

		private float currentX;

		private float currentY;

		private GlyphPoint[] primaryPoints;

		private int primaryPointCount;

		private GlyphPoint[] secondaryPoints;

		private int secondaryPointCount;

		private ItemStyle currentStyle;

		private float advanceWidth;

		/// <summary>
		/// Scratch array of 16 operand slots, allocated together with the state.
		/// </summary>
		private float[] operands = new float[16];

		private bool widthSet;

		private float auxiliaryValue;

		private int hintCount;

		private int callDepth;

		internal GlyphState(GlyphPoint[] primary, int primaryCount, GlyphPoint[] secondary, int secondaryCount)
		{
			primaryPoints = primary;
			primaryPointCount = primaryCount;
			secondaryPoints = secondary;
			secondaryPointCount = secondaryCount;
			currentX = 0f;
			currentY = 0f;
			operandStack = new FloatStack();
			transientStack = new FloatStack();
			currentStyle = null;
			advanceWidth = 0f;
			auxiliaryValue = 0f;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetAdvanceWidth(float width)
		{
			// Only the first call takes effect; once widthSet is true, later widths are ignored,
			// and IsWidthSet reports that flag.
			if (!widthSet)
			{
				advanceWidth = width;
				widthSet = true;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsWidthSet()
		{
			return widthSet;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal FloatStack GetOperands()
		{
			return operandStack;
		}
	}
}
