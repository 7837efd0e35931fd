/*
 * Reads and writes the fixed six-byte file header: three signature bytes followed by three version
 * bytes. The source-based constructor parses the header straight away. It rejects a wrong
 * signature with WrongSignature and maps the version bytes to one of two GifFileVersion values;
 * any other version bytes raise UnsupportedVersion. The version-based constructor only stores the
 * version, which Write later expands back into bytes. Both constructors set the length to 6, so
 * callers can rely on the header's size without parsing it.
 */
using Vintasoft.Imaging;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Filters;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Dib;
using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Codecs.ImageFiles.Gif;
namespace ColorConversion
{
    internal class GifHeaderBlock : ImageFileBlockBase
    {
        private Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFileVersion version;
        private const int SignatureLength = 3;
        private const int VersionLength = 3;
        private const int HeaderLength = 6;
        /// <summary>
        /// Every parsed header must begin with these three bytes. Write and HasSignature compare
        /// against the same array.
        /// </summary>
        private static byte[] Signature = new byte[] {
        0x47,
        0x49,
        0x46
    };
        private static byte[] Version89a = new byte[] {
        0x38,
        0x39,
        0x61
    };
        private static byte[] Version87a = new byte[] {
        0x38,
        0x37,
        0x61
    };
        /// <summary>
        /// Builds a header for output. Nothing is read here, and the chosen version is turned into
        /// bytes only when Write runs.
        /// </summary>
        internal GifHeaderBlock(Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFileVersion version) : base()
        {
            SetLength(6L);
            this.version = version;
        }

        /// <summary>
        /// Parses from the source's current position while the object is being constructed, so a
        /// malformed header makes the constructor itself throw GifFileException.
        /// </summary>
        internal GifHeaderBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source) : base(source)
        {
            SetLength(6L);
            Parse();
        }

        protected override void Parse()
        {
            // Signature and version are read back to back: three bytes each, six in total,
            // matching the length set above.
            byte[] signature = Source.ReadBytes(3);
            if (BitUtil.Compare(signature, Signature) != 0)
            {
                throw new Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFileException(ErrorCode.WrongSignature);
            }
            byte[] versionBytes = Source.ReadBytes(3);
            if (BitUtil.Compare(versionBytes, Version87a) == 0)
            {
                version = Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFileVersion.Version87a;
                return;
            }
            if (BitUtil.Compare(versionBytes, Version89a) == 0)
            {
                version = Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFileVersion.Version89a;
                return;
            }
            // Only the two known byte sequences are accepted. The exception message carries the
            // raw version bytes as converted by BitUtil.BytesToString.
            throw new Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFileException(ErrorCode.UnsupportedVersion, BitUtil.BytesToString(versionBytes));
        }

        protected override void Write(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source)
        {
            source.WriteBytes(Signature);
            // Any version value other than Version87a, including an unexpected enum value, is
            // written with the Version89a bytes.
            if (version == Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFileVersion.Version87a)
            {
                source.WriteBytes(Version87a);
                return;
            }
            source.WriteBytes(Version89a);
        }

        /// <summary>
        /// Gets the version of the GIF file.
        /// </summary>
        internal Vintasoft.Imaging.Codecs.ImageFiles.Gif.GifFileVersion Version
        {
            get { return version; }
        }

        /// <summary>
        /// Returns a value indicating whether the stream starts with the GIF signature.
        /// </summary>
        internal static bool HasSignature(System.IO.Stream stream)
        {
            byte[] signature = new byte[SignatureLength];
            // Reading moves the stream forward by up to three bytes, so a caller that wants to
            // parse afterwards must reset the position. A stream with fewer than three bytes, or a
            // Read call that returns fewer, yields false.
            return stream.Read(signature, 0, SignatureLength) == SignatureLength && BitUtil.Compare(signature, Signature) == 0;
        }

        /// <summary>
        /// Points the block at the source that now holds its data.
        /// </summary>
        internal void CreateBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source)
        {
            SetSource(source);
        }
    }
}
