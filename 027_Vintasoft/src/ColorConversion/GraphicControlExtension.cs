namespace ColorConversion
{
    /// <summary>
    /// Represents Graphic Control Extension block.
    /// </summary>
    internal class GraphicControlExtension : ExtensionBlock
    {
        /// <summary>
        /// Mask of the disposal method bits in the packed fields (after shifting right by 2 bits).
        /// </summary>
        internal const int DisposalMethodMask = 0x07;

        /// <summary>
        /// Flag indicates that a user input is expected.
        /// </summary>
        internal const int UserInputFlag = 0x02;

        /// <summary>
        /// Mask of the user input bit in the packed fields.
        /// </summary>
        internal const int UserInputMask = 2;

        /// <summary>
        /// Flag indicates that a transparent color index is given.
        /// </summary>
        internal const int TransparentColorFlag = 0x01;



        /// <summary>
        /// Extension block primary label (always 249 (0xF9)).
        /// </summary>
        internal const byte GraphicControlLabel = 0xF9;



        /// <summary>
        /// Size in bytes of module that data contains.
        /// </summary>
        private const int DataSize = 4;



        /// <summary>
        /// Disposal method of the graphic.
        /// </summary>
        private Vintasoft.Imaging.Codecs.ImageFiles.Gif.DisposalMethod _disposalMethod;



        /// <summary>
        /// Indicates that user input is expected.
        /// </summary>
        private bool _userInputExpected;



        /// <summary>
        /// Indicates that the control has a transparent color.
        /// </summary>
        private bool _transparentColorGiven;



        /// <summary>
        /// Specifies the number of hundredths (1/100) of a second to wait before continuing with the processing of the Data Stream.
        /// </summary>
        private ushort _delayTime;



        /// <summary>
        /// Specifies the index in the color table of pixels which will be displayed as transparent.
        /// </summary>
        private byte _transparentColorIndex;



        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicControlExtension"/> class.
        /// </summary>
        /// <param name="source">ImageFile from which data is read.</param>
        internal  GraphicControlExtension( Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source ) : base ( source )
        {
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicControlExtension"/> class.
        /// </summary>
        internal GraphicControlExtension() :  base ( new byte[ DataSize ] )
        {
        }



        /// <summary>
        /// Gets extension label (Graphic Control label; always 249 (0xf9)).
        /// </summary>
        protected override byte ExtensionLabel
        {
            get
            {
                return  GraphicControlLabel;
            }
        }



        /// <summary>
        /// Gets or sets the disposal method of the graphic.
        /// </summary>
        internal Vintasoft.Imaging.Codecs.ImageFiles.Gif.DisposalMethod    DisposalMethod
        {
            get
            {
                return  _disposalMethod;
            }
            set
            {
                _disposalMethod = value;
                // Every setter calls MarkChanged after changing the field; keep that call in any new
                // setter.
                MarkChanged();
            }
        }



        /// <summary>
        /// Gets or sets if a user input is expected before continuing.
        /// </summary>
         internal bool  UserInputExpected
        {
            get
            {
                return  _userInputExpected;
            }
            set
            {
                _userInputExpected = value;
                MarkChanged();
            }
        }



        /// <summary>
        /// Gets or sets is to use a transparent color or not.
        /// </summary>
        internal bool  TransparentColorGiven
        {
            get
            {
                return  _transparentColorGiven;
            }
            set
            {
                _transparentColorGiven = value;
                MarkChanged();
            }
        }



        /// <summary>
        /// Gets or sets a delay in hundredths (1/100) of second which must be expected during data reading.
        /// </summary>
        internal ushort    DelayTime
        {
            get
            {
                return  _delayTime;
            }
            set
            {
                _delayTime = value;
                MarkChanged();
            }
        }



        /// <summary>
        /// Sets or gets index of transparent color in the color table.
        /// </summary>
        internal byte  TransparentColorIndex
        {
            get
            {
                return  _transparentColorIndex;
            }
            set
            {
                _transparentColorIndex = value;
                MarkChanged();
            }
        }



        /// <summary>
        /// Gets a value indicating whether all settings of the block have default values.
        /// </summary>
        internal bool IsDefault
        {
            get
            {
                // A block is default only when all four settings are unset; the transparent index
                // is not checked.
                return  !TransparentColorGiven  &&  DelayTime == 0  &&  !UserInputExpected  &&  DisposalMethod == Vintasoft.Imaging.Codecs.ImageFiles.Gif.DisposalMethod.NoDisposalSpecified;
            }
        }



        /// <summary>
        /// Parse sub-blocks, write data to the properties.
        /// </summary>
        protected override void   ParseSubBlocks()
        {
            // Sub-block contents are flattened into one buffer; indexes 0 to 3 must exist, so a
            // block with fewer than 4 data bytes makes these reads throw.
            byte[]  buf = SubBlocks.GetAllData();

            // Packed byte layout is reserved(3) disposal(3) user-input(1) transparent(1); bits 2-4
            // hold the disposal method, so 0x08 reads as method 2.
            _disposalMethod = (Vintasoft.Imaging.Codecs.ImageFiles.Gif.DisposalMethod) (( buf[0] >> 2) & 0x07);
            // Bit 1 of the packed byte; same bit as UserInputFlag and UserInputMask.
            _userInputExpected = (buf[0] & 0x02) != 0;
            _transparentColorGiven = (buf[0] & 0x01) != 0;
            // Delay is little-endian: bytes 0x0A, 0x01 give 0x010A = 266 hundredths of a second.
            _delayTime = (ushort) (buf[1] | (ushort) (buf[2] << 8));
            _transparentColorIndex = buf[3];
        }



        /// <summary>
        /// Build sub-blocks from properties info.
        /// </summary>
        protected override void   BuildSubBlocks()
        {
            // Matches DataSize; the block always holds packed byte, two delay bytes and the
            // transparent index.
            const int bufSize = 4;
            byte[]  buf = new byte[bufSize];

            // cccdefgh

            // c - reserved for future use;
            // d - disposal method;
            // e - user Input flag;
            // f - transparent color flag.

            byte b = 0;

            // disposal method
            b |= (byte)((byte)_disposalMethod << 2);

            if (_userInputExpected)
                b |= ( 0x01 << 1);
            if (_transparentColorGiven)
                b |= ( 0x01 << 0);

            buf[0] = b;
            // Low byte first, then high byte, the reverse of the decoding in ParseSubBlocks.
            buf[1] = (byte) _delayTime;
            buf[2] = (byte) (_delayTime >> 8);
            buf[3] = _transparentColorIndex;
            // Assigning SubBlocks also recomputes the block length through the base setter.
            SubBlocks = new SubBlockCollection( buf );
        }
    }
}
