using System;
using System.Drawing;
namespace IxbevelSoft.Barcode
{
	/// <summary>
	/// Contains the info about barcode which found by BarcodeReader.
	/// </summary>
	public sealed class BarcodeInfo : ICloneable
	{
		/// <summary>
		/// Left top barcode corner on image.
		/// </summary>
		public Point LeftTopCorner
		{
			get
			{
				int xCorner = 0, yCorner = 0;
				
				// For a rotated image the corner is computed in the scanned frame and mapped back,
				// so each rotation draws on a different stored corner.
				switch (rotateFlipType)
				{
					case RotateFlipType.Rotate90FlipNone:
					{
						xCorner = TransformX(rotateFlipType, RightTopX, GetTopY(RightTopX)); 
						yCorner = TransformY(rotateFlipType, RightTopX, GetTopY(RightTopX));
						break;
					}
					case RotateFlipType.Rotate180FlipNone:
					{
						xCorner = TransformX(rotateFlipType, RightBottomX, GetBottomY(RightBottomX));
						yCorner = TransformY(rotateFlipType, RightBottomX, GetBottomY(RightBottomX));
						break;
					}
					case RotateFlipType.Rotate270FlipNone:
						{
							xCorner = TransformX(rotateFlipType, StopLeft, GetBottomY(StopLeft));
							yCorner = TransformY(rotateFlipType, StopLeft, GetBottomY(StopLeft));
							break;
						}
					default:
					{
						xCorner = this.StartLeft; 
						yCorner = GetTopY(StartLeft);
						break;
					}
				}
					
				return new Point(xCorner, yCorner);
			}
		}

		/// <summary>
		/// Right top barcode corner on image.
		/// </summary>
		public Point RightTopCorner
		{
			get
			{
				int xCorner = 0, yCorner = 0;

				switch (rotateFlipType)
				{
					case RotateFlipType.Rotate90FlipNone:
						{
							xCorner = TransformX(rotateFlipType, RightBottomX, GetBottomY(RightBottomX));
							yCorner = TransformY(rotateFlipType, RightBottomX, GetBottomY(RightBottomX));
							break;
						}
					case RotateFlipType.Rotate180FlipNone:
						{
							xCorner = TransformX(rotateFlipType, StopLeft, GetBottomY(StopLeft));
							yCorner = TransformY(rotateFlipType, StopLeft, GetBottomY(StopLeft));
							break;
						}
					case RotateFlipType.Rotate270FlipNone:
						{
							xCorner = TransformX(rotateFlipType, StartLeft, GetTopY(StartLeft));
							yCorner = TransformY(rotateFlipType, StartLeft, GetTopY(StartLeft));
							break;
						}
					default:
						{
							xCorner = RightTopX;
							yCorner = GetTopY(RightTopX);
							break;
						}
				}

				return new Point(xCorner, yCorner);
			}
		}

		/// <summary>
		/// Left bottom barcode corner on image.
		/// </summary>
		public Point LeftBottomCorner
		{
			get
			{
				int xCorner = 0, yCorner = 0;

				switch (rotateFlipType)
				{
					case RotateFlipType.Rotate90FlipNone:
						{
							xCorner = TransformX(rotateFlipType, StartLeft, GetTopY(StartLeft));
							yCorner = TransformY(rotateFlipType, StartLeft, GetTopY(StartLeft));
							break;
						}
					case RotateFlipType.Rotate180FlipNone:
						{
							xCorner = TransformX(rotateFlipType, RightTopX, GetTopY(RightTopX));
							yCorner = TransformY(rotateFlipType, RightTopX, GetTopY(RightTopX));
							break;
						}
					case RotateFlipType.Rotate270FlipNone:
						{
							xCorner = TransformX(rotateFlipType, RightBottomX, GetBottomY(RightBottomX));
							yCorner = TransformY(rotateFlipType, RightBottomX, GetBottomY(RightBottomX));
							break;
						}
					default:
						{
							xCorner = StopLeft;
							yCorner = GetBottomY(StopLeft);
							break;
						}
				}

				return new Point(xCorner, yCorner);
			}
		}

