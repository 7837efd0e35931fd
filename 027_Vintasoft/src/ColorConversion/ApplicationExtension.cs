namespace ColorConversion
{
    /// <summary>
    /// Gif Application extension block.
    /// </summary>
    internal partial class ApplicationExtension : ExtensionBlock
    {
        /// <summary>
        /// Extension block primary label (always 255 (0xFF)).
        /// </summary>
        internal const byte ApplicationLabel = 0xFF;
    
        /// <summary>
        /// Size of first sub block.
        /// </summary>
        internal const byte ApplicationBlockSize = 3 + 8;
    
        /// <summary>
        /// Count of characters in application identifier.
        /// </summary>
        internal const byte ApplicationIdentifierLength = 8;

        /// <summary>
        /// Count of characters in application authentication code.
        /// </summary>
        internal const byte AuthenticationCodeLength = 3;

        /// <summary>
        /// Application identificator and authentication code header.
        /// </summary>
        private static readonly string  _applicationHeader = StringTable.lku();

        /// <summary>
        /// Application version header.
        /// </summary>
        private static readonly byte[] _applicationVersion = new byte[]{0x32, 0x2E, 0x30};

        /// <summary>
        /// Application flags header.
        /// </summary>
        private static readonly int    _applicationFlags = 3;
        
    
    
        /// <summary>
        /// Application identifier.
        /// </summary>
        private string  _applicationIdentifier;
        
        /// <summary>
        /// Application authentication code.
        /// </summary>
        private byte[]  _authenticationCode;
        
        /// <summary>
        /// Application data of the sub blocks that follow the first sub block.
        /// 
        /// First subblock must have 11bytes of length ( appID (8 bytes) + appAuthCode (3 bytes ) )
        /// </summary>
        private byte[]  _applicationData;
        
        /// <summary>
        /// Count of iteration in application.
        /// </summary>
        private ushort  _loopCount;

    
    
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationExtension"/> class from specified source.
        /// </summary>
        /// <param name="source"><see cref="Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource"/> from which data is read.</param>
        internal ApplicationExtension(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source)
            : base(source)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationExtension"/> class with custom application identifier and authentication code.
        /// </summary>
        private ApplicationExtension(string applicationIdentifier, byte[] applicationAuthenticationCode, byte[] applicationData)
        {
            _applicationIdentifier = applicationIdentifier;
            _authenticationCode = applicationAuthenticationCode;
            _applicationData = applicationData;
            // The sub-blocks are built at once so that the block length is valid before any write.
            BuildSubBlocks();
        }



        /// <summary>
        /// Gets block extension label (constant Application label - always 255 (0xFF)).
        /// </summary>
        protected override byte ExtensionLabel
        {
            get
            {
                return  ApplicationLabel;
            }
        }


        /// <summary>
        /// Gets application identifier.
        /// </summary>
        internal string ApplicationIdentifier
        {
            get
            {
                return  _applicationIdentifier;
            }
        }



        /// <summary>
        /// Sets count of iteration to end of application extension block.
        /// </summary>
        internal ushort LoopCount
        {
            set
            {
                // Throws if _applicationData is null or shorter than 3 bytes.
                _loopCount = value;
                // Loop count is stored little-endian at bytes 1 and 2 of the application data;
                // byte 0 is not touched.
                _applicationData[ 1 ] = (byte)value;
                _applicationData[ 2 ] = (byte)(value >> 8);
                MarkChanged();
            }
        }



        protected override void  ParseSubBlocks()
        {
            DataSubBlock block = SubBlocks.GetBlocks()[0];

            byte[]  buf = block.GetData();

            const int index = 8;

            // The first sub-block holds the identifier (first 8 bytes) and then the authentication
            // code (next 3 bytes).
            _applicationIdentifier = BitUtil.GetAsciiString(buf, 0, index);

            _authenticationCode = new byte[AuthenticationCodeLength];
            System.Array.Copy(buf, index,
                _authenticationCode, 0, AuthenticationCodeLength);

            // All sub-blocks after the first are joined into one application-data buffer.
            _applicationData = SubBlocks.GetDataRange(1, SubBlocks.GetBlocks().Length - 1);

            // Loop count is read only when eru reports it applies; otherwise it keeps its previous
            // value.
            if (IsLoopCountBlock())
                _loopCount = (ushort)(_applicationData[ 1 ] | (_applicationData[ 2 ] << 8));

            // The source is repositioned to just past this block, whatever the parsing above
            // consumed.
            Source.Position = 	Offset + Length;
        }



        protected override void BuildSubBlocks()
        {
            System.Collections.Generic.List<DataSubBlock> blocks = new System.Collections.Generic.List<DataSubBlock>();
            const int index = 11;

            byte[] data = new byte[index];
            byte[] buttonIdentifierBuffer = BitUtil.GetAsciiBytes( _applicationIdentifier );

            // Exactly 8 identifier bytes are copied; a shorter encoded identifier makes this copy
            // throw.
            System.Array.Copy(buttonIdentifierBuffer, 0, 
                            data, 0, 8);
            System.Array.Copy(_authenticationCode, 0, 
                            data, 8, AuthenticationCodeLength);

            blocks.Add(new DataSubBlock(data));

            // Application data is split back into sub-blocks after the 11-byte header block.
            blocks.AddRange(SubBlockCollection.Split(_applicationData));

            SubBlocks = new SubBlockCollection(blocks.ToArray());
        }
    }
}
