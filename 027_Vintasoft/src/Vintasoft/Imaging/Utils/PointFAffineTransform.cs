using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ColorConversion;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Represents a geometric affine transform for points of 2-D space,
    /// that preserves the "flatness" and "parallelism" of lines,
    /// but does not preserve the lengths, angles or areas of lines or shapes.
    /// </summary>
    /// <remarks>
    /// You can create a rotation, scaling, shear, or translation affine transform,
    /// or an arbitrary AffineTransform that is composed from these transformations.
    /// </remarks>
    public class PointFAffineTransform : PointFTransform
    {

        #region Fields

        // x* m11
        // y* m21 + offsetX
        readonly float m11, m12, m21, m22, offsetX, offsetY;

        /// <summary>
        /// Computed once in the constructor, because all coefficients are read-only.
        /// </summary>
        readonly bool isInvertible;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <b>PointFAffineTransform</b> class for non-empty affine transform.
        /// </summary>
        /// <param name="m11">The first float in the affine transform.</param>
        /// <param name="m12">The second float in the affine transform.</param>
        /// <param name="m21">The third float in the affine transform.</param>
        /// <param name="m22">The fourth float in the affine transform.</param>
        /// <param name="offsetX">The fifth float in the affine transform.</param>
        /// <param name="offsetY">The sixth float in the affine transform.</param>
        public PointFAffineTransform(float m11, float m12, float m21, float m22, float offsetX, float offsetY)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.offsetX = offsetX;
            this.offsetY = offsetY;

            // Computed in float precision with an exact zero test, so a very small but nonzero
            // determinant counts as invertible.
            isInvertible = (((m11 * m22) - (m12 * m21)) != 0.0f);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets value indicating whether the transform is invertible.
        /// </summary>
        public override bool IsInvertible
        {
            get
            {
                return isInvertible;
            }
        }

        #endregion



        #region Methods

        #region static

        /// <summary>
        /// Creates <see cref="PointFTransform"/> from affine transformation coefficients.
        /// </summary>
        /// <param name="m11">The first float in the affine transformation.</param>
        /// <param name="m12">The second float in the affine transformation.</param>
        /// <param name="m21">The third float in the affine transformation.</param>
        /// <param name="m22">The fourth float in the affine transformation.</param>
        /// <param name="offsetX">The fifth float in the affine transformation.</param>
        /// <param name="offsetY">The sixth float in the affine transformation.</param>
        /// <returns>An object that represents point transformation.</returns>
        public static PointFTransform FromCoefficients(float m11, float m12, float m21, float m22, float offsetX, float offsetY)
        {
            // The same classification as AffineMatrix.DetermineType, applied to the float
            // coefficients.
            AffineMatrixType type = AffineMatrixType.Identity;
            if (m21 != 0 || m12 != 0)
            {
                type = AffineMatrixType.Unknown;
            }
            else
            {
                if (m11 != 1 || m22 != 1)
                    type |= AffineMatrixType.Scaling;
                if (offsetX != 0 || offsetY != 0)
                    type |= AffineMatrixType.Translation;
            }

            // Returns a specialized transform for simple cases so that fewer operations run for
            // each point. Only a general matrix gets this class.
            switch (type)
            {
                case AffineMatrixType.Identity:
                    return new IdentityPointTransform();
                case AffineMatrixType.Translation:
                    return new TranslationPointTransform(offsetX, offsetY);
                case AffineMatrixType.Scaling:
                    return new ScalingPointTransform(m11, m22);
                case AffineMatrixType.Scaling | AffineMatrixType.Translation:
                    return new ScaleTranslatePointTransform(m11, m22, offsetX, offsetY);
                default:
                    return new PointFAffineTransform(m11, m12, m21, m22, offsetX, offsetY);
            }
        }

        /// <summary>
        /// Creates <see cref="PointFTransform"/> from transformation matrix.
        /// </summary>
        /// <param name="matrix">Transformation matrix. Matrix type is affine with this form:
        /// <para>
        /// [ m11, m12, 0];
        /// [ m21, m22, 0];
        /// [offsetX, offsetY, 1];
        /// </para>
        /// </param>
        /// <returns>An object that represents point transformation.</returns>
        public static PointFTransform FromMatrix(Matrix matrix)
        {
            // Elements returns a copy, in the order m11, m12, m21, m22, dx, dy.
            float[] elements = matrix.Elements;
            return FromCoefficients(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
        }

        /// <summary>
        /// Creates <see cref="PointFTransform"/> from transformation matrix.
        /// </summary>
        /// <param name="matrix">Transformation matrix. Matrix type is affine with this form:
        /// <para>
        /// [ m11, m12, 0];
        /// [ m21, m22, 0];
        /// [offsetX, offsetY, 1];
        /// </para>
        /// </param>
        /// <returns>An object that represents point transformation.</returns>
        public static PointFTransform FromMatrix(AffineMatrix matrix)
        {
            // Narrowing to float rounds. Values beyond the float range become infinity.
            float m11 = Convert.ToSingle(matrix.M11);
            float m12 = Convert.ToSingle(matrix.M12);
            float m21 = Convert.ToSingle(matrix.M21);
            float m22 = Convert.ToSingle(matrix.M22);
            float offsetX = Convert.ToSingle(matrix.OffsetX);
            float offsetY = Convert.ToSingle(matrix.OffsetY);

            return FromCoefficients(m11, m12, m21, m22, offsetX, offsetY);
        }

        /// <summary>
        /// Transforms point using affine transformation.
        /// </summary>
        /// <param name="matrix">Transformation matrix. Matrix type is affine with this form:
        /// <para>
        /// [ m11, m12, 0];
        /// [ m21, m22, 0];
        /// [offsetX, offsetY, 1];
        /// </para>
        /// </param>
        /// <param name="point">The point to transform.</param>
        /// <returns>Transformed point.</returns>
        public static PointF TransformPoint(AffineMatrix matrix, PointF point)
        {
            // There is no Identity case, so an identity matrix falls through and the point is
            // returned unchanged.
            switch (matrix.Type)
            {
                case AffineMatrixType.Scaling:
                    {
                        point.X = point.X * (float)matrix.M11;
                        point.Y = point.Y * (float)matrix.M22;
                        return point;
                    }
                case AffineMatrixType.Translation:
                    {
                        point.X = point.X + (float)matrix.OffsetX;
                        point.Y = point.Y + (float)matrix.OffsetY;
                        return point;
                    }
                case AffineMatrixType.Translation | AffineMatrixType.Scaling:
                    {
                        // Computed in double and rounded once at the end.
                        point.X = (float)(point.X * matrix.M11 + matrix.OffsetX);
                        point.Y = (float)(point.Y * matrix.M22 + matrix.OffsetY);
                        break;
                    }
                case AffineMatrixType.Unknown:
                    {
                        // Both cross terms are taken from the original X and Y before either
                        // coordinate is overwritten. The variable names do not match the
                        // coordinate each value is added to.
                        double numY = point.Y * matrix.M21 + matrix.OffsetX;
                        double numX = point.X * matrix.M12 + matrix.OffsetY;
                        point.X = (float)(point.X * matrix.M11 + numY);
                        point.Y = (float)(point.Y * matrix.M22 + numX);
                        break;
                    }
            }
            return point;
        }

        /// <summary>
        /// Transforms array of points using affine transformation.
        /// </summary>
        /// <param name="matrix">Transformation matrix. Matrix type is affine with this form:
        /// <para>
        /// [ m11, m12, 0];
        /// [ m21, m22, 0];
        /// [offsetX, offsetY, 1];
        /// </para>
        /// </param>
        /// <param name="points">Array of transforming points.</param>
        public static void TransformPoints(AffineMatrix matrix, PointF[] points)
        {
            TransformPoints(matrix, points, 0, points.Length);
        }

        /// <summary>
        /// Transforms array of points using affine transformation.
        /// </summary>
        /// <param name="matrix">Transformation matrix. Matrix type is affine with this form:
        /// <para>
        /// [ m11, m12, 0];
        /// [ m21, m22, 0];
        /// [offsetX, offsetY, 1];
        /// </para>
        /// </param>
        /// <param name="points">Array of transforming points.</param>
        /// <param name="offset">Specifies the index of the first point to transform.</param>
        /// <param name="count">Specifies the width of a portion of the array to transform.</param>
        public static void TransformPoints(AffineMatrix matrix, PointF[] points, int offset, int count)
        {
            // Coefficients are narrowed to float once, outside the loops.
            float m11, m12, m21, m22, offsetX, offsetY;
            switch (matrix.Type)
            {
                case AffineMatrixType.Scaling:
                    {
                        m11 = (float)matrix.M11;
                        m22 = (float)matrix.M22;
                        for (int i = offset; i < offset + count; ++i)
                        {
                            points[i].X *= m11;
                            points[i].Y *= m22;
                        }
                        break;
                    }
                case AffineMatrixType.Translation:
                    {
                        offsetX = (float)matrix.OffsetX;
                        offsetY = (float)matrix.OffsetY;
                        for (int i = offset; i < offset + count; ++i)
                        {
                            points[i].X += offsetX;
                            points[i].Y += offsetY;
                        }
                        break;
                    }
                case AffineMatrixType.Translation | AffineMatrixType.Scaling:
                    {
                        m11 = (float)matrix.M11;
                        m22 = (float)matrix.M22;
                        offsetX = (float)matrix.OffsetX;
                        offsetY = (float)matrix.OffsetY;
                        for (int i = offset; i < offset + count; ++i)
                        {
                            points[i].X = points[i].X * m11 + offsetX;
                            points[i].Y = points[i].Y * m22 + offsetY;
                        }
                        break;
                    }
                case AffineMatrixType.Unknown:
                    {
                        m11 = (float)matrix.M11;
                        m12 = (float)matrix.M12;
                        m21 = (float)matrix.M21;
                        m22 = (float)matrix.M22;
                        offsetX = (float)matrix.OffsetX;
                        offsetY = (float)matrix.OffsetY;
                        for (int i = offset; i < offset + count; ++i)
                        {
                            // Original coordinates are copied first, because the new Y needs the
                            // old X.
                            float x = points[i].X, y = points[i].Y;
                            points[i].X = x * m11 + y * m21 + offsetX;
                            points[i].Y = y * m22 + x * m12 + offsetY;
                        }
                        break;
                    }                    
            }
        }

        /// <summary>
        /// Transforms vector using affine transformation.
        /// </summary>
        /// <param name="matrix">Transformation matrix. Matrix type is affine with this form:
        /// <para>
        /// [ m11, m12, 0];
        /// [ m21, m22, 0];
        /// [offsetX, offsetY, 1];
        /// </para>
        /// </param>
        /// <param name="vector">The vector to transform.</param>
        /// <returns>Transformed vector.</returns>
        public static PointF TransformVector(AffineMatrix matrix, PointF vector)
        {
            // Offsets do not affect vectors, so Translation and Identity return the vector
            // unchanged, and the scale-with-translation case uses only the scales.
            switch (matrix.Type)
            {
                case AffineMatrixType.Scaling:
                case AffineMatrixType.Translation | AffineMatrixType.Scaling:
                    {
                        vector.X = vector.X * (float)matrix.M11;
                        vector.Y = vector.Y * (float)matrix.M22;
                        return vector;
                    }
                case AffineMatrixType.Unknown:
                    {
                        // Cross terms are taken from the original components before either
                        // component is overwritten.
                        double numN = vector.Y * matrix.M21;
                        double numN1 = vector.X * matrix.M12;
                        vector.X = (float)(vector.X * matrix.M11 + numN);
                        vector.Y = (float)(vector.Y * matrix.M22 + numN1);
                        break;
                    }
            }
            return vector;
        }

        /// <summary>
        /// Transforms array of vectors using affine transformation.
        /// </summary>
        /// <param name="matrix">Transformation matrix. Matrix type is affine with this form:
        /// <para>
        /// [ m11, m12, 0];
        /// [ m21, m22, 0];
        /// [offsetX, offsetY, 1];
        /// </para>
        /// </param>
        /// <param name="vectors">Array of transforming vector.</param>
        public static void TransformVectors(AffineMatrix matrix, PointF[] vectors)
        {
            TransformVectors(matrix, vectors, 0, vectors.Length);
        }

        /// <summary>
        /// Transforms array of vectors using affine transformation.
        /// </summary>
        /// <param name="matrix">Transformation matrix. Matrix type is affine with this form:
        /// <para>
        /// [ m11, m12, 0];
        /// [ m21, m22, 0];
        /// [offsetX, offsetY, 1];
        /// </para>
        /// </param>
        /// <param name="vectors">Array of transforming vector.</param>
        /// <param name="offset">Specifies the index of the first vector to transform.</param>
        /// <param name="count">Specifies the width of a portion of the array to transform.</param>
        public static void TransformVectors(AffineMatrix matrix, PointF[] vectors, int offset, int count)
        {
            float m11, m12, m21, m22;
            switch (matrix.Type)
            {
                case AffineMatrixType.Scaling:
                case AffineMatrixType.Translation | AffineMatrixType.Scaling:
                    {
                        m11 = (float)matrix.M11;
                        m22 = (float)matrix.M22;
                        for (int i = offset; i < offset + count; ++i)
                        {
                            vectors[i].X *= m11;
                            vectors[i].Y *= m22;
                        }
                        break;
                    }
                case AffineMatrixType.Unknown:
                    {
                        m11 = (float)matrix.M11;
                        m12 = (float)matrix.M12;
                        m21 = (float)matrix.M21;
                        m22 = (float)matrix.M22;
                        for (int i = offset; i < offset + count; ++i)
                        {
                            // Original components are copied first, because the new Y needs the
                            // old X.
                            float x = vectors[i].X, y = vectors[i].Y;
                            vectors[i].X = x * m11 + y * m21;
                            vectors[i].Y = y * m22 + x * m12;
                        }
                        break;
                    }
            }
        }

        #endregion

        #region nonstatic

        /// <summary>
        /// Applies this transform to the specified point.
        /// </summary>
        /// <param name="point">The point to transform.</param>
        /// <returns>Transformed point.</returns>
        public override PointF TransformPoint(PointF point)
        {
            // The parameter is a copy, so the caller's value is not changed. Only the returned
            // point holds the result.
            TransformPointInternal(ref point);
            return point;
        }

        /// <summary>
        /// Applies this transform to the specified points.
        /// </summary>
        /// <param name="points">Array of points to transform.</param>
        public override void TransformPoints(PointF[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                // Passing the array element by ref changes the caller's array in place.
                TransformPointInternal(ref points[i]);
            }
        }

        /// <summary>
        /// Applies this transform to the specified vector.
        /// </summary>
        /// <param name="vector">Vector to transform.</param>
        /// <returns>Transformed vector.</returns>
        public override PointF TransformVector(PointF vector)
        {
            TransformVectorInternal(ref vector);
            return vector;
        }

        /// <summary>
        /// Applies this transform to the specified vectors.
        /// </summary>
        /// <param name="vectors">Array of vectors to transform.</param>
        public override void TransformVectors(PointF[] vectors)
        {
            for (int i = 0; i < vectors.Length; i++)
            {
                TransformVectorInternal(ref vectors[i]);
            }
        }

        /// <summary>
        /// Returns inverted transform.
        /// </summary>
        public override PointFTransform GetInverseTransform()
        {
            if (!isInvertible)
            {
                // Thrown when the float determinant is exactly zero.
                throw new InvalidOperationException();
            }
            else
            {
                // Inverts in double precision. FromMatrix may then return a specialized transform
                // instead of this class.
                AffineMatrix matrix = new AffineMatrix(m11, m12, m21, m22, offsetX, offsetY);
                matrix.Invert();
                return FromMatrix(matrix);
            }
        }

        #region help functions

        void TransformPointInternal(ref PointF point)
        {
            // Cross terms are taken from the original coordinates first. The new Y needs the old
            // X, so this order is required.
            float y = point.Y * m21 + offsetX;
            float x = point.X * m12 + offsetY;
            point.X *= m11;
            point.X += y;
            point.Y *= m22;
            point.Y += x;
        }

        void TransformVectorInternal(ref PointF point)
        {
            // Same order as for points, without the offsets.
            float y = point.Y * m21;
            float x = point.X * m12;
            point.X *= m11;
            point.X += y;
            point.Y *= m22;
            point.Y += x;
        }

        #endregion

        #endregion

        #endregion

    }
}
