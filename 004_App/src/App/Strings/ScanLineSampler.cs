/*
 * Holds the geometry for sampling an image across a four-corner region. The Region constructor
 * passes corners in left-top, left-bottom, right-bottom, right-top order, and the Point
 * constructor converts them to PointF, so both reach the PointF constructor. That constructor
 * precomputes a step vector for each of the four edges and an optional perspective factor.
 * TrySample stores a scan position, calls UpdateImagePosition to refresh _imageX and _imageY, and
 * reads the cursor only when that point lies inside the cursor's bounds.
 */
using System;
using System.Drawing;

namespace App.Strings
{
    internal partial class ScanLineSampler
    {
        private PointF _corner0;
        private PointF _corner1;
        private PointF _corner2;
        private PointF _corner3;
        private double _divisionsX;
        private double _divisionsY;
        private double _perspectiveX;
        private double _perspectiveY;
        private double _step03X;
        private double _step03Y;
        private double _step01X;
        private double _step01Y;
        private double _step32X;
        private double _step32Y;
        private double _step12X;
        private double _step12Y;
        private Cursor _cursor;
        private double _scanX;
        private double _scanY;
        private double _imageX;
        private double _imageY;
        private float[] _offsetsX;
        private float[] _offsetsY;

        internal ScanLineSampler(Vintasoft.Barcode.Region region, double divisionsX, double divisionsY, double margin, bool correctPerspective)
            : this(region.GetLeftTop(), region.GetLeftBottom(), region.GetRightBottom(), region.GetRightTop(), divisionsX, divisionsY, margin, correctPerspective)
        {
        }

        internal ScanLineSampler(Point corner0, Point corner1, Point corner2, Point corner3, double divisionsX, double divisionsY, double margin, bool correctPerspective)
            : this(new PointF((float)corner0.X, (float)corner0.Y), new PointF((float)corner1.X, (float)corner1.Y), new PointF((float)corner2.X, (float)corner2.Y), new PointF((float)corner3.X, (float)corner3.Y), divisionsX, divisionsY, margin, correctPerspective)
        {
        }

        /// <summary>
        /// Starts true, and the ScanOffset setter raises it again; TrySample writes _scanX directly
        /// and does not touch it.
        /// </summary>
        private bool _positionChanged = true;
        internal ScanLineSampler(PointF corner0, PointF corner1, PointF corner2, PointF corner3, double divisionsX, double divisionsY, double margin, bool correctPerspective)
        {
            this._corner0 = corner0;
            this._corner1 = corner1;
            this._corner2 = corner2;
            this._corner3 = corner3;
            this._divisionsX = divisionsX;
            this._divisionsY = divisionsY;
            // Edges 0-3 and 1-2 are cut into divisionsX steps and edges 0-1 and 3-2 into
            // divisionsY steps, with each direction scaled below by (edge length + margin) /
            // divisions.
            GeometryHelper.DirectionVectorF(corner0, corner3, out this._step03X, out this._step03Y);
            GeometryHelper.DirectionVectorF(corner0, corner1, out this._step01X, out this._step01Y);
            GeometryHelper.DirectionVectorF(corner3, corner2, out this._step32X, out this._step32Y);
            GeometryHelper.DirectionVectorF(corner1, corner2, out this._step12X, out this._step12Y);
            double length03 = GeometryHelper.DistanceF(corner0, corner3);
            double length01 = GeometryHelper.DistanceF(corner0, corner1);
            double length12 = GeometryHelper.DistanceF(corner1, corner2);
            double length23 = GeometryHelper.DistanceF(corner2, corner3);
            // For example, an edge of length 100 with margin 10 and divisionsX 55 gives a scale of
            // 2.
            double scale03 = (length03 + margin) / divisionsX;
            double scale01 = (length01 + margin) / divisionsY;
            double scale12 = (length12 + margin) / divisionsX;
            double scale23 = (length23 + margin) / divisionsY;
            this._step03X *= scale03;
            this._step03Y *= scale03;
            this._step12X *= scale12;
            this._step12Y *= scale12;
            this._step01X *= scale01;
            this._step01Y *= scale01;
            this._step32X *= scale23;
            this._step32Y *= scale23;
            if (correctPerspective)
            {
                // Each factor is the ratio of two opposite edges minus one; lengths 120 and 100
                // give 0.2, a 20 percent difference.
                this._perspectiveX = -1.0 + length01 / length23;
                this._perspectiveY = -1.0 + length03 / length12;
                // A difference beyond 50 percent on either axis turns both factors back to 0; this
                // includes an infinite ratio from a zero-length edge. Without correctPerspective
                // both factors keep their default of 0.
                if (Math.Abs(this._perspectiveX) > 0.5 || Math.Abs(this._perspectiveY) > 0.5)
                {
                    this._perspectiveX = 0.0;
                    this._perspectiveY = 0.0;
                }
            }
        }

        internal double ScanOffset
        {
            get
            {
                return this._scanX;
            }
            // The setter and the getter both use _scanX, and setting the value marks
            // the position as changed.
            set
            {
                this._scanX = value;
                this._positionChanged = true;
            }
        }

        internal bool TrySample(double x, double y, int codeDark)
        {
            this._scanX = x;
            this._scanY = y;
            this.UpdateImagePosition();
            // A point counts as outside when a coordinate is negative or at or past the cursor's
            // width or height. With width 640, an _imageX of 640.0 is outside, and the method
            // returns true without sampling.
            if (this._imageX < 0.0 || this._imageY < 0.0 || this._imageX >= this._cursor.GetWidth() || this._imageY >= this._cursor.GetHeight())
            {
                return true;
            }
            return this._cursor.Sample(this._imageX, this._imageY, codeDark);
        }
    }
}
