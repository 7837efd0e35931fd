namespace ColorConversion
{
    /// <summary>
    /// Gif PlainText extension block.
    /// Reading of this block is not supported.
    /// </summary>
    internal class PlainTextExtension : ExtensionBlock
    {
        /// <summary>
        /// The value is the GIF label byte that follows the extension introducer.
        /// </summary>
        internal const byte PlainTextLabel = 0x01;
        
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainTextExtension"/> class from a specific ImageFile source.
        /// </summary>
        /// <param name="source">ImageFile to read data from.</param>
        internal  PlainTextExtension( Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source ) : base ( source )
        {
            // Reading this extension always throws, after the base constructor has already parsed
            // the block.
            throw new System.NotImplementedException( StringTable.lkt() );
        }
        
        
        
        /// <summary>
        /// Gets extension label (Plain text block's label always 1).
        /// </summary>
        protected override byte ExtensionLabel
        {
            get
            {
                return  PlainTextLabel;
            }
        }
    }
}
