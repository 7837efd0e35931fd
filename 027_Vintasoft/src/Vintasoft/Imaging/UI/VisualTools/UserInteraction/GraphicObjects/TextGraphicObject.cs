using System;
using System.Drawing;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction.GraphicObjects
{
	/// <summary>
	/// Text that is positioned on image viewer.
	/// </summary>
	public class TextGraphicObject : GraphicObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TextGraphicObject"/> class.
		/// </summary>
		public TextGraphicObject()
		{
		}

		AnchorType _anchor = AnchorType.Top | AnchorType.Left;
		/// <summary>
		/// Gets or sets the way a text item is anchored to its parent.
		/// </summary>
		public AnchorType Anchor
		{
			get
			{
				return _anchor;
			}
			set
			{
				if (_anchor == value)
					return;

				_anchor = value;

				OnStateChanged(EventArgs.Empty);
			}
		}


		string _text = string.Empty;
		/// <summary>
		/// Gets or sets a text to be displayed.
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				if (_text == value)
					return;

				_text = value;
				// The cached text size is recomputed on each text change; with empty text or no
				// font it becomes Size.Empty, which gives a zero-sized bounding box.
				if (_text != string.Empty && _font != null)
					_textSize = TextRenderer.MeasureText(_text, _font);
				else
					_textSize = Size.Empty;
				OnStateChanged(EventArgs.Empty);
			}
		}


		Font _font = new Font("Times New Roman", 12);
		/// <summary>
		/// Gets or sets a font of text to be displayed.
		/// </summary>
		public Font Font
		{
			get
			{
				return _font;
			}
			set
			{
				// Compares references, so assigning a different Font instance with equal settings
				// still remeasures and raises StateChanged.
				if (_font == value)
					return;

				_font = value;
				// Same rule as in the Text setter: the size is measured only when both font and
				// text are present, and otherwise the cached size is cleared.
				if (_font != null && _text != string.Empty)
					_textSize = TextRenderer.MeasureText(_text, _font);
				else
					_textSize = Size.Empty;
				OnStateChanged(EventArgs.Empty);
			}
		}


		Color _color = Color.Black;
		Brush _brush = new SolidBrush(Color.Black);
		/// <summary>
		/// Gets or sets a text color.
		/// </summary>
		public Color Color
		{
			get
			{
				return _color;
			}
			set
			{
				if (_color == value)
					return;

				_color = value;
				// The previous brush is disposed before it is replaced, because each color change
				// creates a new SolidBrush.
				if (_brush != null)
					_brush.Dispose();
				_brush = new SolidBrush(_color);
				OnStateChanged(EventArgs.Empty);
			}
		}

		PointF _loc = PointF.Empty;
		/// <summary>
		/// Gets or sets a text item location offset.
		/// </summary>
		public PointF Location
		{
			get
			{
				return _loc;
			}
			set
			{
				if (_loc == value)
					return;

				_loc = value;

				OnStateChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Last computed text position in viewer client coordinates, updated by GetDrawingBox and
		/// Draw.
		/// </summary>
		PointF _textLoc = PointF.Empty;
		Size _textSize = Size.Empty;

		#region IInteractiveObject Members

		bool _isVisible = true;
		/// <summary>
		/// Gets or sets a value indicating that interactive object is visible.
		/// </summary>
		/// <value>
		/// <b>True</b> if interactive object is visible;
		/// otherwise, <b>false</b>.
		/// </value>
		public override bool IsVisible
		{
			get
			{
				return _isVisible;
			}
			set
			{
				if (_isVisible == value)
					return;

				_isVisible = value;
				OnStateChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Returns a transformation of points between viewer and interactive object coordinates.
		/// </summary>
		/// <param name="viewer">Image viewer.</param>
		/// <value>
		/// The interactive object point transform.
		/// </value>
		public override InteractiveObjectPointTransform GetPointTransform(ImageViewer viewer)
		{
			return null;
		}			

		/// <summary>
		/// Indicates whether a point is contained in an interactive object.
		/// </summary>
		/// <param name="x">The X co-ordinate of the point to test.</param>
		/// <param name="y">The Y co-ordinate of the point to test.</param>
		/// <returns>
		/// <b>True</b> if the specified point is contained in an interactive object;
		/// otherwise, <b>false</b>.
		/// </returns>
		public override bool IsPointOnObject(float x, float y)
		{
			// Hit testing uses the position stored by the last GetDrawingBox or Draw call; before
			// either runs, the box is at the origin.
			return GetBoundingBox().Contains(x, y);
		}

		/// <summary>
		/// Returns a bounding box before drawing of an interactive object.
		/// </summary>
		/// <returns>
		/// The rectangle that represents a bounding box before drawing of an interactive object.
		/// </returns>
		public override RectangleF GetBoundingBox()
		{
			return new RectangleF(_textLoc, _textSize);
		}

		/// <summary>
		/// Calculates the location of text item.
		/// </summary>
		/// <param name="viewer">Image viewer.</param>
		public override RectangleF GetDrawingBox(ImageViewer viewer)
		{
			// Recomputes the position from the current client size and caches it, so a later
			// GetBoundingBox or IsPointOnObject sees the same rectangle.
			_textLoc = CalculateTextLocation(viewer);
			return new RectangleF(_textLoc, _textSize);
		}

		/// <summary>
		/// Draws the interactive object.
		/// </summary>
		/// <param name="viewer">Image viewer.</param>
		/// <param name="g"><see cref="System.Drawing.Graphics"/> used to paint the interactive object.</param>
		public override void Draw(ImageViewer viewer, Graphics g)
		{
			// Nothing is drawn for empty text or a hidden object, but the cached position is not
			// updated in that case.
			if (_text == string.Empty || !_isVisible)
				return;

			_textLoc = CalculateTextLocation(viewer);

			g.DrawString(_text, _font, _brush, _textLoc);
		}

	
		#endregion

		/// <summary>
		/// Calculates the location of the text item.
		/// </summary>
		/// <param name="viewer">Image viewer.</param>
		/// <returns>Location of text item.</returns>
		PointF CalculateTextLocation(ImageViewer viewer)
		{
			Rectangle rec = viewer.ClientRectangle;
			PointF loc = new PointF();
			// With no anchor flags, Location is used as an absolute position in viewer client
			// coordinates.
			if (_anchor == 0)
			{
				loc = _loc;
			}
			else
			{
				// Starts from a centered position plus the Location offset. For example, a 400
				// wide client and 100 wide text give X = 200 - 50 + offset = 150 + offset.
				loc.X = rec.Width / 2f - _textSize.Width / 2f + _loc.X;
				loc.Y = rec.Height / 2f - _textSize.Height / 2f + _loc.Y;

				// An edge applies only when its opposite edge is not also set. Top together with
				// Bottom, or Left together with Right, keeps the centered value on that axis.
				if ((_anchor & AnchorType.Top) == AnchorType.Top && (_anchor & AnchorType.Bottom) != AnchorType.Bottom)
				{
					loc.Y = _loc.Y;
				}
				if ((_anchor & AnchorType.Left) == AnchorType.Left && (_anchor & AnchorType.Right) != AnchorType.Right)
				{
					loc.X = _loc.X;
				}
				if ((_anchor & AnchorType.Bottom) == AnchorType.Bottom && (_anchor & AnchorType.Top) != AnchorType.Top)
				{
					// Bottom alignment puts the text bottom at the client bottom. For example, a
					// 300 high client and 20 high text give Y = 280 + offset.
					loc.Y = rec.Height - _textSize.Height + _loc.Y;
				}
				if ((_anchor & AnchorType.Right) == AnchorType.Right && (_anchor & AnchorType.Left) != AnchorType.Left)
				{
					loc.X = rec.Width - _textSize.Width + _loc.X;
				}
			}
			return loc;
		}
	}
}
