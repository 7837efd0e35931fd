namespace ColorConversion
{
    /// <summary>
    /// Gif ColorTable representation.
    /// </summary>
    internal class ColorTable : ImageFileBlockBase
    {
        /// <summary>
        /// Raw data.
        /// </summary>
        private int[]  _colors;
        
        /// <summary>
        /// Color count of table.
        /// </summary>
        private uint  _entryCount;
    
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorTable"/> class from a specified source.
        /// </summary>
        /// <param name="source">ImageFileSource to read data from.</param>
        /// <param name="colorCount">Length of color table.</param>
        internal ColorTable( Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source, uint  colorCount ) : base( source )
        {
            _entryCount = colorCount;
            // Each entry takes 3 bytes: 256 colors use 768 bytes.
            SetLength( 3 * colorCount );
            
            Parse();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorTable"/> class using specified
        /// palette.
        /// </summary>
        /// <param name="palette">Palette which will be used as a color table.</param>
        internal ColorTable( Vintasoft.Imaging.Palette  palette )
        {
            _colors = palette.GetAsArray();
            // The entry count is rounded to a power of two: 5 colors gives 8 entries, and extra
            // slots are zero-filled by Resize.
            _entryCount = (uint)1 << BitUtil.GetBitLength( (uint)palette.ColorCount - 1) ;
            
            if ((uint)_colors.Length != _entryCount)
                System.Array.Resize( ref _colors, (int)_entryCount );
            
            // Alpha is forced opaque because GIF stores only RGB.
            ImagePaletteUtils.MakeArrayOpaque( _colors );
            
            SetLength( 3 * _entryCount);
        }

        
        
        /// <summary>
        /// Gets a raw data color table.
        /// </summary>
        internal int[]  Colors
        {
            get
            {
                return  _colors;
            }
        }
        
        /// <summary>
        /// Gets a color table entry count.
        /// </summary>
        internal uint  EntryCount
        {
            get
            {
                return  _entryCount;
            }
        }
        
        
        
        /// <summary>
        /// Parses the color table data from the current ImageFile.
        /// </summary>
        protected override void Parse()
        {
            _colors = new int[ _entryCount ];

            for (int i = 0; i < _entryCount; i++)
                _colors[ i ] = unchecked( (int)0xFF000000 ) | Source.ReadByte() << 16 | Source.ReadByte() << 8 | Source.ReadByte();
        }
        
        /// <summary>
        /// Writes the color table data to the specified destination.
        /// </summary>
        protected override void Write( Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source )
        {
            for (int i = 0; i < _entryCount; i++)
            {
                int v = _colors[ i ];
                
                // Alpha is dropped; only the three RGB bytes per entry are written.
                source.WriteByte( (byte)(v >> 16) );
                source.WriteByte( (byte)(v >> 8) );
                source.WriteByte( (byte)(v) );
            }
        }
    }
}
