namespace ColorConversion
{
    /// <summary>
    /// Contains <c>DataSubBlock</c> length and Data.
    /// </summary>
    internal partial class DataSubBlock : ImageFileBlockBase
    {
        /// <summary>
        /// Maximum size of block.
        /// </summary>
        internal const int MaxDataLength = 0xFF;

        /// <summary>
        /// Store data.
        /// </summary>
        private byte[]  _data;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DataSubBlock"/> class from a specified source.
        /// </summary>
        /// <param name="source">ImageFile from which data is read.</param>
        /// <param name="length">Count of data bytes in sub block.</param>
        internal DataSubBlock( Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source, byte  length ) :    
                                        base(source, source.Position - 1)
        {
            // Length counts the size byte plus the data, so a size byte of 255 gives Length 256.
            SetLength( (uint)(length + 1) );
            Parse();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DataSubBlock"/> class.
        /// </summary>
        /// <param name="buffer">DataSubBlock contents.</param>
        internal DataSubBlock(byte[]  buffer)
        {
            
            _data = buffer;
            SetLength( (uint)(buffer.Length + 1) );
        }


        /// <summary>
        /// Parses just one block.
        /// </summary>
        protected override void Parse()
        {
            // Only the position moves past the data; the bytes are not read here.
            Source.Position += Length - 1;
        }
        
        protected override void Write( Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source )
        {
            byte[] data = GetData();

            // The length is written as one byte, so more than 255 data bytes would truncate it.
            source.WriteByte( (byte)data.Length );
            source.WriteBytes( data );
            
            // The cached data is released once this source becomes the block's backing source.
            if (source.SwitchToThisSource)
                _data = null;
        }
    }
}
