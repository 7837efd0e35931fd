/*
 * Holds three doubles as a value type whose fields no member changes after construction;
 * MultiplyByMatrix returns a new XyzVector instead of altering this one.
 */
using System;

using Vintasoft.Imaging.ImageColors;

namespace ColorConversion
{
    internal struct XyzVector
    {
        double _x;
        double _y;
        double _z;

        internal XyzVector(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        internal XyzVector(XyzColor color)
        {
            _x = color.X;
            _y = color.Y;
            _z = color.Z;
        }

        internal double GetX()
        {
            return _x;
        }

        internal double GetY()
        {
            return _y;
        }

        internal double GetZ()
        {
            return _z;
        }

        internal XyzVector MultiplyByMatrix(Matrix3x3 matrix)
        {
            // Each output component sums the inputs times one column of the matrix: x uses M11,
            // M21 and M31, with the vector standing on the left.
            double x = _x * matrix.GetM11() + _y * matrix.GetM21() + _z * matrix.GetM31();
            double y = _x * matrix.GetM12() + _y * matrix.GetM22() + _z * matrix.GetM32();
            double z = _x * matrix.GetM13() + _y * matrix.GetM23() + _z * matrix.GetM33();
            return new XyzVector(x, y, z);
        }

        internal bool IsNearZero(double tolerance)
        {
            // Bounds are inclusive: with tolerance 0.0001, a component of exactly 0.0001 still
            // counts as near zero.
            return Math.Abs(_x) <= tolerance && Math.Abs(_y) <= tolerance && Math.Abs(_z) <= tolerance;
        }
    }
}
