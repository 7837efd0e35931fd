namespace ColorConversion
{
	/// <summary>
	/// Base block.
	/// </summary>
	internal abstract class ExtensionBlock : GifBlock
	{
		/// <summary>
		/// Extensions introducer.
		/// One-byte, 8 Bit Unsigned Integer, In A GIF DataStream, 
		/// 				this field must always be set to 0x21.
		/// </summary>
		internal const byte ExtensionIntroducer = 0x21;
		
		/// <summary>
		/// Data sub blocks data.
		/// </summary>
		private SubBlockCollection _subBlocks;
		
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ExtensionBlock"/> class.
		/// </summary>
		/// <param name="source">ImageFile from which data is read.</param>
		internal ExtensionBlock( Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source ) : base( source, source.Position - 2)
		{
			Parse();
			// Subclass parsing runs inside the base constructor, before the subclass constructor
			// bodies.
			ParseSubBlocks();
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ExtensionBlock"/> class.
		/// </summary>
		/// <param name="data">Sub block data.</param>
		internal ExtensionBlock( byte[]  data )
		{
			
			_subBlocks = new SubBlockCollection( data );
			UpdateLength();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExtensionBlock"/> class.
		/// </summary>
		internal ExtensionBlock()
		{
			
		}
		
		
		
		
		/// <summary>
		/// Gets or sets data sub blocks.
		/// Setting updates Length property.
		/// </summary>
		internal SubBlockCollection SubBlocks
		{
			get
			{
				return  _subBlocks;
			}
			set
			{
				_subBlocks = value;
				UpdateLength();
			}
		}
		
		/// <summary>
		/// Determines the byte that comes after ExtensionIntroducer label.
		/// </summary>
		/// <value>After parsing, the value of the extension label.</value>
		/// 
		/// <remarks>
		/// It identifies individual extension.
		/// </remarks>
		protected abstract byte ExtensionLabel
		{
			get;
		}
		
		
		/// <summary>
		/// Parses a extension block from the image file.
		/// </summary>
		protected override void Parse()
		{
			_subBlocks = new SubBlockCollection(Source);
			UpdateLength();
		}
		
		/// <summary>
		/// Parses sub block structure.
		/// </summary>
		protected virtual void ParseSubBlocks()
		{
			
		}
		
		/// <summary>
		/// Builds sub-blocks from properties info.
		/// </summary>
		protected virtual void BuildSubBlocks()
		{
			
		}
		
		/// <summary>
		/// Writes the extension block to the specified image file destination.
		/// </summary>
		protected override void Write( Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source )
		{
			// Sub-blocks are rebuilt from the properties just before each write, so later property
			// changes are saved.
			BuildSubBlocks();

			source.WriteByte( ExtensionIntroducer );
			source.WriteByte( ExtensionLabel );

			SubBlocks.Save( source );
		}
		
		
		internal new void SetSource(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source)
		{
			base.SetSource(source);
			
			_subBlocks.SetSource(source);
		}
		
		
		/// <summary>
		/// Marks the block as changed after one of its values was set.
		/// </summary>
		internal void MarkChanged()
		{
			OnChanged(new Vintasoft.Imaging.Codecs.ImageFiles.ImageFileBlockSourceInfoChangedEventArgs());
		}

		/// <summary>
		/// Updates block length value.
		/// </summary>
		private void UpdateLength()
		{
			// Two bytes are added for the introducer and the label in front of the sub-blocks.
			SetLength( 2 + SubBlocks.Length );
		}

		/// <summary>
		/// Points the block and its sub-blocks at the source that now holds their data.
		/// </summary>
		internal override void CreateBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source)
		{
			base.CreateBlock(source);
			_subBlocks.SetBlocksSource(source);
		}
	}
}
