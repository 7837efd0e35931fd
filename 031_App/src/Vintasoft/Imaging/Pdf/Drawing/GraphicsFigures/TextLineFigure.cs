using System;
using System.ComponentModel;
using System.Drawing;

using App.Text;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Drawing;

namespace Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures
{
	/// <summary>
	/// Represents text line figure.
	/// </summary>
	public class TextLineFigure : GraphicsFigure
	{
		#region Fields

		string text;
		PdfFont font;
		float fontSize;
		PdfBrush textBrush;

		/// <summary>
		/// 0, 0 and 100 are the neutral values; only values different from these change the
		/// graphics state.
		/// </summary>
		float characterSpacing = 0F;
		float wordSpacing = 0F;
		float horizontalTextScaling = 100F;
		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TextLineFigure"/> class.
		/// </summary>
		public TextLineFigure()
			: base(1, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextLineFigure"/> class.
		/// </summary>
		/// <param name="font">A font.</param>
		/// <param name="size">A font size.</param>
		/// <param name="text">A text.</param>
		/// <param name="brush">A font brush.</param>
		public TextLineFigure(PdfFont font, float size, string text, PdfBrush brush)
			: base(1, true)
		{
			this.font = font;
			this.fontSize = size;
			this.text = text;
			this.textBrush = brush;
		}
		#endregion

		#region Properties

		/// <summary>
		/// A text.
		/// </summary>
		[Description("A text.")]
		[DefaultValue("")]
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Gets the font.
		/// </summary>
		[Description("The text font.")]
		public PdfFont Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Gets the font size.
		/// </summary>
		[Description("The text font size.")]
		public float FontSize
		{
			get
			{
				return fontSize;
			}
			set
			{
				fontSize = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Gets or sets the text brush.
		/// </summary>
		[Description("The text brush.")]
		public PdfBrush TextBrush
		{
			get
			{
				return textBrush;
			}
			set
			{
				textBrush = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Character spacing, specifying an additional spacing between character.
		/// </summary>
		[Description("The character spacing.")]
		[DefaultValue(0F)]
		public float CharacterSpacing
		{
			get
			{
				return characterSpacing;
			}
			// Unlike Text and Font, the spacing and scaling setters do not call OnChanged.
			set
			{
				characterSpacing = value;
			}
		}

		/// <summary>
		/// Word spacing, specifying an additional spacing between words.
		/// </summary>
		[Description("The word spacing.")]
		[DefaultValue(0F)]
		public float WordSpacing
		{
			get
			{
				return wordSpacing;
			}
			set
			{
				wordSpacing = value;
			}
		}

		/// <summary>
		/// Text horizontal scaling, specifying the percentage of the normal width.
		/// </summary>
		[DefaultValue(100F)]
		[Description("Text horizontal scaling, specifying the percentage of the normal width.")]
		public float HorizontalTextScaling
		{
			get
			{
				return horizontalTextScaling;
			}
			set
			{
				horizontalTextScaling = value;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Draws a figure.
		/// </summary>
		/// <param name="graphics">A graphic object, to which this figure will be drawed.</param>
		public override void DrawFigure(PdfGraphics graphics)
		{
			// Drawing is skipped entirely unless there is text, a font, a positive size and a
			// brush.
			if (text != null && font != null && fontSize > 0 && textBrush != null)
			{
				bool somethingChanged = PrepareGraphics();
				// Graphics state is saved only when something will change it, and restored
				// afterwards so later figures are unaffected.
				if (somethingChanged)
				{
					graphics.SaveGraphicsState();
					PrepareGraphics(graphics);
				}

				graphics.DrawString(text, font, fontSize, textBrush, ReferencePoints[0]);

				if (somethingChanged)
					graphics.RestoreGraphicsState();
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			TextLineFigure result = new TextLineFigure();
			CopyTo(result);

			return result;
		}

		/// <summary>
		/// Returns the area of the figure.
		/// </summary>
		/// <returns>An area of the figure.</returns>
		public override RegionF GetRegion()
		{
			if (text != null && font != null && fontSize > 0 && textBrush != null)
			{
				// Measuring uses a throwaway graphics so the same spacing and scaling settings
				// apply without touching real output.
				PdfGraphics trackGraphics = PdfGraphics.Create(new ContentStreamBuffer(), null, null, true);
				if (PrepareGraphics())
					PrepareGraphics(trackGraphics);

				float relativeX, relativeY, width, height;
				trackGraphics.MeasureString(text, font, fontSize, out relativeX, out relativeY, out width, out height);

				PointF anchor = ReferencePoints[0];
				return new RegionF(new RectangleF(anchor.X + relativeX, ReferencePoints[0].Y + relativeY, width, height));
			}

			// A figure that cannot be drawn reports an empty region.
			return new RegionF(RectangleF.Empty);
		}

		/// <summary>
		/// Copies settings of current figure to target figure.
		/// </summary>
		/// <param name="target">Target figure.</param>
		protected override void CopyTo(GraphicsFigure target)
		{
			base.CopyTo(target);

			TextLineFigure targetTextLine = target as TextLineFigure;
			if (targetTextLine == null)
				throw new ArgumentException(StringTable.DecodeText294(), StringTable.DecodeText295());

			targetTextLine.font = font;
			targetTextLine.fontSize = fontSize;
			targetTextLine.text = text;
			// The brush is cloned while the font is shared with the copy.
			targetTextLine.textBrush = PdfBrush.Clone(textBrush);
			targetTextLine.horizontalTextScaling = horizontalTextScaling;
			targetTextLine.wordSpacing = wordSpacing;
			targetTextLine.characterSpacing = characterSpacing;
		}
		#endregion

		#region Private

		/// <summary>
		/// Determines whether the graphics must be prepared.
		/// </summary>
		private bool PrepareGraphics()
		{
			bool changed = false;

			// Character spacing
			if (characterSpacing != 0F)
			{
				changed = true;
			}

			// Word spacing
			if (wordSpacing != 0F)
			{
				changed = true;
			}

			// Horizontal scaling
			if (horizontalTextScaling != 100F)
			{
				changed = true;
			}

			return changed;
		}

		/// <summary>
		/// Prepares graphics.
		/// </summary>
		private void PrepareGraphics(PdfGraphics graphics)
		{
			if (characterSpacing != 0F)
			{
				graphics.SetCharacterSpacing(characterSpacing);
			}

			if (wordSpacing != 0F)
			{
				graphics.SetWordSpacing(wordSpacing);
			}

			if (horizontalTextScaling != 100F)
			{
				graphics.SetHorizontalTextScaling(horizontalTextScaling);
			}
		}
		#endregion
	}
}
