namespace Vintasoft.Imaging.Codecs.Decoders
{
    using System;
    using System.IO;

    using Vintasoft.Imaging.Codecs.Encoders;
    using Vintasoft.Imaging.Codecs.ImageFiles;
    using Vintasoft.Imaging.Codecs.ImageFiles.Raw;
    using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
    using Vintasoft.Imaging.Metadata;

    using RawInternal;

    /// <summary>
    /// Decoder of the TIFF-structured camera RAW files: Canon CR2 and Nikon NEF.
    /// Opens the file as a TIFF file and picks the page type from the Make tag.
    /// </summary>
    public sealed class RawDecoder : DecoderBase
    {
        TiffFile _tiffFile;
        RawImagePageBase _page;

        public RawDecoder()
        {
        }

        public RawDecoder(Stream stream)
            : base(stream)
        {
            _tiffFile = new TiffFile(stream);
            string maker = GetMaker(_tiffFile);
            ImageFileSource source = new ImageFileSource(stream);
            if (maker == SupportedCameras.Canon)
                _page = new Cr2Page(source, _tiffFile);
            else if (maker == SupportedCameras.Nikon)
                _page = new NefPage(source, _tiffFile);
            else
                throw new RawImageFileException(RawStreamState.Failure_NotSupported);
        }

        public override string Name
        {
            get { return "Raw"; }
        }

        public override int PageCount
        {
            get { return _page == null ? 0 : 1; }
        }

        /// <summary>
        /// Gets the RAW page of the file.
        /// </summary>
        public RawImagePageBase Page
        {
            get { return _page; }
        }

        /// <summary>
        /// Returns a value indicating whether the stream is a TIFF file made by a supported camera maker.
        /// </summary>
        public override bool IsValidFormat(Stream stream)
        {
            if (stream == null || !stream.CanRead || stream.Length - stream.Position < 8)
                return false;
            long position = stream.Position;
            try
            {
                int b0 = stream.ReadByte(), b1 = stream.ReadByte(), b2 = stream.ReadByte(), b3 = stream.ReadByte();
                bool isTiff = (b0 == 'I' && b1 == 'I' && b2 == 42 && b3 == 0) || (b0 == 'M' && b1 == 'M' && b2 == 0 && b3 == 42);
                if (!isTiff)
                    return false;
                stream.Position = position;
                TiffFile file = new TiffFile(stream);
                return SupportedCameras.IsSupportedMaker(GetMaker(file));
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                stream.Position = position;
            }
        }

        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings, DecodingSettings decodingSettings)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);
            return new ImageInfo(_page.Width, _page.Height, _page.BitsPerPixel, new Palette(), _page.Resolution);
        }

        public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings, RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            CheckPageIndexValue(pageIndex);
            return _page.GetImage(decodingSettings, progressDelegate);
        }

        public override PageMetadata GetPageMetadata(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);
            return new TiffPageMetadata(_tiffFile.Pages[0]);
        }

        static string GetMaker(TiffFile file)
        {
            if (file.Pages.Count == 0)
                return string.Empty;
            TiffTag makeTag = file.Pages[0].IFD.Tags.Find(TiffTagId.Make);
            return makeTag == null ? string.Empty : SupportedCameras.GetNormalizedMaker(makeTag.Data.ToString());
        }
    }

    /// <summary>
    /// Codec of the camera RAW files, to be registered with AvailableCodecs
    /// (before the TIFF codec, which would take the TIFF-structured RAW files).
    /// </summary>
    public sealed class RawCodec : Codec
    {
        public RawCodec()
            : base("Raw", new string[] { ".CR2", ".NEF" })
        {
        }

        public override bool CanCreateDecoder
        {
            get { return true; }
        }

        public override bool CanCreateEncoder
        {
            get { return false; }
        }

        public override DecoderBase CreateDecoder(Stream stream)
        {
            return new RawDecoder(stream);
        }

        public override DecoderBase CreateDecoder()
        {
            return new RawDecoder();
        }

        public override EncoderBase CreateEncoder()
        {
            // RAW files are read only
            return null;
        }
    }
}
