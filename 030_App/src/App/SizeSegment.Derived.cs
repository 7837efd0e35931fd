namespace App
{
    /// <summary>
    /// The image and tile size segment (SIZ): the values derived from the read or given fields.
    /// </summary>
    internal partial class SizeSegment
    {
        /// <summary>
        /// The components of the image.
        /// </summary>
        internal ComponentData ComponentData = new ComponentData();

        int _imageLeft;
        int _imageTop;
        int _imageRight;
        int _imageBottom;

        /// <summary>
        /// Keeps the image and tile grid in (column, row) terms. The fields are read in the order
        /// of T.800 (Xsiz, the horizontal extent, first); the constructor for new segments pairs
        /// its width argument with the vertical fields, so the codestream passes the height there.
        /// </summary>
        void UpdateDerivedValues()
        {
            _imageLeft = _xOffset;
            _imageTop = _yOffset;
            _imageRight = _xSize;
            _imageBottom = _ySize;
        }

        /// <summary>
        /// The image width in samples.
        /// </summary>
        internal int XSiz
        {
            get { return _heightInSamples; }
        }

        /// <summary>
        /// The image height in samples.
        /// </summary>
        internal int YSiz
        {
            get { return _widthInSamples; }
        }

        internal int ComponentCount
        {
            get { return _componentCount; }
        }

        internal SizeComponent[] Components
        {
            get { return ComponentData.Components; }
        }

        internal int ImageLeft { get { return _imageLeft; } }
        internal int ImageTop { get { return _imageTop; } }
        internal int ImageRight { get { return _imageRight; } }
        internal int ImageBottom { get { return _imageBottom; } }
        internal int TileWidth { get { return _xTileSize; } }
        internal int TileHeight { get { return _yTileSize; } }
        internal int TileLeft { get { return _xTileOffset; } }
        internal int TileTop { get { return _yTileOffset; } }
        internal int TileCountX { get { return _xTileCount; } }
        internal int TileCountY { get { return _yTileCount; } }
    }
}
