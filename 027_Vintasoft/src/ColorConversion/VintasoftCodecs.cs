using System.IO;

using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;

namespace ColorConversion
{
    #region ReflectedCodec descendants
    
    /// <summary>
    /// Represents an extended codec.
    /// </summary>
    sealed class ExtendedCodecOne : ReflectedCodec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string ExtendedCodecOneName = StringTable.laa();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedCodecOne"/> class.
        /// </summary>
        internal ExtendedCodecOne()
            : base(ExtendedCodecOneName, StringTable.mdj(), StringTable.mdk(), new string[] { StringTable.mdl(), StringTable.mdm(), StringTable.mdn(), StringTable.mdo() })
        {
        }
    }

    /// <summary>
    /// Represents an extended codec.
    /// </summary>
    sealed class ExtendedCodecTwo : ReflectedCodec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string ExtendedCodecTwoName = StringTable.mde();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedCodecTwo"/> class.
        /// </summary>
        internal ExtendedCodecTwo()
            : base(ExtendedCodecTwoName, StringTable.mdf(), StringTable.mdg(), new string[] { StringTable.mdh(), StringTable.mdi() })
        {
        }
    }

    /// <summary>
    /// Represents an extended codec.
    /// </summary>
    sealed class ExtendedCodecThree : ReflectedCodec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string ExtendedCodecThreeName = StringTable.mda();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedCodecThree"/> class.
        /// </summary>
        internal ExtendedCodecThree()
            : base(ExtendedCodecThreeName, StringTable.mdb(), StringTable.mdc(), new string[] { StringTable.mdd() })
        {
        }
    }

    /// <summary>
    /// Represents an extended codec.
    /// </summary>
    sealed class ExtendedCodecFour : ReflectedCodec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string ExtendedCodecFourName = StringTable.mct();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedCodecFour"/> class.
        /// </summary>
        internal ExtendedCodecFour()
            : base(ExtendedCodecFourName, StringTable.mcu(), "", new string[] { StringTable.mcv(), StringTable.mcw(), StringTable.mcx(), StringTable.mcy(), StringTable.mcz() })
        {
        }
    }

    /// <summary>
    /// Represents an extended codec.
    /// </summary>
    sealed class ExtendedCodecFive : ReflectedCodec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string ExtendedCodecFiveName = StringTable.mch();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedCodecFive"/> class.
        /// </summary>
        internal ExtendedCodecFive()
            : base(ExtendedCodecFiveName, StringTable.mci(), "", new string[] { StringTable.mcj(), StringTable.mck(), StringTable.mcl() })
        {
        }
    }
    
    #endregion


    #region BmpCodec
    
    /// <summary>
    /// Represents a codec for BMP images.
    /// </summary>
    sealed class BmpCodec : Codec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string BmpCodecName = StringTable.lac();

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpCodec"/> class.
        /// </summary>
        internal BmpCodec()
            : base(BmpCodecName, new string[] { StringTable.mdv() })
        {
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create a decoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create a decoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateDecoder
        {
            // A BMP decoder is always available, with or without an input stream.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Creates decoder for the codec.
        /// </summary>
        /// <param name="stream">Input stream that decoder uses to read image information.</param>
        public override DecoderBase CreateDecoder(Stream stream)
        {
            // The decoder is created over the caller's stream; this method neither opens nor
            // closes it.
            return new BmpDecoder(stream);
        }

        /// <summary>
        /// Creates decoder for codec.
        /// </summary>
        public override DecoderBase CreateDecoder()
        {
            // This decoder is created without a stream; the stream is supplied later by whoever
            // uses it.
            return new BmpDecoder();
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create an encoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create an encoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateEncoder
        {
            get
            {
                // This codec can always create an encoder, so CreateEncoder never returns null.
                return true;
            }
        }

        /// <summary>
        /// Creates encoder for the codec.
        /// </summary>
        public override EncoderBase CreateEncoder()
        {
            return new BmpEncoder();
        }
    }
    
    #endregion


    #region GifCodec
    
    /// <summary>
    /// Represents a codec for GIF images.
    /// </summary>
    sealed class GifCodec : Codec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string GifCodecName = StringTable.mdt();

        /// <summary>
        /// Initializes a new instance of the <see cref="GifCodec"/> class.
        /// </summary>
        internal GifCodec()
            : base(GifCodecName, new string[] { StringTable.mdu() })
        {
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create a decoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create a decoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateDecoder
        {
            get
            {
                // A GIF decoder is always available.
                return true;
            }
        }

        /// <summary>
        /// Creates decoder for the codec.
        /// </summary>
        /// <param name="stream">Input stream that decoder uses to read image information.</param>
        public override DecoderBase CreateDecoder(Stream stream)
        {
            // The decoder reads from the given stream; ownership of the stream stays with the
            // caller.
            return new GifDecoder(stream);
        }

        /// <summary>
        /// Creates decoder for codec.
        /// </summary>
        public override DecoderBase CreateDecoder()
        {
            return new GifDecoder();
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create an encoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create an encoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateEncoder
        {
            get
            {
                // This codec can always create an encoder, so CreateEncoder never returns null.
                return true;
            }
        }

        /// <summary>
        /// Creates encoder for the codec.
        /// </summary>
        public override EncoderBase CreateEncoder()
        {
            // GifEncoder is returned as an EncoderBase; callers that need multi-page behaviour
            // have to check its real type.
            return new GifEncoder();
        }
    }
    
    #endregion


    #region PngCodec
    
    /// <summary>
    /// Represents a codec for PNG images.
    /// </summary>
    sealed class PngCodec : Codec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string PngCodecName = StringTable.mdr();

        /// <summary>
        /// Initializes a new instance of the <see cref="PngCodec"/> class.
        /// </summary>
        internal PngCodec()
            : base(PngCodecName, new string[] { StringTable.mds() })
        {
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create a decoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create a decoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateDecoder
        {
            get
            {
                // A PNG decoder is always available.
                return true;
            }
        }

        /// <summary>
        /// Creates decoder for the codec.
        /// </summary>
        /// <param name="stream">Input stream that decoder uses to read image information.</param>
        public override DecoderBase CreateDecoder(Stream stream)
        {
            // The decoder reads from the given stream; this method does not take ownership of it.
            return new PngDecoder(stream);
        }

        /// <summary>
        /// Creates decoder for codec.
        /// </summary>
        public override DecoderBase CreateDecoder()
        {
            return new PngDecoder();
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create an encoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create an encoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateEncoder
        {
            get
            {
                // This codec can always create an encoder, so CreateEncoder never returns null.
                return true;
            }
        }

        /// <summary>
        /// Creates encoder for the codec.
        /// </summary>
        public override EncoderBase CreateEncoder()
        {
            return new PngEncoder();
        }
    }
    
    #endregion


    #region JpegCodec

    /// <summary>
    /// Represents a codec for JPEG images.
    /// </summary>
    class JpegCodec : Codec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string JpegCodecName = StringTable.lab();

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegCodec"/> class.
        /// </summary>
        internal JpegCodec()
            : base(JpegCodecName, new string[] { StringTable.mdp(), StringTable.mdq() })
        {
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create a decoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create a decoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateDecoder
        {
            get
            {
                // A JPEG decoder is always available.
                return true;
            }
        }

        /// <summary>
        /// Creates decoder for the codec.
        /// </summary>
        /// <param name="stream">Input stream that decoder uses to read image information.</param>
        public override DecoderBase CreateDecoder(Stream stream)
        {
            // The decoder reads from the given stream; this method does not take ownership of it.
            return new JpegDecoder(stream);
        }

        /// <summary>
        /// Creates decoder for codec.
        /// </summary>
        public override DecoderBase CreateDecoder()
        {
            return new JpegDecoder();
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create an encoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create an encoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateEncoder
        {
            get
            {
                // This codec can always create an encoder, so CreateEncoder never returns null.
                return true;
            }
        }

        /// <summary>
        /// Creates encoder for the codec.
        /// </summary>
        public override EncoderBase CreateEncoder()
        {
            return new JpegEncoder();
        }
    }
    
    #endregion


    #region IconCodec
    
    /// <summary>
    /// Represents a codec, which supports icon decoder.
    /// </summary>
    sealed class IconCodec : Codec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string IconCodecName = StringTable.lnr();

        /// <summary>
        /// Initializes a new instance of the <see cref="IconCodec"/> class.
        /// </summary>
        internal IconCodec()
            : base(IconCodecName, new string[] { StringTable.mcs(), StringTable.kvi() })
        {
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create a decoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create a decoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateDecoder
        {
            // Icons can be read only; this codec can create a decoder but not an encoder.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create an encoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create an encoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateEncoder
        {
            // Callers must check this flag, because CreateEncoder returns null for icons.
            get { return false; }
        }
        
        /// <summary>
        /// Creates decoder for the codec.
        /// </summary>
        /// <param name="stream">Input stream that decoder uses to read image information.</param>
        public override DecoderBase CreateDecoder(Stream stream)
        {
            // The decoder reads from the given stream; this method does not take ownership of it.
            return new IconDecoder(stream);
        }
        
        /// <summary>
        /// Creates decoder for codec.
        /// </summary>
        public override DecoderBase CreateDecoder()
        {
            return new IconDecoder();
        }

        /// <summary>
        /// Creates encoder for the codec.
        /// </summary>
        public override EncoderBase CreateEncoder()
        {
            // Null matches CanCreateEncoder returning false. Callers that skip that check get a
            // null encoder.
            return null;
        }
    }
    
    #endregion


    #region WmfCodec
    
    /// <summary>
    /// Represents a codec for WMF images.
    /// </summary>
    sealed class WmfCodec : Codec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string WmfCodecName = StringTable.mco();

        /// <summary>
        /// Initializes a new instance of the <see cref="WmfCodec"/> class.
        /// </summary>
        internal WmfCodec()
            : base(WmfCodecName, new string[] { StringTable.mcp() })
        {
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create a decoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create a decoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateDecoder
        {
            get
            {
                // WMF files can be read only by this codec.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create an encoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create an encoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateEncoder
        {
            get
            {
                // CreateEncoder returns null, in keeping with this flag.
                return false;
            }
        }

        /// <summary>
        /// Creates decoder for the codec.
        /// </summary>
        /// <param name="stream">Input stream that decoder uses to read image information.</param>
        public override DecoderBase CreateDecoder(Stream stream)
        {
            // The decoder reads from the given stream; this method does not take ownership of it.
            return new WmfDecoder(stream);
        }

        /// <summary>
        /// Creates decoder for codec.
        /// </summary>
        public override DecoderBase CreateDecoder()
        {
            return new WmfDecoder();
        }

        /// <summary>
        /// Creates encoder for the codec.
        /// </summary>
        public override EncoderBase CreateEncoder()
        {
            // Null matches CanCreateEncoder returning false, so callers must test the flag first.
            return null;
        }
    }
    
    #endregion


    #region EmfCodec
    
    /// <summary>
    /// Represents a codec for EMF images.
    /// </summary>
    sealed class EmfCodec : Codec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string EmfCodecName = StringTable.mcm();

        /// <summary>
        /// Initializes a new instance of the <see cref="EmfCodec"/> class.
        /// </summary>
        internal EmfCodec()
            : base(EmfCodecName, new string[] { StringTable.mcn() })
        {
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create a decoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create a decoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateDecoder
        {
            get
            {
                // EMF files can be read only by this codec.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create an encoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create an encoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateEncoder
        {
            get
            {
                // CreateEncoder returns null, in keeping with this flag.
                return false;
            }
        }

        /// <summary>
        /// Creates decoder for the codec.
        /// </summary>
        /// <param name="stream">Input stream that decoder uses to read image information.</param>
        public override DecoderBase CreateDecoder(Stream stream)
        {
            // The decoder reads from the given stream; this method does not take ownership of it.
            return new EmfDecoder(stream);
        }

        /// <summary>
        /// Creates decoder for codec.
        /// </summary>
        public override DecoderBase CreateDecoder()
        {
            return new EmfDecoder();
        }

        /// <summary>
        /// Creates encoder for the codec.
        /// </summary>
        public override EncoderBase CreateEncoder()
        {
            // Null matches CanCreateEncoder returning false, so callers must test the flag first.
            return null;
        }
    }
    
    #endregion


    #region PcxCodec

    /// <summary>
    /// Represents a codec for PCX images.
    /// </summary>
    sealed class PcxCodec : Codec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string PcxCodecName = StringTable.mce();

        /// <summary>
        /// Initializes a new instance of the <see cref="PcxCodec"/> class.
        /// </summary>
        internal PcxCodec()
            : base(PcxCodecName, new string[] { StringTable.mcf() })
        {
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create a decoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create a decoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateDecoder
        {
            get
            {
                // PCX images can be both read and written by this codec.
                return true;
            }
        }

        /// <summary>
        /// Creates decoder for the codec.
        /// </summary>
        /// <param name="stream">Input stream that decoder uses to read image information.</param>
        public override DecoderBase CreateDecoder(Stream stream)
        {
            // The decoder reads from the given stream; this method does not take ownership of it.
            return new PcxDecoder(stream);
        }

        /// <summary>
        /// Creates decoder for codec.
        /// </summary>
        public override DecoderBase CreateDecoder()
        {
            return new PcxDecoder();
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create an encoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create an encoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateEncoder
        {
            get
            {
                // This codec can always create an encoder, so CreateEncoder never returns null.
                return true;
            }
        }

        /// <summary>
        /// Creates encoder for the codec.
        /// </summary>
        public override EncoderBase CreateEncoder()
        {
            return new PcxEncoder();
        }
    }
    
    #endregion


    #region TiffCodec

    /// <summary>
    /// Represents a codec for TIFF images.
    /// </summary>
    sealed class TiffCodec : Codec
    {
        /// <summary>
        /// The name of the codec.
        /// </summary>
        internal static readonly string TiffCodecName = StringTable.lad();

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffCodec"/> class.
        /// </summary>
        internal TiffCodec()
            : base(TiffCodecName, new string[] { StringTable.mcq(), StringTable.mcr() })
        {
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create a decoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create a decoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateDecoder
        {
            get
            {
                // TIFF images can be both read and written by this codec.
                return true;
            }
        }

        /// <summary>
        /// Creates decoder for the codec.
        /// </summary>
        /// <param name="stream">Input stream that decoder uses to read image information.</param>
        public override DecoderBase CreateDecoder(Stream stream)
        {
            // The decoder reads from the given stream; this method does not take ownership of it.
            return new TiffDecoder(stream);
        }

        /// <summary>
        /// Creates decoder for codec.
        /// </summary>
        public override DecoderBase CreateDecoder()
        {
            return new TiffDecoder();
        }

        /// <summary>
        /// Gets a value indicating whether this codec can create an encoder.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the codec can create an encoder; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanCreateEncoder
        {
            get
            {
                // This codec can always create an encoder, so CreateEncoder never returns null.
                return true;
            }
        }

        /// <summary>
        /// Creates encoder for the codec.
        /// </summary>
        public override EncoderBase CreateEncoder()
        {
            return new TiffEncoder();
        }
    }

    #endregion

}
