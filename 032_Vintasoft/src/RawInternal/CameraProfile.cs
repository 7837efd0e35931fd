namespace RawInternal
{
    /// <summary>
    /// Per-camera values used when a raw image is decoded: black level, colour matrix and crop.
    /// </summary>
    internal class CameraProfile
    {
        private string maker;
        private string model;
        private ushort blackLevel;
        private double[] colorTable;
        private int cropWidth;
        private int cropHeight;
        private bool interleaved;

        internal CameraProfile(string maker, string model, ushort blackLevel, double[] colorTable, int cropWidth, int cropHeight, bool interleaved)
        {
            this.maker = maker;
            this.model = model;
            this.blackLevel = blackLevel;
            this.colorTable = colorTable;
            this.cropWidth = cropWidth;
            this.cropHeight = cropHeight;
            this.interleaved = interleaved;
        }

        /// <summary>
        /// Limits the image size to the visible area of the sensor (0 = no limit).
        /// </summary>
        internal void AdjustImageSize(ref int height, ref int width)
        {
            if (cropWidth > 0 && cropWidth < width)
                width = cropWidth;
            if (cropHeight > 0 && cropHeight < height)
                height = cropHeight;
        }

        internal void GetCorrectSize(ref int height, ref int width, bool visibleArea)
        {
            if (visibleArea)
                AdjustImageSize(ref height, ref width);
        }

        internal ushort GetBlackLevel()
        {
            return blackLevel;
        }

        /// <summary>
        /// Returns the 3x3 camera-to-RGB matrix, row by row.
        /// </summary>
        internal double[] GetColorTable()
        {
            return (double[])colorTable.Clone();
        }

        /// <summary>
        /// Returns a value indicating whether each strip holds its rows in two interleaved halves.
        /// </summary>
        internal bool IsInterleaved()
        {
            return interleaved;
        }
    }
}
