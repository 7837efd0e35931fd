namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// The location of OCR object.
    /// </summary>
    public class OcrObjectLocation
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrObjectLocation"/> class.
        /// </summary>
        /// <param name="baseLineX1">The X-coordinate of first point of baseline.</param>
        /// <param name="baseLineY1">The Y-coordinate of first point of baseline.</param>
        /// <param name="baseLineX2">The X-coordinate of second point of baseline.</param>
        /// <param name="baseLineY2">The Y-coordinate of second point of baseline.</param>
        /// <param name="boundingBoxX">The X-coordinate of bounding box.</param>
        /// <param name="boundingBoxY">The Y-coordinate of bounding box.</param>
        /// <param name="boundingBoxWidth">The width of bounding box.</param>
        /// <param name="boundingBoxHeight">The height of bounding box.</param>
        public OcrObjectLocation(int baseLineX1, int baseLineY1, int baseLineX2, int baseLineY2,
            int boundingBoxX, int boundingBoxY, int boundingBoxWidth, int boundingBoxHeight)
        {
            // The baseline is kept as given and never recomputed.
            this.baseLineX1 = baseLineX1;
            this.baseLineY1 = baseLineY1;
            this.baseLineX2 = baseLineX2;
            this.baseLineY2 = baseLineY2;

            // Only the bounding box changes later, through SetBoundingBox.
            this.boundingBoxX = boundingBoxX;
            this.boundingBoxY = boundingBoxY;
            this.boundingBoxWidth = boundingBoxWidth;
            this.boundingBoxHeight = boundingBoxHeight;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Left edge; the right edge is X plus width.
        /// </summary>
        int boundingBoxX;
        /// <summary>
        /// Gets the X-coordinate of bounding box.
        /// </summary>
        /// <value>
        /// The X-coordinate of the bounding box.
        /// </value>
        public int BoundingBoxX
        {
            get { return boundingBoxX; }
        }

        /// <summary>
        /// Top edge; the bottom edge is Y plus height.
        /// </summary>
        int boundingBoxY;
        /// <summary>
        /// Gets the Y-coordinate of bounding box.
        /// </summary>
        /// <value>
        /// The Y-coordinate of the bounding box.
        /// </value>
        public int BoundingBoxY
        {
            get { return boundingBoxY; }
        }

        /// <summary>
        /// Width; UnionBoundingBox treats it as right minus left.
        /// </summary>
        int boundingBoxWidth;
        /// <summary>
        /// Gets the width of bounding box.
        /// </summary>
        /// <value>
        /// The width of bounding box.
        /// </value>
        public int BoundingBoxWidth
        {
            get { return boundingBoxWidth; }
        }

        /// <summary>
        /// Height; UnionBoundingBox treats it as bottom minus top.
        /// </summary>
        int boundingBoxHeight;
        /// <summary>
        /// Gets the height of bounding box.
        /// </summary>
        /// <value>
        /// The heighth of bounding box.
        /// </value>
        public int BoundingBoxHeight
        {
            get { return boundingBoxHeight; }
        }

        /// <summary>
        /// First baseline point, X.
        /// </summary>
        int baseLineX1;
        /// <summary>
        /// Gets the X-coordinate of the first point of baseline.
        /// </summary>
        /// <value>
        /// The X-coordinate of the first point of baseline.
        /// </value>
        public int BaseLineX1
        {
            get { return baseLineX1; }
        }

        /// <summary>
        /// First baseline point, Y.
        /// </summary>
        int baseLineY1;
        /// <summary>
        /// Gets the Y-coordinate of the first point of baseline.
        /// </summary>
        /// <value>
        /// The Y-coordinate of the first point of baseline.
        /// </value>
        public int BaseLineY1
        {
            get { return baseLineY1; }
        }

        /// <summary>
        /// Second baseline point, X.
        /// </summary>
        int baseLineX2;
        /// <summary>
        /// Gets the X-coordinate of the second point of baseline.
        /// </summary>
        /// <value>
        /// The X-coordinate of the second point of baseline.
        /// </value>
        public int BaseLineX2
        {
            get { return baseLineX2; }
        }

        /// <summary>
        /// Second baseline point, Y.
        /// </summary>
        int baseLineY2;
        /// <summary>
        /// Gets the Y-coordinate of the second point of baseline.
        /// </summary>
        /// <value>
        /// The Y-coordinate of the second point of baseline.
        /// </value>
        public int BaseLineY2
        {
            get { return baseLineY2; }
        }

        #endregion



        #region Methods

        #region INTERNAL

        /// <summary>
        /// Overwrites the box in place; every object holding this location sees the change.
        /// </summary>
        internal void SetBoundingBox(int left, int top, int width, int height)
        {
            // Left edge set directly.
            boundingBoxX = left;
            // Top edge set directly.
            boundingBoxY = top;
            // Width set directly.
            boundingBoxWidth = width;
            // Height set directly.
            boundingBoxHeight = height;
        }

        #endregion

        #endregion
    }
}
