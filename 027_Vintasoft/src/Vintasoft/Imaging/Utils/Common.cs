namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Helpers shared by the codecs.
    /// </summary>
    internal static class Common
    {

        /// <summary>
        /// Returns the number of cells of the given size needed to cover the given length
        /// (the last cell may be shorter).
        /// </summary>
        internal static int CalcGridSize(int length, int cellSize)
        {
            return (length + cellSize - 1) / cellSize;
        }

    }
}
