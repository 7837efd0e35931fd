/*
 * Holds one recognized barcode's value and type, plus the raw coordinate and index fields from
 * which its four corner points are computed on each read. The internal constructor stores those
 * fields. GetRotatedBarcode records a rotation point and a RotateFlipType on this same object.
 * After that, every corner getter picks the unrotated point of another corner and maps it through
 * GetRotatedXPoint and GetRotatedYPoint. Nothing is cached, so changing a field through an
 * internal setter, or rotating, changes every corner read afterwards.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;


namespace Vintasoft.Barcode
{
    #region BarcodeInfo

    /// <summary>
	/// Represents an information about a barcode.
	/// </summary>
	/// <remarks>
	/// You do not have access to the constructor for the BarcodeInfo
	/// class. You create a BarcodeInfo object when you call one of 
	/// the ReadBarcodes methods of a IBarcodeReader object.
	/// </remarks>
	public sealed class BarcodeInfo : ICloneable
	{
		#region Fields

        /// <summary>
        /// These four fields are set by the constructor and the internal setters only. The
        /// constructor takes them in the order minimumXPoint, maximumXPoint, maximumYPoint,
        /// minimumYPoint, which differs from the order declared here.
        /// </summary>
        private int minimumXPoint = 0;
        private int minimumYPoint = 0;
        private int maximumXPoint = 0;
        private int maximumYPoint = 0;

        /// <summary>
        /// minimumSymbolIndex is exposed as CurrentLengthIndex. The difference MaximumSymbolIndex
        /// minus CurrentLengthIndex is the divisor in GetYPoint, GetXPointforYPoint and
        /// GetHeightPoint, so when the two are equal those methods take their guard branch.
        /// </summary>
        private int minimumSymbolIndex = 0;
        private int maximumSymbolIndex = 0;


        private string barcodeValue;
        private BarcodeType barcodeType;

        /// <summary>
        /// The rotation point stays 0 until GetRotatedBarcode sets it. The rotation helpers
        /// subtract coordinates from it for the 90, 180 and 270 degree cases.
        /// </summary>
        private int rotationPointX = 0;
        private int rotationPointY = 0;

        /// <summary>
        /// With this default, every corner getter takes its default branch and returns unrotated
        /// coordinates. Any RotateFlipType other than the three plain rotations, such as a flip,
        /// also falls to the default branch.
        /// </summary>
        private RotateFlipType rotateFlipType = RotateFlipType.RotateNoneFlipNone;
		#endregion



		#region Properties

		/// <summary>
		/// Gets and sets a recognized barcode.
		/// </summary>
		public string Value 
		{
            // Assigning a new value changes ToString and which entry
            // BarcodeInfoCollection.IndexOf(string) and Contains(string) match.
            get 
            {
                return this.barcodeValue;
            }
            set
            {
                this.barcodeValue = value;
            }
		}

        /// <summary>
		/// Gets a barcode type.
		/// </summary>
        public BarcodeType Type 
		{
            // Only the constructor sets the type, so it stays fixed for the object's lifetime.
            get {
                return this.barcodeType;
            }
		}

        /// <summary>
		/// Gets the left-top corner of the barcode on the image.
		/// </summary>
        public Point LeftTopCorner
        {
            get
            {
                int x = 0;
                int y = 0;

                // Under a rotation, each corner reuses the source point of another unrotated
                // corner. For Rotate90 this corner takes the default right-top point
                // (HeightXPoint). For 180 it takes the default right-bottom point, and for 270 the
                // default left-bottom point.
                switch (this.rotateFlipType)
                {
                    case RotateFlipType.Rotate90FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.HeightXPoint, this.GetYPoint(this.HeightXPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.HeightXPoint, this.GetYPoint(this.HeightXPoint));
                        break;
                    case RotateFlipType.Rotate180FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.WidthXPoint, this.GetIndexSymbolYPoint(this.WidthXPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.WidthXPoint, this.GetIndexSymbolYPoint(this.WidthXPoint));
                        break;
                    case RotateFlipType.Rotate270FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.maximumYPoint, this.GetIndexSymbolYPoint(this.maximumYPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.maximumYPoint, this.GetIndexSymbolYPoint(this.maximumYPoint));
                        break;

                    default:
                        // With x equal to MinimumXPoint, GetYPoint's offset term is zero. The y
                        // value is therefore CurrentLengthIndex whenever the indices differ, and
                        // also through the guard when they are equal.
                        x = this.minimumXPoint;
                        y = this.GetYPoint(this.minimumXPoint);
                        break;
                }


                return new Point(x, y);
            }
        }

        /// <summary>
		/// Gets the right-top corner of the barcode on the image.
		/// </summary>
        public Point RightTopCorner
        {
            get
            {
                int x = 0;
                int y = 0;

                // The permutation continues the same cycle. Rotate90 takes the default
                // right-bottom point, 180 the default left-bottom point, and 270 the default
                // left-top point.
                switch (this.rotateFlipType)
                {
                    case RotateFlipType.Rotate90FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.WidthXPoint, this.GetIndexSymbolYPoint(this.WidthXPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.WidthXPoint, this.GetIndexSymbolYPoint(this.WidthXPoint));
                        break;
                    case RotateFlipType.Rotate180FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.maximumYPoint, this.GetIndexSymbolYPoint(this.maximumYPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.maximumYPoint, this.GetIndexSymbolYPoint(this.maximumYPoint));
                        break;
                    case RotateFlipType.Rotate270FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.minimumXPoint, this.GetYPoint(this.minimumXPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.minimumXPoint, this.GetYPoint(this.minimumXPoint));
                        break;

                    default:
                        x = this.HeightXPoint;
                        y = this.GetYPoint(this.HeightXPoint);
                        break;
                }

                return new Point(x, y);
            }
        }


        /// <summary>
		/// Gets the left-bottom corner of the barcode on the image.
		/// </summary>
        public Point LeftBottomCorner
        {
            get
            {
                int x = 0;
                int y = 0;

                // Rotate90 takes the default left-top point, 180 the default right-top point, and
                // 270 the default right-bottom point.
                switch (this.rotateFlipType)
                {
                    case RotateFlipType.Rotate90FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.minimumXPoint, this.GetYPoint(this.minimumXPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.minimumXPoint, this.GetYPoint(this.minimumXPoint));
                        break;

                    case RotateFlipType.Rotate180FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.HeightXPoint, this.GetYPoint(this.HeightXPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.HeightXPoint, this.GetYPoint(this.HeightXPoint));
                        break;

                    case RotateFlipType.Rotate270FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.WidthXPoint, this.GetIndexSymbolYPoint(this.WidthXPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.WidthXPoint, this.GetIndexSymbolYPoint(this.WidthXPoint));
                        break;

                    default:
                        // The default left-bottom point uses the maximumYPoint field as its x
                        // value, and its y value comes from GetIndexSymbolYPoint of that same
                        // value.
                        x = this.maximumYPoint;
                        y = this.GetIndexSymbolYPoint(this.maximumYPoint);
                        break;
                }

                return new Point(x, y);
            }
        }



        /// <summary>
		/// Gets the right-bottom corner of the barcode on the image.
		/// </summary>
        public Point RightBottomCorner
        {
            get
            {
                int x = 0;
                int y = 0;

                // Rotate90 takes the default left-bottom point, 180 the default left-top point,
                // and 270 the default right-top point, which completes the four-corner cycle.
                switch (this.rotateFlipType)
                {
                    case RotateFlipType.Rotate90FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.maximumYPoint, this.GetIndexSymbolYPoint(this.maximumYPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.maximumYPoint, this.GetIndexSymbolYPoint(this.maximumYPoint));
                        break;

                    case RotateFlipType.Rotate180FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.minimumXPoint, this.GetYPoint(this.minimumXPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.minimumXPoint, this.GetYPoint(this.minimumXPoint));
                        break;

                    case RotateFlipType.Rotate270FlipNone:
                        x = this.GetRotatedXPoint(this.rotateFlipType, this.HeightXPoint, this.GetYPoint(this.HeightXPoint));
                        y = this.GetRotatedYPoint(this.rotateFlipType, this.HeightXPoint, this.GetYPoint(this.HeightXPoint));
                        break;

                    default:
                        x = this.WidthXPoint;
                        // This branch passes the value used for x, as the other corners do.
                        y = this.GetIndexSymbolYPoint(this.WidthXPoint);
                        break;
                }
                return new Point(x, y);
            }
        }

        /// <summary>
        /// The rotation point keeps its defaults of 0, rotateFlipType stays RotateNoneFlipNone and
        /// zoom stays 1. The corners are therefore unrotated until GetRotatedBarcode is called.
        /// </summary>
        internal BarcodeInfo(string barcodeValue, int minimumXPoint, int maximumXPoint,
            int maximumYPoint, int minimumYPoint,
            int minimumSymbolIndex, int maximumSymbolIndex, BarcodeType barcodeType)
        {
            this.maximumXPoint = maximumXPoint;
            this.maximumYPoint = maximumYPoint;

            this.minimumXPoint = minimumXPoint;
            this.minimumYPoint = minimumYPoint;
            

            this.minimumSymbolIndex = minimumSymbolIndex;
            this.maximumSymbolIndex = maximumSymbolIndex;
            this.barcodeValue = barcodeValue;
            
            this.barcodeType = barcodeType;
        }


        /// <summary>
        /// CurrentLengthIndex reads and writes minimumSymbolIndex.
        /// BarcodeInfoCollection.RemoveAdditionalSymbols compares it with MaximumSymbolIndex and
        /// removes Code11, CodeS25 and CodeI25 entries where the two are equal.
        /// </summary>
        internal int CurrentLengthIndex
        {
            get
            {
                return this.minimumSymbolIndex;
            }
            set
            {
                this.minimumSymbolIndex = value;
            }
        }




        internal int MaximumSymbolIndex
        {
            get
            {
                return this.maximumSymbolIndex;
            }
            set
            {
                this.maximumSymbolIndex = value;
            }
        }

        internal int MinimumXPoint
        {
            get
            {
                return this.minimumXPoint;
            }
            set
            {
                this.minimumXPoint = value;
            }
        }

        internal int MaximumXPoint
        {
            get
            {
                return this.maximumXPoint;
            }
            set
            {
                this.maximumXPoint = value;
            }
        }

        internal int MinimumYPoint
        {
            get
            {
                return this.minimumYPoint;
            }
            set
            {
                this.minimumYPoint = value;
            }
        }

        internal int MaximumYPoint
        {
            get
            {
                return this.maximumYPoint;
            }
            set
            {
                this.maximumYPoint = value;
            }
        }

        /// <summary>
        /// Moves back from MaximumXPoint by a share of the MaximumXPoint minus MinimumXPoint span,
        /// weighted by firstValue/(firstValue+secondValue). Example: maximumYPoint=20,
        /// minimumXPoint=10, minimumYPoint=50, maximumXPoint=40 and indices 0 and 30 give
        /// firstValue 100 and secondValue 900. The share is 0.1, so the result is 40 - 0.1*30 = 37.
        /// </summary>
        private int HeightXPoint
        {
            get
            {
                // Both products are computed in int arithmetic and only then converted to float.
                float firstValue = (maximumYPoint - minimumXPoint) * (minimumYPoint - maximumXPoint);
                float secondValue = (this.MaximumSymbolIndex - this.CurrentLengthIndex) * (this.MaximumSymbolIndex - this.CurrentLengthIndex);
                
                // When MinimumYPoint equals MaximumXPoint, firstValue is 0, so the early return
                // gives MaximumXPoint without dividing.
                if (this.MinimumYPoint == this.MaximumXPoint)
                {
                    return this.MaximumXPoint;
                }
                return (int)(this.MaximumXPoint - firstValue / (firstValue + secondValue) * (this.MaximumXPoint - this.MinimumXPoint));
            }
        }

        /// <summary>
        /// Uses the same weighting as HeightXPoint but starts from MinimumYPoint. With the
        /// HeightXPoint example numbers this gives 50 - 3 = 47.
        /// </summary>
        private int WidthXPoint
        {
            get
            {
                float firstValue = (maximumYPoint - minimumXPoint) * (minimumYPoint - maximumXPoint);
                float secondValue = (this.MaximumSymbolIndex - this.CurrentLengthIndex) * (this.MaximumSymbolIndex - this.CurrentLengthIndex);
                
                // Inside this branch MinimumYPoint equals MaximumXPoint, so returning
                // MaximumXPoint gives the same value the formula's starting point would.
                if (this.MinimumYPoint == this.MaximumXPoint)
                {
                    return this.MaximumXPoint;
                }
                return (int)(this.MinimumYPoint - firstValue / (firstValue + secondValue) * (this.MaximumXPoint - this.MinimumXPoint));
            }
        }

        /// <summary>
        /// Mutates and returns this object rather than a copy, so callers that need the unrotated
        /// corners must Clone first. All four corner getters read the new rotation immediately.
        /// </summary>
        internal BarcodeInfo GetRotatedBarcode(int PointX, int PointY, RotateFlipType rotateFlipType)
        {
            this.rotationPointX = PointX;
            this.rotationPointY = PointY;

            this.rotateFlipType = rotateFlipType;

            return this;
        }



        /// <summary>
        /// Linear in the x argument and anchored at CurrentLengthIndex when x is MinimumXPoint.
        /// Example: CurrentLengthIndex=0, MaximumSymbolIndex=30, MinimumXPoint=10, MaximumYPoint=20
        /// and x=25 give 0 - 15*10/30 = -5. The float result is truncated toward zero.
        /// </summary>
        internal int GetYPoint(int XPointBarcode)
        {
            // When the two indices are equal, this guard returns before the division by their
            // difference.
            if (this.MaximumSymbolIndex == this.CurrentLengthIndex)
            {
                return this.CurrentLengthIndex;
            }
            return (int)(this.CurrentLengthIndex - (float)(XPointBarcode - this.MinimumXPoint) * (float)(this.MaximumYPoint - this.MinimumXPoint) / (this.MaximumSymbolIndex - this.CurrentLengthIndex));
        }



        /// <summary>
        /// Uses int arithmetic throughout, so the product is formed before the division and the
        /// quotient truncates toward zero. The guard returns MinimumXPoint when the indices are
        /// equal, which avoids a divide-by-zero exception.
        /// </summary>
        internal int GetXPointforYPoint(int YPointBarcode)
        {
            if (this.MaximumSymbolIndex == this.CurrentLengthIndex)
            {
                return this.MinimumXPoint;
            }
            return this.MinimumXPoint + (YPointBarcode - this.CurrentLengthIndex) * (this.MaximumYPoint - this.MinimumXPoint) / (this.MaximumSymbolIndex - this.CurrentLengthIndex);
        }



        /// <summary>
        /// Shifts GetYPoint by MaximumSymbolIndex minus CurrentLengthIndex. With the GetYPoint
        /// example this gives -5 + 30 = 25, and at x equal to MinimumXPoint it gives
        /// MaximumSymbolIndex.
        /// </summary>
        internal int GetIndexSymbolYPoint(int XPointBarcode)
        {
            return this.GetYPoint(XPointBarcode) - this.CurrentLengthIndex + this.MaximumSymbolIndex;
        }


        /// <summary>
        /// Has the same integer form as GetXPointforYPoint but is offset from MaximumXPoint instead
        /// of MinimumXPoint. The same guard returns MaximumXPoint when the indices are equal.
        /// </summary>
        internal int GetHeightPoint(int YPointBarcode)
        {
            if (this.MaximumSymbolIndex == this.CurrentLengthIndex)
            {
                return this.MaximumXPoint;
            }
            return this.MaximumXPoint + (YPointBarcode - this.CurrentLengthIndex) * (this.MaximumYPoint - this.MinimumXPoint) / (this.MaximumSymbolIndex - this.CurrentLengthIndex);
        }


        /// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>String that represents the current object.</returns>
        public override string ToString(){
            // Produces text like "value (Code11)" from the BarcodeType enum name. A null Value
            // concatenates as an empty string.
            return Value + " (" + Type.ToString() + ")";
        }

        /// <summary>
        /// Creates a new object which is a copy of the current object.
        /// </summary>
        /// <returns>A new object which is a copy of the current object.</returns>
        public object Clone()
        {
            // Clone copies the rotation point, the rotate type and zoom, so a clone reports
            // the same corners.
            BarcodeInfo clone = new BarcodeInfo(this.Value, minimumXPoint, maximumXPoint,
                maximumYPoint, minimumYPoint, minimumSymbolIndex, maximumSymbolIndex, this.Type);
            clone.rotationPointX = this.rotationPointX;
            clone.rotationPointY = this.rotationPointY;
            clone.rotateFlipType = this.rotateFlipType;
            clone.zoom = this.zoom;

            return clone;
        }



        /// <summary>
        /// Defaults to 1. It is changed only through the internal Zoom setter, and Clone carries it
        /// over.
        /// </summary>
        private int zoom = 1;

        internal int Zoom
        {
            get
            {
                return this.zoom;
            }
            set
            {
                this.zoom = value;
            }
        }

        /// <summary>
        /// Read-only here; the rotation type changes only through GetRotatedBarcode.
        /// </summary>
        internal RotateFlipType RotationFlipType
        {
            get
            {
                return this.rotateFlipType;
            }
        }

		#endregion

        #region Methods


        #region Helper methods


        /// <summary>
        /// Maps an unrotated point to its rotated x value. Rotate90 returns y, Rotate180 returns
        /// rotationPointX minus x, Rotate270 returns rotationPointX minus y, and any other value
        /// returns x unchanged. Example: Rotate270 with rotationPointX=100 and point (30,40) gives
        /// 60.
        /// </summary>
        int GetRotatedXPoint(RotateFlipType rotateFlipType, int XPoint, int YPoint)
        {
            switch (rotateFlipType)
            {
                case RotateFlipType.Rotate90FlipNone:
                    return YPoint;
                case RotateFlipType.Rotate180FlipNone:
                    return this.rotationPointX - XPoint;
                case RotateFlipType.Rotate270FlipNone:
                    return this.rotationPointX - YPoint;
                default:
                    return XPoint;
            }
        }

        /// <summary>
        /// This is the y counterpart of GetRotatedXPoint. Rotate90 returns rotationPointY minus x,
        /// Rotate180 returns rotationPointY minus y, Rotate270 returns x, and any other value
        /// returns y. Example: Rotate90 with rotationPointY=100 and point (30,40) gives 70, so the
        /// point becomes (40,70).
        /// </summary>
        int GetRotatedYPoint(RotateFlipType rotateFlipType, int XPoint, int YPoint)
        {
            switch (rotateFlipType)
            {
                case RotateFlipType.Rotate90FlipNone:
                    return this.rotationPointY - XPoint;
                case RotateFlipType.Rotate180FlipNone:
                    return this.rotationPointY - YPoint;
                case RotateFlipType.Rotate270FlipNone:
                    return XPoint;
                default:
                    return YPoint;
            }
        }

        #endregion

        #endregion
    }

    #endregion
}
