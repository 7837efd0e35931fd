/*
 * Reads and writes the SIZ marker segment: reference grid size, image offset, tile size and tile
 * offset, followed by precision and subsampling steps for each component. Parse reads these fields
 * in order, rejects inconsistent values, derives the clipped first-tile size and tile counts,
 * builds one ImageComponent per component in ComponentData.Components, then calls
 * UpdateDerivedValues. The second constructor builds the same state from encoder dimensions with
 * zero offsets, unit steps and 8-bit precision, and sets the segment length. Write emits the
 * stored fields in the same order Parse reads them.
 */
using System;


namespace App
{
    /// <summary>
    /// Represents a SIZ (image and tile size) marker segment.
    /// </summary>
    internal partial class SizeSegment : Segment
    {
        #region Fields

        /// <summary>
        /// The clipped tile sizes, tile counts and sample dimensions are derived here and are never
        /// written by Write; only the grid, offset, tile and component fields go into the segment.
        /// </summary>
        int _componentCount;
        int _xSize;
        int _ySize;
        int _widthInSamples;
        int _heightInSamples;
        int _xOffset;
        int _yOffset;
        int _xTileSize;
        int _yTileSize;
        int _xTileOffset;
        int _yTileOffset;
        int _clippedTileWidth;
        int _clippedTileHeight;
        int _xTileCount;
        int _yTileCount;
        int _profileCapabilities;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SizeSegment"/> class.
        /// </summary>
        /// <param name="source">File source.</param>
        /// <param name="offset">Marker offset.</param>
        /// <param name="jp2File">The JPEG2000 file.</param>
        internal SizeSegment(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, ParseContext jp2File)
            : base(source, offset, NavigationKey.ImageAndTileSize, jp2File)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SizeSegment"/> class.
        /// </summary>
        /// <param name="imageWidth">Image width.</param>
        /// <param name="imageHeight">Image height.</param>
        /// <param name="componentCount">Component count.</param>
        /// <param name="imageTileWidth">Image tile width.</param>
        /// <param name="imageTileHeight">Image tile height.</param>
        /// <param name="jp2File">The JPEG2000 file.</param>
        internal SizeSegment(int imageWidth, int imageHeight, int componentCount, int imageTileWidth, int imageTileHeight, ParseContext jp2File)
            : base(NavigationKey.ImageAndTileSize, jp2File)
        {
            // imageWidth is stored in both _widthInSamples and _ySize, and imageHeight in both
            // _heightInSamples and _xSize; Parse derives _widthInSamples from _ySize in the same
            // way, so both paths pair the fields identically.
            _widthInSamples = imageWidth;
            _heightInSamples = imageHeight;
            _yOffset = 0;
            _xOffset = 0;
            _ySize = _widthInSamples + _yOffset;
            _xSize = _heightInSamples + _xOffset;
            _xTileOffset = 0;
            _yTileOffset = 0;
            _yTileSize = imageTileWidth;
            // A tile size of zero means one tile covering the whole grid, e.g. width 640 with zero
            // offsets gives a tile size of 640.
            if (_yTileSize == 0)
                _yTileSize = _widthInSamples + _yOffset - _yTileOffset;
            _xTileSize = imageTileHeight;
            if (_xTileSize == 0)
                _xTileSize = _heightInSamples + _xOffset - _xTileOffset;
            // The first tile's extent is clipped to the grid, e.g. tile offset 0, tile size 1024
            // and grid 640 give min(1024, 640) - 0 = 640.
            _clippedTileHeight = Math.Min(_yTileOffset + _yTileSize, _ySize) - _yOffset;
            _clippedTileWidth = Math.Min(_xTileOffset + _xTileSize, _xSize) - _xOffset;
            _xTileCount = ImageArrayHelpers.DivideRoundUp(_xSize - _xTileOffset, _xTileSize);
            _yTileCount = ImageArrayHelpers.DivideRoundUp(_ySize - _yTileOffset, _yTileSize);
            _componentCount = componentCount;

            ComponentData.Components = new ImageComponent[_componentCount];

            for (int i = 0; i < _componentCount; i++)
            {
                // Every component gets step 1 and precision 8, so each one spans the full
                // reference grid.
                byte xStep = 1;
                byte yStep = 1;
                int x0 = ImageArrayHelpers.DivideRoundUp(_xOffset, xStep);
                int y0 = ImageArrayHelpers.DivideRoundUp(_yOffset, yStep);
                int x1 = ImageArrayHelpers.DivideRoundUp(_xSize, xStep);
                int y1 = ImageArrayHelpers.DivideRoundUp(_ySize, yStep);
                byte precision = 8;

                ComponentData.Components[i] = new ImageComponent(y0, x0, y1, x1, precision, xStep, yStep, this, ComponentData, i);
            }

            // Called only after ComponentData.Components is filled, both here and in Parse.
            UpdateDerivedValues();

            // The three bytes per component match the precision and two step bytes Write emits for
            // each component; for three components the length is 38 + 9 + 2 = 49.
            base.SetLength(38 + 3 * componentCount + 2);

        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the width of the reference grid.
        /// </summary>
        internal int GetReferenceGridWidth()
        {
            return _xSize;
        }

        /// <summary>
        /// Returns the height in samples.
        /// </summary>
        internal int GetHeightInSamples()
        {
            return _heightInSamples;
        }

        /// <summary>
        /// Returns the horizontal offset of the first tile.
        /// </summary>
        internal int GetTileOffsetX()
        {
            return _xTileOffset;
        }

        /// <summary>
        /// Returns the vertical offset of the first tile.
        /// </summary>
        internal int GetTileOffsetY()
        {
            return _yTileOffset;
        }

        /// <summary>
        /// Returns the height of the first tile clipped to the image area.
        /// </summary>
        internal int GetClippedTileHeight()
        {
            return _clippedTileHeight;
        }

        /// <summary>
        /// Returns the capabilities of the codestream.
        /// </summary>
        internal int GetProfileCapabilities()
        {
            return _profileCapabilities;
        }

        protected override void Parse()
        {
            // This first 16-bit field is read and discarded; Write emits 0 in its place.
            Source.ReadUInt16();
            _xSize = (int)Source.ReadUInt32();
            _ySize = (int)Source.ReadUInt32();
            _xOffset = (int)Source.ReadUInt32();
            _yOffset = (int)Source.ReadUInt32();
            _xTileSize = (int)Source.ReadUInt32();
            _yTileSize = (int)Source.ReadUInt32();
            // Tile sizes are checked here because they are divisors for the tile counts below.
            if (_xTileSize <= 0 || _yTileSize <= 0)
            {
                throw new Vintasoft.Imaging.Codecs.Jpeg2000DecoderException(ResourceStrings.ErrorText04); /*Tile width/height cannot be 0.*/
            }
            _xTileOffset = Source.ReadInt32();
            _yTileOffset = Source.ReadInt32();

            // A UInt32 above int.MaxValue becomes negative after the unchecked cast, so these
            // range checks also reject such values; the image offset must lie inside the grid and
            // the tile offset must not exceed it.
            if (_xSize <= 0 || _ySize <= 0 ||
                _xOffset < 0 || _yOffset < 0 ||
                _xOffset >= _xSize || _yOffset >= _ySize ||
                _xTileOffset < 0 || _yTileOffset < 0 ||
                _xTileOffset > _xOffset || _yTileOffset > _yOffset)
            {
                throw new Vintasoft.Imaging.Codecs.Jpeg2000DecoderException("Invalid image and tile size marker segment.");
            }

            _clippedTileHeight = Math.Min(_yTileOffset + _yTileSize, _ySize) - _yOffset;
            _clippedTileWidth = Math.Min(_xTileOffset + _xTileSize, _xSize) - _xOffset;

            _componentCount = Source.ReadUInt16();
            // Zero components are rejected, which also guarantees Components[0] exists for the
            // sample dimensions below.
            if (_componentCount == 0)
            {
                throw new Vintasoft.Imaging.Codecs.Jpeg2000DecoderException("Invalid image and tile size marker segment.");
            }

            ComponentData.Components = new ImageComponent[_componentCount];

            _xTileCount = ImageArrayHelpers.DivideRoundUp(_xSize - _xTileOffset, _xTileSize);
            _yTileCount = ImageArrayHelpers.DivideRoundUp(_ySize - _yTileOffset, _yTileSize);

            for (int i = 0; i < _componentCount; i++)
            {
                // The low seven bits hold precision minus one, e.g. 0x07 gives 8 bits; the high
                // bit is masked off and not kept.
                byte siz = base.Source.ReadByte();
                siz &= 0x7F;
                siz++;
                byte xSiz = Source.ReadByte();
                byte ySiz = Source.ReadByte();
                // Zero steps are rejected because they are used as divisors for the component
                // bounds.
                if (xSiz == 0 || ySiz == 0)
                {
                    throw new Vintasoft.Imaging.Codecs.Jpeg2000DecoderException("Invalid image and tile size marker segment.");
                }

                // Each component's bounds are the grid bounds divided by its own steps through
                // DivideRoundUp.
                int x0 = ImageArrayHelpers.DivideRoundUp(_xOffset, xSiz);
                int y0 = ImageArrayHelpers.DivideRoundUp(_yOffset, ySiz);
                int x1 = ImageArrayHelpers.DivideRoundUp(_xSize, xSiz);
                int y1 = ImageArrayHelpers.DivideRoundUp(_ySize, ySiz);

                ComponentData.Components[i] = new ImageComponent(y0, x0, y1, x1, siz, xSiz, ySiz, this, ComponentData, i);
            }

            // Sample dimensions come from the first component's steps only, pairing _ySize with
            // YStep and _xSize with XStep as the encoding constructor does.
            _widthInSamples = ImageArrayHelpers.DivideRoundUp(_ySize - _yOffset, ComponentData.Components[0].YStep);
            _heightInSamples = ImageArrayHelpers.DivideRoundUp(_xSize - _xOffset, ComponentData.Components[0].XStep);

            UpdateDerivedValues();
        }

        protected override void Write(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source)
        {
            WriteLastWritTimeAndAddress(source);

            // Written in exactly the order Parse reads, so a segment parsed and written again
            // keeps its field layout.
            source.WriteUInt16(0);
            source.WriteInt32(_xSize);
            source.WriteInt32(_ySize);
            source.WriteInt32(_xOffset);
            source.WriteInt32(_yOffset);
            source.WriteInt32(_xTileSize);
            source.WriteInt32(_yTileSize);
            source.WriteInt32(_xTileOffset);
            source.WriteInt32(_yTileOffset);

            source.WriteUInt16((ushort)_componentCount);

            for (int i = 0; i < _componentCount; i++)
            {
                ImageComponent component = ComponentData.Components[i];
                // Stores precision minus one, the inverse of the increment in Parse.
                source.WriteByte((byte)(component.Precision - 1));
                source.WriteByte((byte)component.XStep);
                source.WriteByte((byte)component.YStep);
            }
        }
        #endregion

    }
}
