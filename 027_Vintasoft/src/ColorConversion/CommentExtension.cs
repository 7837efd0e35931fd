namespace ColorConversion
{
    /// <summary>
    /// Represents a comment extension block.
    /// </summary>
    internal class CommentExtension : ExtensionBlock
    {
        /// <summary>
        /// Extension block primary label (always 254 (0xFE)).
        /// </summary>
        internal const byte CommentLabel = 0xFE;



        /// <summary>
        /// Text of comment extension.
        /// </summary>
        private string _comment;
    
    
        /// <summary>
        /// Initializes a new instance of the <see cref="CommentExtension"/> class from a specific ImageFile source.
        /// </summary>
        /// <param name="source">ImageFile to read data from.</param>
        internal CommentExtension(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source) : base(source)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentExtension"/> class using specified
        /// comment text.
        /// </summary>
        /// <param name="text">Text of comment extension.</param>
        internal CommentExtension(string text) : base(BitUtil.GetAsciiBytes(text))
        {
        }
    
        
        
        /// <summary>
        /// Gets comment text.
        /// </summary>
        internal string Comment
        {
            get
            {
                // Text is decoded lazily on first access and cached; later changes to SubBlocks do
                // not refresh it.
                if (_comment == null)
                    _comment = BitUtil.GetAsciiString(SubBlocks.GetAllData());
        
                return _comment;
            }
        }
        
        
        /// <summary>
        /// Gets extension label.
        /// </summary>
        protected override byte ExtensionLabel
        {
            get
            {
                return  CommentLabel;
            }
        }
    }
}
