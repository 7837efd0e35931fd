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

    }
}