		/// <summary>
		/// Right bottom barcode corner on image.
		/// </summary>
		public Point RightBottomCorner
		{
			get
			{
				int xCorner = 0, yCorner = 0;
				
				switch (rotateFlipType)
				{
					case RotateFlipType.Rotate90FlipNone:
					{
						xCorner = TransformX(rotateFlipType, StopLeft, GetBottomY(StopLeft));
						yCorner = TransformY(rotateFlipType, StopLeft, GetBottomY(StopLeft)); 
						break;
					}
					case RotateFlipType.Rotate180FlipNone:
					{
						xCorner = TransformX(rotateFlipType, StartLeft, GetTopY(StartLeft));
						yCorner = TransformY(rotateFlipType, StartLeft, GetTopY(StartLeft));
						break;
					}
					case RotateFlipType.Rotate270FlipNone:
						{
							xCorner = TransformX(rotateFlipType, RightTopX, GetTopY(RightTopX));
							yCorner = TransformY(rotateFlipType, RightTopX, GetTopY(RightTopX));
							break;
						}
					default:
						{
							xCorner = RightBottomX; 
							yCorner = GetBottomY(RightBottomX); 
							break;
						}
				}
				
				return new Point(xCorner, yCorner);
			}
		}

		/// <summary>
		/// Value of the barcode.
		/// </summary>
		private string value;

		/// <summary>
		/// Top of the barcode.
		/// </summary>
		private int startTop;

		/// <summary>
		/// Bottom of the barcode.
		/// </summary>
		private int startBottom;

		/// <summary>
		/// Left edge at the top of the barcode.
		/// </summary>
		private int startLeft;

		/// <summary>
		/// Right edge at the top of the barcode.
		/// </summary>
		private int startRight;

		/// <summary>
		/// Left edge at the bottom of the barcode.
		/// </summary>
		private int stopLeft;

		/// <summary>
		/// Right edge at the bottom of the barcode.
		/// </summary>
		private int stopRight;

		/// <summary>
		/// Type of the barcode.
		/// </summary>
		private BarcodeType type;

		/// <summary>
		/// Width of the image.
		/// </summary>
		private int imageWidth;
		
		/// <summary>
		/// Height of the image.
		/// </summary>
		private int imageHeight;

		/// <summary>
		/// Rotation of the image.
		/// </summary>
		private RotateFlipType rotateFlipType;

		/// <summary>
		/// Initializes new instance of the BarcodeInfo class.
		/// </summary>
		internal BarcodeInfo(string barcodeValue, int startLeft, int startRight, int stopLeft, int stopRight, int startTop, int startBottom, BarcodeType barcodeType)
		{
			this.startLeft = startLeft;
			this.startRight = startRight;
			this.stopLeft = stopLeft;
			this.stopRight = stopRight;
			
			this.startTop = startTop;
			this.startBottom = startBottom;
			
			this.value = barcodeValue;
			this.type = barcodeType;
		}

		/// <summary>
		/// Gets or sets value of decoded barcode.
		/// </summary>
		public string Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Gets the type of the barcode.
		/// </summary>
		public BarcodeType Type
		{
			get { return this.type; }
		}
		
		
		/// <summary>
		/// Returns value and type of the barcode.
		/// </summary>
		public override string ToString()
		{
			return this.value + " (" + this.type.ToString() + ")";
		}

		/// <summary>
		/// Creates a copy of the barcode info.
		/// </summary>
		public object Clone()
		{
			// Image size and rotation are not copied, so the clone reports unrotated corners until
			// SetImageInfo is called.
			BarcodeInfo b = new BarcodeInfo(this.Value, this.StartLeft, this.StartRight, this.StopLeft, this.StopRight, this.StartTop, this.StartBottom, this.Type);
			return b;
		}

		/// <summary>
		/// Top of the barcode.
		/// </summary>
		internal int StartTop
		{
			get { return this.startTop; }
			set { this.startTop = value; }
		}

		/// <summary>
		/// Bottom of the barcode.
		/// </summary>
		internal int StartBottom
		{
			get { return this.startBottom; }
			set { this.startBottom = value; }
		}

		/// <summary>
		/// Left edge at the top of the barcode.
		/// </summary>
		internal int StartLeft
		{
			get { return this.startLeft; }
			set { this.startLeft = value; }
		}

		/// <summary>
		/// Right edge at the top of the barcode.
		/// </summary>
		internal int StartRight
		{
			get { return this.startRight; }
			set { this.startRight = value; }
		}

		/// <summary>
		/// Left edge at the bottom of the barcode.
		/// </summary>
		internal int StopLeft
		{
			get { return this.stopLeft; }
			set { this.stopLeft = value; }
		}

		/// <summary>
		/// Right edge at the bottom of the barcode.
		/// </summary>
		internal int StopRight
		{
			get { return this.stopRight; }
			set { this.stopRight = value; }
		}

