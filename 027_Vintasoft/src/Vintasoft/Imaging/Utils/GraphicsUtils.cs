using System.Drawing.Drawing2D;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Helpers for <see cref="System.Drawing.Graphics"/> objects.
    /// </summary>
    public static partial class GraphicsUtils
    {

        /// <summary>
        /// Converts a GDI+ matrix to an <see cref="AffineMatrix"/>.
        /// </summary>
        public static AffineMatrix ConvertToAffineMatrix(Matrix matrix)
        {
            float[] elements = matrix.Elements;
            return new AffineMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
        }

        /// <summary>
        /// Returns the affine matrix of six matrix elements (m11, m12, m21, m22, dx, dy).
        /// </summary>
        public static AffineMatrix ConvertToAffineMatrix(float[] elements)
        {
            return new AffineMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
        }

        /// <summary>
        /// Returns the six elements (m11, m12, m21, m22, dx, dy) of the matrix.
        /// </summary>
        public static float[] GetMatrixElements(AffineMatrix matrix)
        {
            return new float[] { (float)matrix.M11, (float)matrix.M12, (float)matrix.M21, (float)matrix.M22, (float)matrix.OffsetX, (float)matrix.OffsetY };
        }

    }
}
