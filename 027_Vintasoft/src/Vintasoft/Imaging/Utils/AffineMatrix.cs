using ColorConversion;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Affine transformation matrix. 
    /// The matrix represents a transformation from 2-D coordinates to 2-D coordinates and 
    /// is 3x3, with the right column always being [0, 0, 1]. 
    /// If <i>x</i> is a point in 2-D space expressed as a 1x3 vector [x,y,1], then the product
    /// <i>x'</i> = <i>xM</i> is also a point in 2-D space and represents <i>x</i> 
    /// transformed by the transformation defined by the matrix <i>M</i>. 
    /// </summary>
    /// <remarks>
    /// Transformation matrix <i>M</i> has the following form (h11, h12, h21, h22, 
    /// tx, ty):
    /// <para>
    /// [ h11, h12, 0];
    /// [ h21, h22, 0];
    /// [  tx,  ty, 1];
    /// </para>
    /// </remarks>
    [System.ComponentModel.TypeConverter(typeof(Imaging.TypeConverters.SimpleTypeConverter))]
    public sealed class AffineMatrix
    {

        /// <summary>
        /// Coefficients of a row-vector transform: a point [x, y, 1] maps to x' = x*m11 + y*m21 +
        /// offsetX and y' = x*m12 + y*m22 + offsetY.
        /// </summary>
        double m11;
        double m12;
        double m21;
        double m22;
        double offsetX;
        double offsetY;
        /// <summary>
        /// A cached classification of the coefficients. Determinant, Invert and the point
        /// transforms take shortcuts based on it, so every write to a coefficient must either
        /// reclassify or set a type that matches the new values.
        /// </summary>
        AffineMatrixType type;

        /// <summary>
        /// Initializes a new instance of the <b>AffineMatrix</b> class.
        /// </summary>
        public AffineMatrix()
        {
            // Starting from identity sets the type directly, so DetermineType is not needed here.
            this.SetIdentity();
        }

        /// <summary>
        /// Initializes a new instance of the <b>AffineMatrix</b> class
        /// with the specified parameters.
        /// </summary>
        /// <param name="source">Source matrix.</param>
        public AffineMatrix(AffineMatrix source)
        {
            // Copies the cached type along with the coefficients, so the new matrix takes the same
            // shortcuts as the source.
            this.SetMatrix(source);
        }

        /// <summary>
        /// Initializes a new instance of the <b>AffineMatrix</b> class
        /// with the specified parameters.
        /// </summary>
        /// <param name="m11">Value of the first row and first column
        /// of the new <see cref=" AffineMatrix"/>.</param>
        /// <param name="m12">Value of the first row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="m21">Value of the second row and first column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="m22">Value of the second row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="offsetX">Value of the third row and first column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="offsetY">Value of the third row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        public AffineMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.offsetX = offsetX;
            this.offsetY = offsetY;

            // Classifies from the values, so any combination of coefficients gets a type that
            // matches them.
            this.DetermineType();
        }

        /// <summary>
        /// Initializes a new instance of the <b>AffineMatrix</b> class
        /// with the specified parameters and matrix type.
        /// </summary>
        /// <param name="m11">Value of the first row and first column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="m12">Value of the first row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="m21">Value of the second row and first column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="m22">Value of the second row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="offsetX">Value of the third row and first column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="offsetY">Value of the third row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="type">Matrix type.</param>
        AffineMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY, AffineMatrixType type)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            // The type is stored as given and never checked. Callers must pass a type that matches
            // the coefficients, or Determinant and Invert take the wrong shortcut. Unknown always
            // matches, because it selects the general formulas.
            this.type = type;
        }

        #region Properties

        #region M11

        /// <summary>
        /// Gets or sets value of the first row and first column of the matrix (scale X).
        /// </summary>
        /// <returns>
        /// A value of the first row and first column of the matrix.
        /// The default value is 1.0.
        /// </returns>
        [System.ComponentModel.DefaultValue(1d)]
        [System.ComponentModel.Description("Value of the first row and first column of the matrix (scale X).")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        public double M11
        {
            get
            {
                return this.m11;
            }
            set
            {
                // Reclassifies only on a real change. NaN never equals itself, so assigning NaN
                // always reclassifies.
                if (this.m11 != value)
                {
                    this.m11 = value;
                    this.DetermineType();
                }
            }
        }

        #endregion

        #region M12

        /// <summary>
        /// Gets or sets value of the first row and second column of the matrix.
        /// </summary>
        /// <returns>
        /// A value of the first row and second column of the matrix.
        /// The default value is 0.0.
        /// </returns>
        [System.ComponentModel.DefaultValue(0d)]
        [System.ComponentModel.Description("Value of the first row and second column of the matrix.")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        public double M12
        {
            get
            {
                return this.m12;
            }
            set
            {
                if (this.m12 != value)
                {
                    this.m12 = value;
                    this.DetermineType();
                }
            }
        }

        #endregion

        #region M21

        /// <summary>
        /// Gets or sets value of the second row and first column of the matrix.
        /// </summary>
        /// <returns>
        /// A value of the second row and first column of the matrix.
        /// The default value is 0.0.
        /// </returns>
        [System.ComponentModel.DefaultValue(0d)]
        [System.ComponentModel.Description("Value of the second row and first column of the matrix.")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        public double M21
        {
            get
            {
                return this.m21;
            }
            set
            {
                if (this.m21 != value)
                {
                    this.m21 = value;
                    this.DetermineType();
                }
            }
        }

        #endregion

        #region M22

        /// <summary>
        /// Gets or sets value of the second row and second column of the matrix (scale Y).
        /// </summary>
        /// <returns>
        /// A value of the second row and second column of the matrix.
        /// The default value is 1.0.
        /// </returns>
        [System.ComponentModel.DefaultValue(1d)]
        [System.ComponentModel.Description("Value of the second row and second column of the matrix (scale Y).")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        public double M22
        {
            get
            {
                return this.m22;
            }
            set
            {
                if (this.m22 != value)
                {
                    this.m22 = value;
                    this.DetermineType();
                }
            }
        }

        #endregion

        #region OffsetX

        /// <summary>
        /// Gets or sets value of the third row and first column of the matrix (offset X).
        /// </summary>
        /// <returns>
        /// A value of the third row and first column of the matrix.
        /// The default value is 0.0.
        /// </returns>
        [System.ComponentModel.DefaultValue(0.0)]
        [System.ComponentModel.Description("Value of the third row and first column of the matrix (offset X).")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        public double OffsetX
        {
            get
            {
                return this.offsetX;
            }
            set
            {
                if (this.offsetX != value)
                {
                    this.offsetX = value;
                    this.DetermineType();
                }
            }
        }

        #endregion

        #region OffsetY

        /// <summary>
        /// Gets or sets value of the third row and second column of the matrix (offset Y).
        /// </summary>
        /// <returns>
        /// A value of the third row and second column of the matrix.
        /// The default value is 0.0.
        /// </returns>
        [System.ComponentModel.DefaultValue(0.0)]
        [System.ComponentModel.Description("Value of the third row and second column of the matrix (offset Y).")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        public double OffsetY
        {
            get
            {
                return this.offsetY;
            }
            set
            {
                if (this.offsetY != value)
                {
                    this.offsetY = value;
                    this.DetermineType();
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets a determinant of the matrix.
        /// </summary>
        [System.ComponentModel.Description("Determinant of the matrix.")]
        public double Determinant
        {
            get
            {
                // For Identity and Translation the linear part is [1,0;0,1], so the determinant is
                // 1. For pure scaling the off-diagonal terms are 0, so for example scales 2 and 3
                // give 6.
                switch (this.type)
                {
                    case AffineMatrixType.Identity:
                    case AffineMatrixType.Translation:
                        return 1.0;
                    case AffineMatrixType.Scaling:
                    case (AffineMatrixType.Translation|AffineMatrixType.Scaling):
                        return m11 * m22;
                    default:
                        return m11 * m22 - m12 * m21;
                }
            }
        }

        /// <summary>
        /// Gets value indicating whether the matrix is invertible.
        /// </summary>
        /// <returns>
        /// <b>True</b> if the matrix is invertible; otherwise, <b>false</b>.
        /// </returns>
        [System.ComponentModel.Description("Indicates whether the matrix is invertible.")]
        public bool IsInvertible
        {
            get
            {
                // An exact comparison with zero: a determinant of 1e-300 still counts as
                // invertible.
                return (this.Determinant != 0.0);
            }
        }

        /// <summary>
        /// Gets value indicating whether this instance is the identity matrix.
        /// </summary>
        /// <returns>
        /// <b>True</b> if this instance is an identity matrix; otherwise, <b>false</b>.
        /// </returns>
        [System.ComponentModel.Description("Indicates whether matrix is identity.")]
        public bool IsIdentity
        {
            get
            {
                // The value test covers matrices whose cached type is not Identity while their
                // values are. For example, Scale(1, 1) on an identity matrix adds the Scaling flag
                // without changing any value.
                return type == AffineMatrixType.Identity || (m11 == 1.0 && m12 == 0.0 && m21 == 0.0 && m22 == 1.0 && offsetX == 0.0 && offsetY == 0.0);
            }
        }

        /// <summary>
        /// Gets matrix type.
        /// </summary>
        /// <returns>
        /// Type of the matrix.
        /// </returns>
        [System.ComponentModel.Description("Matrix type.")]
        public AffineMatrixType Type
        {
            get
            {
                return type;
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Gets an identity matrix.
        /// </summary>
        /// <returns>[1, 0] [0, 1] [0, 0];</returns>
        public static AffineMatrix GetIdentity()
        {
            // Each call returns a new instance, so callers may change the result freely.
            return new AffineMatrix();
        }

        /// <summary>
        /// Creates a new matrix from two AffineMatrixs.
        /// </summary>
        /// <param name="trans1">The first <see cref="AffineMatrix"/>.</param>
        /// <param name="trans2">The second <see cref="AffineMatrix"/>.</param>
        /// <returns>Result of matrix multiplication.</returns>
        public static AffineMatrix Multiply(AffineMatrix trans1, AffineMatrix trans2)
        {
            AffineMatrix result = new AffineMatrix();

            // The result is a new object, so neither input is changed.
            Multiply(trans1, trans2, result);

            return result;
        }

        /// <summary>
        /// Inverts the matrix.
        /// </summary>
        /// <param name="trans">The input matrix to invert.</param>
        /// <returns>The inverted matrix.</returns>
        public static AffineMatrix Invert(AffineMatrix trans)
        {
            // Works on a clone so the argument is left unchanged. Like the instance Invert, it
            // throws InvalidOperationException when the determinant is exactly 0.
            var m = trans.Clone();
            m.Invert();
            return m;
        }

        /// <summary>
        /// Compares two <b>AffineMatrix</b> for equality.
        /// </summary>
        /// <param name="matrix1">Input matrix.</param>
        /// <param name="matrix2">Input matrix.</param>
        /// <returns><b>True</b> if matrices are equal; <b>false</b> otherwise.</returns>
        public static bool Equals(AffineMatrix matrix1, AffineMatrix matrix2)
        {
            // test whether both are null
            if (object.Equals(matrix1, null) && object.Equals(matrix2, null))
                return true;

            // test whether one is null
            if (object.Equals(matrix1, null) || object.Equals(matrix2, null))
            {
                return false;
            }

            // Compares only the six coefficients. The cached type is ignored, so an Identity-typed
            // matrix equals a Scaling-typed matrix that holds identity values.
            return (matrix1.M11 == matrix2.M11) && (matrix1.M12 == matrix2.M12) &&
                   (matrix1.M21 == matrix2.M21) && (matrix1.M22 == matrix2.M22) &&
                   (matrix1.OffsetX == matrix2.OffsetX) && (matrix1.OffsetY == matrix2.OffsetY);
        }

        /// <summary>
        /// Creates a rotation matrix.
        /// </summary>
        /// <param name="angle">Angle of rotation, in radians.</param>
        /// <returns>
        /// An <b>AffineMatrix</b> whose first two rows are
        /// [cos( <i>Angle</i>), sin( <i>Angle</i>)] and [-sin( <i>Angle</i>), cos( <i>Angle</i>)].
        /// </returns>
        public static AffineMatrix CreateRotationRadians(double angle)
        {
            // Rotation about the origin: both offsets come out as 0.
            return CreateRotationRadians(angle, 0.0, 0.0);
        }

        /// <summary>
        /// Creates a rotation matrix with the specified angle and center of rotation.
        /// </summary>
        /// <param name="angle">Angle of rotation, in radians.</param>
        /// <param name="centerX">X-coordinate of the center of rotation.</param>
        /// <param name="centerY">Y-coordinate of the center of rotation.</param>
        /// <returns>
        /// An <see cref="AffineMatrix"/> whose first two rows are [Cos(Angle), Sin(Angle)] and 
        /// [-Sin(Angle), Cos(Angle)].
        /// </returns>
        public static AffineMatrix CreateRotationRadians(double angle, double centerX, double centerY)
        {
            double sinAngle = System.Math.Sin(angle);
            double cosAngle = System.Math.Cos(angle);

            // These offsets keep the center fixed, as if the matrix translated by -center,
            // rotated, then translated back. Example: 90° about (1,0) gives sin 1 and cos 0, so
            // offsetX = 1 and offsetY = -1, and (1,0) maps to (1*0 + 1, 1*1 - 1) = (1,0).
            double offsetX = centerX * (1.0 - cosAngle) + (centerY * sinAngle);
            double offsetY = centerY * (1.0 - cosAngle) - (centerX * sinAngle);

            // Marked Unknown even for angle 0, so the general formulas are used. Those formulas
            // are correct for any values.
            AffineMatrix m = new AffineMatrix(cosAngle, sinAngle, -sinAngle, cosAngle, offsetX, offsetY, AffineMatrixType.Unknown);

            return m;
        }

        /// <summary>
        /// Represents a scale transformation with a specified scale offset and a center of scaling.
        /// </summary>
        /// <param name="scaleX">Scale in the x direction.</param>
        /// <param name="scaleY">Scale in the y direction.</param>
        /// <param name="centerX">X-coordinate of the center of scaling.</param>
        /// <param name="centerY">Y-coordinate of the center of scaling.</param>
        /// <returns>
        /// An <see cref="AffineMatrix"/> whose first two rows are [ScaleX, 0.0] and [0.0, ScaleY], and
        /// whose third row is [CenterX-ScaleX*CenterX, CenterY-ScaleY*CenterY].
        /// </returns>
        public static AffineMatrix CreateScaling(double scaleX, double scaleY, double centerX, double centerY)
        {
            // The offsets keep the center fixed. Example: scale 2 about (10,10) gives offset -10,
            // and x = 10 maps to 20 - 10 = 10.
            AffineMatrix m = new AffineMatrix(scaleX, 0.0, 0.0, scaleY, centerX - (scaleX * centerX), centerY - (scaleY * centerY), AffineMatrixType.Scaling | AffineMatrixType.Translation);

            return m;
        }

        /// <summary>
        /// Creates a scale matrix.
        /// </summary>
        /// <param name="scaleX">Scale in the x direction.</param>
        /// <param name="scaleY">Scale in the y direction.</param>
        /// <returns>
        /// An <see cref="AffineMatrix"/> whose first two rows are [ScaleX, 0.0] and [0.0, ScaleY] and
        /// whose third row is [0.0, 0.0].
        /// </returns>
        public static AffineMatrix CreateScaling(double scaleX, double scaleY)
        {
            return new AffineMatrix(scaleX, 0.0, 0.0, scaleY, 0.0, 0.0, AffineMatrixType.Scaling);
        }

        /// <summary>
        /// Creates a skew matrix.
        /// </summary>
        /// <param name="skewX">X-axis skew angle, in radians.</param>
        /// <param name="skewY">Y-axis skew angle, in radians.</param>
        /// <returns>
        /// An <see cref="AffineMatrix"/> whose first two rows are [1.0, Tan(SkewY)] and 
        /// [Tan(SkewX), 1.0], and whose third row is [0.0, 0.0].
        /// </returns>
        public static AffineMatrix CreateSkewRadians(double skewX, double skewY)
        {
            // Tan grows without bound near ±90°, so skew angles close to that produce very large
            // coefficients.
            AffineMatrix m = new AffineMatrix(1.0, System.Math.Tan(skewY), System.Math.Tan(skewX), 1.0, 0.0, 0.0, AffineMatrixType.Unknown);

            return m;
        }

        /// <summary>
        /// Creates a translation matrix.
        /// </summary>
        /// <param name="offsetX">Value of the third row and first column of the matrix (offset X).</param>
        /// <param name="offsetY">Value of the third row and second column of the matrix (offset Y).</param>
        /// <returns>
        /// An <see cref="AffineMatrix"/> whose first two rows are [1.0, 0.0] and [0.0, 1.0], and
        /// whose third row is [<paramref name="offsetX"/>, <paramref name="offsetY"/>].
        /// </returns>
        public static AffineMatrix CreateTranslation(double offsetX, double offsetY)
        {
            return new AffineMatrix(1.0, 0.0, 0.0, 1.0, offsetX, offsetY, AffineMatrixType.Translation);
        }

        /// <summary>
        /// Returns a copy of this <see cref="AffineMatrix"/>.
        /// </summary>
        /// <returns>
        /// A copy of this <see cref="AffineMatrix"/>.
        /// </returns>
        public AffineMatrix Clone()
        {
            // Goes through the copy constructor, so the clone's cached type is the same as this
            // one's.
            return new AffineMatrix(this);
        }

        /// <summary>
        /// Multiplies the current matrix by the specified <see cref="AffineMatrix"/>
        /// object.
        /// </summary>
        /// <param name="matrix">The <see cref="AffineMatrix"/> by which to multiply the
        /// current<see cref="AffineMatrix"/>.</param>
        public void Multiply(AffineMatrix matrix)
        {
            // Row-vector order: this transform is applied first, then the argument. The static
            // Multiply reads all inputs into locals before writing, so the result may be this same
            // object.
            Multiply(this, matrix, this);
        }

        /// <summary>
        /// Multiplies the current matrix by the specified <see cref="AffineMatrix"/>
        /// object, in prepend order.
        /// </summary>
        /// <param name="matrix">The <see cref="AffineMatrix"/> by which to multiply the
        /// current <see cref="AffineMatrix"/>.</param>
        public void MultiplyPrepend(AffineMatrix matrix)
        {
            // The argument is applied first, then this transform.
            Multiply(matrix, this, this);
        }

        /// <summary>
        /// Inverts the matrix.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Transformation matrix cannot be inverted.
        /// </exception>
        public void Invert()
        {
            // Checked before any field changes, so a singular matrix is left untouched when the
            // exception is thrown.
            double det = Determinant;
            if (det == 0.0)
            {
                throw new System.InvalidOperationException();
            }

            switch (type)
            {
                case AffineMatrixType.Scaling:
                    {
                        // Pure scaling is undone by reciprocal scales, for example 2 becomes 0.5.
                        this.m11 = 1.0 / this.m11;
                        this.m22 = 1.0 / this.m22;
                        break;
                    }
                // A pure translation is undone by negating the offsets.
                case AffineMatrixType.Translation:
                    {
                        this.offsetX = -this.offsetX;
                        this.offsetY = -this.offsetY;
                        break;
                    }
                case AffineMatrixType.Scaling | AffineMatrixType.Translation:
                    {
                        this.m11 = 1.0 / this.m11;
                        this.m22 = 1.0 / this.m22;
                        // Uses the already inverted m11 and m22, so the reciprocals must be
                        // computed before the offsets. For x' = s*x + t the inverse is x = x'/s -
                        // t/s. Example: s = 2 and t = 4 give 0.5 and -2.
                        this.offsetX = -this.offsetX * this.m11;
                        this.offsetY = -this.offsetY * this.m22;
                        break;
                    }
                case AffineMatrixType.Identity:
                    {
                        // The identity is its own inverse.
                        break;
                    }
                default:
                    {
                        var invDet = 1.0 / det;
                        // The general 2x2 inverse together with the translation part. All
                        // arguments are computed from the old values before SetInternalMatrix
                        // writes any of them.
                        SetInternalMatrix(this.m22 * invDet, -this.m12 * invDet, -this.m21 * invDet, this.m11 * invDet, (this.m21 * this.offsetY - this.offsetX * this.m22) * invDet, (this.offsetX * this.m12 - this.m11 * this.offsetY) * invDet, AffineMatrixType.Unknown);
                        break;
                    }
            }
        }

        /// <summary>
        /// Applies the specified clockwise rotation about the origin (0,0), and appends
        /// the rotation to this <see cref="AffineMatrix"/> object.
        /// </summary>
        /// <param name="angle">The angle of rotation (in degrees).</param>
        public void Rotate(double angle)
        {
            // Degrees are reduced modulo 360 and converted to radians. The rotation is appended,
            // so it acts after this transform.
            this.SetMatrix(this * CreateRotationRadians(angle % 360.0 * (System.Math.PI / 180.0)));
        }

        /// <summary>
        /// Applies the specified clockwise rotation about the origin (0,0), and prepends
        /// the rotation to this <see cref="AffineMatrix"/> object.
        /// </summary>
        /// <param name="angle">The angle of rotation (in degrees).</param>
        public void RotatePrepend(double angle)
        {
            // The rotation acts before this transform.
            this.SetMatrix(CreateRotationRadians(angle % 360.0 * (System.Math.PI / 180.0)) * this);
        }

        /// <summary>
        /// Applies the specified clockwise rotation to this <see cref="AffineMatrix"/> object,
        /// using the specified point as the origin of rotation, appending the rotation to this matrix.
        /// </summary>
        /// <param name="angle">The angle of rotation (in degrees).</param>
        /// <param name="centerX">X-coordinate of the center of rotation.</param>
        /// <param name="centerY">Y-coordinate of the center of rotation.</param>
        public void RotateAt(double angle, double centerX, double centerY)
        {
            this.SetMatrix(this * CreateRotationRadians(angle % 360.0 * (System.Math.PI / 180.0), centerX, centerY));
        }

        /// <summary>
        /// Applies the specified clockwise rotation to this <see cref="AffineMatrix"/> object,
        /// using the specified point as the origin of rotation, prepending the rotation to
        /// this matrix.
        /// </summary>
        /// <param name="angle">The angle of rotation (in degrees).</param>
        /// <param name="centerX">X-coordinate of the center of rotation.</param>
        /// <param name="centerY">Y-coordinate of the center of rotation.</param>
        public void RotateAtPrepend(double angle, double centerX, double centerY)
        {
            this.SetMatrix(CreateRotationRadians(angle % 360.0 * (System.Math.PI / 180.0), centerX, centerY) * this);
        }

        /// <summary>
        /// Applies the specified scale to the object, and appends the new transformation to
        /// this <see cref="AffineMatrix"/> object.
        /// </summary>
        /// <param name="scaleX">Scale in the x direction.</param>
        /// <param name="scaleY">Scale in the y direction.</param>
        public void Scale(double scaleX, double scaleY)
        {
            // Appending a scale multiplies each output column, including the offsets, by that
            // axis's factor. Unknown stays Unknown because off-diagonal terms remain.
            this.m11 *= scaleX;
            this.m12 *= scaleY;
            this.m21 *= scaleX;
            this.m22 *= scaleY;
            this.offsetX *= scaleX;
            this.offsetY *= scaleY;
            if (this.type != AffineMatrixType.Unknown)
            {
                this.type |= AffineMatrixType.Scaling;
            }
        }

        /// <summary>
        /// Applies the specified scale to the object, and prepends the new transformation
        /// to this <see cref="AffineMatrix"/> object.
        /// </summary>
        /// <param name="scaleX">Scale in the x direction.</param>
        /// <param name="scaleY">Scale in the y direction.</param>
        public void ScalePrepend(double scaleX, double scaleY)
        {
            // A prepended scale acts before the translation, so the rows are scaled and the
            // offsets stay as they are.
            this.m11 *= scaleX;
            this.m12 *= scaleX;
            this.m21 *= scaleY;
            this.m22 *= scaleY;
            if (this.type != AffineMatrixType.Unknown)
            {
                this.type |= AffineMatrixType.Scaling;
            }
        }

        /// <summary>
        /// Applies the specified scale to this <see cref="AffineMatrix"/> using the
        /// specified center of scale, and appends the scale to this <see cref="AffineMatrix"/>.
        /// </summary>
        /// <param name="scaleX">Scale in the x direction.</param>
        /// <param name="scaleY">Scale in the y direction.</param>
        /// <param name="centerX">X-coordinate of the center of scaling.</param>
        /// <param name="centerY">Y-coordinate of the center of scaling.</param>
        public void ScaleAt(double scaleX, double scaleY, double centerX, double centerY)
        {
            // Goes through a full product, so the cached type is recomputed from the resulting
            // values.
            this.SetMatrix(this * CreateScaling(scaleX, scaleY, centerX, centerY));
        }

        /// <summary>
        /// Applies the specified scale to the current <see cref="AffineMatrix"/> using the
        /// specified center of scale, and prepends the scale to this <see cref="AffineMatrix"/>.
        /// </summary>
        /// <param name="scaleX">Scale in the x direction.</param>
        /// <param name="scaleY">Scale in the y direction.</param>
        /// <param name="centerX">X-coordinate of the center of scaling.</param>
        /// <param name="centerY">Y-coordinate of the center of scaling.</param>
        public void ScaleAtPrepend(double scaleX, double scaleY, double centerX, double centerY)
        {
            this.SetMatrix(CreateScaling(scaleX, scaleY, centerX, centerY) * this);
        }

        /// <summary>
        /// Applies the specified skew to this <see cref="AffineMatrix"/> object,
        /// and appends the skew to this <see cref="AffineMatrix"/>.
        /// </summary>
        /// <param name="skewX">X-axis skew angle, in degrees.</param>
        /// <param name="skewY">Y-axis skew angle, in degrees.</param>
        public void Skew(double skewX, double skewY)
        {
            this.SetMatrix(this * CreateSkewRadians(skewX % 360.0 * (System.Math.PI / 180.0), skewY % 360.0 * (System.Math.PI / 180.0)));
        }

        /// <summary>
        /// Applies the specified skew to this <see cref="AffineMatrix"/> object,
        /// and prepends the skew to this
        /// <see cref="AffineMatrix"/>.
        /// </summary>
        /// <param name="skewX">X-axis skew angle, in degrees.</param>
        /// <param name="skewY">Y-axis skew angle, in degrees.</param>
        public void SkewPrepend(double skewX, double skewY)
        {
            this.SetMatrix(CreateSkewRadians(skewX % 360.0 * (System.Math.PI / 180.0), skewY % 360.0 * (System.Math.PI / 180.0)) * this);
        }

        /// <summary>
        /// Applies the specified translation vector to this <see cref="AffineMatrix"/>,
        /// and appends the new transformation to this <see cref="AffineMatrix"/>.
        /// </summary>
        /// <param name="offsetX">Value of the third row and first column of the matrix (offset X).</param>
        /// <param name="offsetY">Value of the third row and second column of the matrix (offset Y).</param>
        public void Translate(double offsetX, double offsetY)
        {
            // An appended translation adds to the offsets directly. The linear part does not
            // change.
            this.offsetX += offsetX;
            this.offsetY += offsetY;
            if (this.type != AffineMatrixType.Unknown)
            {
                this.type |= AffineMatrixType.Translation;
            }
        }

        /// <summary>
        /// Applies the specified translation vector to this <see cref="AffineMatrix"/>,
        /// and appends the new transformation to this <see cref="AffineMatrix"/>.
        /// </summary>
        /// <param name="offsetX">Value of the third row and first column of the matrix (offset X).</param>
        public void TranslateX(double offsetX)
        {
            this.offsetX += offsetX;
            if (this.type != AffineMatrixType.Unknown)
            {
                this.type |= AffineMatrixType.Translation;
            }
        }

        /// <summary>
        /// Applies the specified translation vector to this <see cref="AffineMatrix"/>,
        /// and appends the new transformation to this <see cref="AffineMatrix"/>.
        /// </summary>
        /// <param name="offsetY">Value of the third row and second column of the matrix (offset Y).</param>
        public void TranslateY(double offsetY)
        {
            this.offsetY += offsetY;
            if (this.type != AffineMatrixType.Unknown)
            {
                this.type |= AffineMatrixType.Translation;
            }
        }

        /// <summary>
        /// Applies the specified translation vector to this <see cref="AffineMatrix"/>,
        /// and prepends the new transformation to this <see cref="AffineMatrix"/>.
        /// </summary>
        /// <param name="offsetX">Value of the third row and first column of the matrix (offset X).</param>
        /// <param name="offsetY">Value of the third row and second column of the matrix (offset Y).</param>
        public void TranslatePrepend(double offsetX, double offsetY)
        {
            // A prepended translation acts before the linear part, so it is passed through that
            // part first. Example: m11 = 2 and a prepended offset of (1,0) add 2 to offsetX.
            this.offsetX += offsetX * this.m11 + offsetY * this.m21;
            this.offsetY += offsetX * this.m12 + offsetY * this.m22;
            if (this.type != AffineMatrixType.Unknown)
            {
                this.type |= AffineMatrixType.Translation;
            }
        }

        /// <summary>
        /// Applies the specified translation vector to this <see cref="AffineMatrix"/>,
        /// and prepends the new transformation to this <see cref="AffineMatrix"/>.
        /// </summary>
        /// <param name="offsetX">Value of the third row and first column of the matrix (offset X).</param>
        public void TranslateXPrepend(double offsetX)
        {
            // Same as TranslatePrepend with a Y offset of 0.
            this.offsetX += offsetX * this.m11;
            this.offsetY += offsetX * this.m12;
            if (this.type != AffineMatrixType.Unknown)
            {
                this.type |= AffineMatrixType.Translation;
            }
        }

        /// <summary>
        /// Applies the specified translation vector to this <see cref="AffineMatrix"/>,
        /// and prepends the new transformation to this <see cref="AffineMatrix"/>.
        /// </summary>
        /// <param name="offsetY">Value of the third row and second column of the matrix (offset Y).</param>
        public void TranslateYPrepend(double offsetY)
        {
            // Same as TranslatePrepend with an X offset of 0.
            this.offsetX += offsetY * this.m21;
            this.offsetY += offsetY * this.m22;
            if (this.type != AffineMatrixType.Unknown)
            {
                this.type |= AffineMatrixType.Translation;
            }
        }

        /// <summary>
        /// Sets the matrix as identity matrix.
        /// </summary>
        public void SetIdentity()
        {
            this.m11 = 1;
            this.m12 = 0;
            this.m21 = 0;
            this.m22 = 1;
            this.offsetX = 0;
            this.offsetY = 0;
            this.type = AffineMatrixType.Identity;
        }

        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <returns>String representation of the object.</returns>
        public override string ToString()
        {
            // Invariant culture keeps the number format the same on every system.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetAffineMatrixFormat(), M11, M12, M21, M22, OffsetX, OffsetY);
        }

        /// <summary>
        /// Compares an instance of <see cref="AffineMatrix"/> to the current instance.
        /// </summary>
        /// <param name="value">The <see cref="AffineMatrix"/> to compare against.</param>
        /// <returns>true if the objects are the same; false otherwise.</returns>
        public bool Equals(AffineMatrix value)
        {
            return Equals(this, value);
        }

        /// <summary>
        /// Compares a <see cref="System.Object"/> to the current instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare against.</param>
        /// <returns>true if the objects are the same; false otherwise.</returns>
        public override bool Equals(object obj)
        {
            return (obj is AffineMatrix) && this.Equals((AffineMatrix)obj);
        }

        /// <summary>
        /// Returns the current instance's hash code.
        /// </summary>
        /// <returns>int based hash value.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Resets this <see cref="AffineMatrix"/> to have the same values as the specified
        /// <see cref="AffineMatrix"/>.
        /// </summary>
        /// <param name="matrix">Source matrix.</param>
        public void SetMatrix(AffineMatrix matrix)
        {
            // Copies the cached type as stored, without reclassifying.
            this.m11 = matrix.m11;
            this.m12 = matrix.m12;
            this.m21 = matrix.m21;
            this.m22 = matrix.m22;
            this.offsetX = matrix.offsetX;
            this.offsetY = matrix.offsetY;
            this.type = matrix.type;
        }

        /// <summary>
        /// Resets this <see cref="AffineMatrix"/> to have the specified values.
        /// </summary>
        /// <param name="m11">The value of the first row and first column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="m12">The value of the first row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="m21">The value of the second row and first column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="m22">The value of the second row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="offsetX">The value of the third row and first column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="offsetY">The value of the third row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        public void SetMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            // Reclassifies, so any values may be passed.
            this.DetermineType();
        }

        /// <summary>
        /// Gets the six coefficients/elements of the transformation.
        /// </summary>
        /// <returns>An array of 6 elements that defines the transformation.</returns>
        public double[] GetElements()
        {
            // A new array on each call, in the same order as
            // System.Drawing.Drawing2D.Matrix.Elements.
            double[] arrayEx = new double[6];
            arrayEx[0] = this.M11;
            arrayEx[1] = this.M12;
            arrayEx[2] = this.M21;
            arrayEx[3] = this.M22;
            arrayEx[4] = this.OffsetX;
            arrayEx[5] = this.OffsetY;
            return arrayEx;
        }
        
        static void Multiply(AffineMatrix a, AffineMatrix b, AffineMatrix result)
        {
            // Row-vector product: a is applied first, then b. Example: translation (1,0) followed
            // by scale 2 gives offsetX = 2.
            double m11 = (a.M11 * b.M11) + (a.M12 * b.M21);
            double m12 = (a.M11 * b.M12) + (a.M12 * b.M22);
            double m21 = (a.M21 * b.M11) + (a.M22 * b.M21);
            double m22 = (a.M21 * b.M12) + (a.M22 * b.M22);
            double offsetX = (a.OffsetX * b.M11) + (a.OffsetY * b.M21) + b.OffsetX;
            double offsetY = (a.OffsetX * b.M12) + (a.OffsetY * b.M22) + b.OffsetY;
            // Writing through SetMatrix reclassifies the result, whatever the types of a and b
            // were.
            result.SetMatrix(m11, m12, m21, m22, offsetX, offsetY);
        }

        /// <summary>
        /// Sets internal matrices values and type of transformation.
        /// </summary>
        /// <param name="m11">The value of the first row and first column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="m12">The value of the first row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="m21">The value of the second row and first column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="m22">The value of the second row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="offsetX">The value of the third row and first column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="offsetY">The value of the third row and second column
        /// of the new <see cref="AffineMatrix"/>.</param>
        /// <param name="type">Matrix type.</param>
        void SetInternalMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY, AffineMatrixType type)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            this.type = type;
        }

        /// <summary>
        /// Determines type of transformation.
        /// </summary>
        void DetermineType()
        {
            // Starts from Identity and adds flags. Identity is the empty flag combination.
            type = AffineMatrixType.Identity;

            // Any nonzero off-diagonal term means a general transform. Returning here keeps the
            // Scaling and Translation flags from being combined with Unknown.
            if(m21 != 0.0 || m12 != 0.0)
            {
                type  = AffineMatrixType.Unknown;
                return;
            }

            if (m11 != 1.0 || m22 != 1.0)
            {
                type |= AffineMatrixType.Scaling;
            }

            if (offsetX != 0.0 || offsetY != 0.0)
            {
                type |= AffineMatrixType.Translation;
            }
        }

        #endregion

        #region OPERATORS

        /// <summary>
        /// Compares two <b>AffineMatrix</b> to have different values.
        /// </summary>
        /// <param name="matrix1">The first <see cref="AffineMatrix"/>.</param>
        /// <param name="matrix2">The second <see cref="AffineMatrix"/>.</param>
        /// <returns>
        /// <b>True</b> if the objects are different; otherwise, <b>false</b>.
        /// </returns>
        public static bool operator !=(AffineMatrix matrix1, AffineMatrix matrix2)
        {
            // test whether both are null
            if (object.Equals(matrix1, null) && object.Equals(matrix2, null))
                return false;

            // test whether one is null
            if (object.Equals(matrix1, null) || object.Equals(matrix2, null))
            {
                return true;
            }

            // Both operands are known to be non-null here, so the value comparison runs directly.
            return !matrix1.Equals(matrix2);
        }

        /// <summary>
        /// Creates a new <b>AffineMatrix</b> from two other AffineMatrixs.
        /// </summary>
        /// <param name="trans1">The first <b>AffineMatrix</b>.</param>
        /// <param name="trans2">The second <b>AffineMatrix</b>.</param>
        /// <returns>Result of matrix multiplication.</returns>
        public static AffineMatrix operator *(AffineMatrix trans1, AffineMatrix trans2)
        {
            // Row-vector order: trans1 is applied first.
            return Multiply(trans1, trans2);
        }

        /// <summary>
        /// Compares two <b>AffineMatrix</b> to have equal values.
        /// </summary>
        /// <param name="matrix1">The first <b>AffineMatrix</b>.</param>
        /// <param name="matrix2">The second <b>AffineMatrix</b>.</param>
        /// <returns>
        /// <b>True</b> if the objects are equal; otherwise, <b>false</b>.
        /// </returns>
        public static bool operator ==(AffineMatrix matrix1, AffineMatrix matrix2)
        {
            // test whether both are null
            if (object.Equals(matrix1, null) && object.Equals(matrix2, null))
                return true;

            // test whether one is null
            if (object.Equals(matrix1, null) || object.Equals(matrix2, null))
            {
                return false;
            }

            // Same null rules as the static Equals: two nulls are equal, one null is not.
            return matrix1.Equals(matrix2);
        }

        #endregion

    }
}