		/// <summary>
		/// Sets size and rotation of the image.
		/// </summary>
		internal BarcodeInfo SetImageInfo(int bigWidth, int bigHeight, RotateFlipType rotateFlipType)
		{
			this.imageWidth = bigWidth;
			this.imageHeight = bigHeight;
			this.rotateFlipType = rotateFlipType;
			// Returns this so the call can be chained onto construction.
			return this;
		}
		

		/// <summary>
		/// X coordinate of the right top corner.
		/// </summary>
		private int RightTopX
		{
			get
			{
				// val1 is the product of the left and right skews and val2 is the height squared.
				// Example: StartLeft 10, StopLeft 14, StartRight 110, StopRight 114, top 0, bottom
				// 20 give val1 16 and val2 400, so 110 - 16/416*100 is about 106.15, giving 106.
				// The products are computed in int before the conversion to float.
				float val1 = ((StopLeft - StartLeft) * (StopRight - StartRight));
				float val2 = ((StartBottom - StartTop) * (StartBottom - StartTop));

				// Equal right edges mean no skew. Returning here also avoids dividing by zero when
				// the height is zero.
				if (StopRight == StartRight) return StartRight;

				return (int)(StartRight - (float)(val1) / (float)(val1 + val2) * (StartRight - StartLeft));
			}
		}
		
		/// <summary>
		/// Returns Y coordinate of the top edge.
		/// </summary>
		internal int GetTopY(int y)
		{
			// Zero height has no slope, so the top is flat.
			if (StartBottom == StartTop) return StartTop;
			// The top edge drops in proportion to the horizontal skew. Example: StartTop 0,
			// StartLeft 10, StopLeft 14, height 20 and an argument of 110 give 0 - 100*4/20 = -20.
			return (int)(StartTop - (float)(y - StartLeft) * (float)(StopLeft - StartLeft) / (float)(StartBottom - StartTop));
		}
		
		/// <summary>
		/// Returns X coordinate of the left edge.
		/// </summary>
		internal int GetLeftX(int xPos)
		{
			if (StartBottom == StartTop) return StartLeft;
			// Integer division here truncates toward zero.
			return StartLeft + (int)((xPos - StartTop) * (StopLeft - StartLeft) / (StartBottom - StartTop));
		}

		/// <summary>
		/// X coordinate of the right bottom corner.
		/// </summary>
		private int RightBottomX
		{
			get
			{
				float val1 = ((StopLeft - StartLeft) * (StopRight - StartRight));
				float val2 = ((StartBottom - StartTop) * (StartBottom - StartTop));

				if (StopRight == StartRight) return StartRight;

				return (int)(StopRight - (float)(val1) / (float)(val1 + val2) * (StartRight - StartLeft));
			}
		}

		/// <summary>
		/// Returns Y coordinate of the bottom edge.
		/// </summary>
		internal int GetBottomY(int y)
		{
			// The bottom edge runs parallel to the top, offset by the height.
			return GetTopY(y) - StartTop + StartBottom;
		}

		/// <summary>
		/// Returns X coordinate of the right edge.
		/// </summary>
		internal int GetRightX(int xPos)
		{
			if (StartBottom == StartTop) return StartRight;
			return StartRight + (int)((xPos - StartTop) * (StopLeft - StartLeft) / (StartBottom - StartTop));
		}

		/// <summary>
		/// Transforms X coordinate according to the image rotation.
		/// </summary>
		private int TransformX(System.Drawing.RotateFlipType rft, int x, int y)
		{
			switch (rft)
			{
				case RotateFlipType.Rotate90FlipNone:
				{
					// Rotate90 maps (x, y) to (y, imageHeight - x). Example: with height 600,
					// (100, 50) maps to (50, 500).
					return y;
				}
				case RotateFlipType.Rotate180FlipNone:
				{
					// Rotate180 maps to (imageWidth - x, imageHeight - y), and Rotate270 maps to
					// (imageWidth - y, x).
					return imageWidth - x;
				}
				case RotateFlipType.Rotate270FlipNone:
				{
					return imageWidth - y;
				}
				default:
				{
					return x;
				}
			}

		}

		/// <summary>
		/// Transforms Y coordinate according to the image rotation.
		/// </summary>
		private int TransformY(System.Drawing.RotateFlipType rft, int x, int y)
		{
			switch (rft)
			{
				case RotateFlipType.Rotate90FlipNone:
				{
					return imageHeight - x;
				}
				case RotateFlipType.Rotate180FlipNone:
				{
					return imageHeight - y;
				}
				case RotateFlipType.Rotate270FlipNone:
				{
					return x;
				}
				default:
				{
					return y;
				}
			}
		}
	}
}
