/*
 * Adds a tile grid to the base writer, which creates the target bitmap and locks it for writing.
 * The grid holds tile size, bytes per pixel, tile counts across and down, a current tile position
 * starting at 0,0, a pending-tile flag and a one-row tile buffer.
 */
namespace ColorConversion
{
    internal class TiledBitmapWriter : BitmapWriterBase
    {
        #region Fields

        internal readonly byte bytesPerPixel;

        internal readonly int maxTileWidth;
        internal readonly int tileHeight;

        internal readonly int tileStride;

        internal readonly System.Drawing.Rectangle tileBounds;

        internal readonly uint tilesAcross;
        internal readonly uint tilesDown;
        internal readonly uint tileCount;

        internal int currentTileX;
        internal int currentTileY;

        internal bool hasPendingTile;

        /// <summary>
        /// The bitmap data to write.
        /// </summary>
        internal byte[] tileBuffer;

        #endregion

        #region Constructors

        internal TiledBitmapWriter(int width, int height, float horizontalResolution, float verticalResolution, Vintasoft.Imaging.PixelFormat pixelFormat, 
            int maxTileWidth, int maxTileHeight)
            : base(width, height, horizontalResolution, verticalResolution, pixelFormat)
        {
            this.maxTileWidth = maxTileWidth;
            this.tileHeight = maxTileHeight;

            // Only 8-, 24- and 32-bit formats are accepted, mapped to 1, 3 or 4 bytes per pixel
            // with tileStride set to maxTileWidth times that; any other format throws
            // NotImplementedException.
            switch (pixelFormat)
            {
                case Vintasoft.Imaging.PixelFormat.Indexed8:
                case Vintasoft.Imaging.PixelFormat.Gray8:
                    bytesPerPixel = 1;
                    tileStride = this.maxTileWidth;
                    break;

                case Vintasoft.Imaging.PixelFormat.Bgr24:
                    bytesPerPixel = 3;
                    tileStride = this.maxTileWidth * 3;
                    break;

                case Vintasoft.Imaging.PixelFormat.Bgr32:
                case Vintasoft.Imaging.PixelFormat.Bgra32:
                    bytesPerPixel = 4;
                    tileStride = this.maxTileWidth * 4;
                    break;

                default:
                    throw new System.NotImplementedException();
            }

            this.tileBounds = new System.Drawing.Rectangle(0, 0, this.maxTileWidth, this.tileHeight);

            // Ceiling division counts a partial edge tile as a whole one. For example, width 1000
            // with maxTileWidth 256 gives (1000 + 255) / 256 = 4 tiles across.
            tilesAcross = (uint)((width + this.maxTileWidth - 1) / this.maxTileWidth);
            tilesDown = (uint)((height + this.tileHeight - 1) / this.tileHeight);

            this.tileCount = this.tilesAcross * this.tilesDown;

            this.currentTileX = 0;
            this.currentTileY = 0;

            // Sized to one tile row: Bgr24 with maxTileWidth 256 gives 768 bytes.
            this.tileBuffer = new byte[tileStride];

            this.hasPendingTile = false;
        }

        #endregion
    }
}
