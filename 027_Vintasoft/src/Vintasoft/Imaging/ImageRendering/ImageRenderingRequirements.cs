using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Codecs.Decoders;
using ColorConversion;
using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// Contains the set of rendering requirements.
    /// </summary>
    public class ImageRenderingRequirements
    {
        #region Constructors

        /// <summary>
        /// Default constructor of ImageRenderingRequirements.
        /// </summary>
        private ImageRenderingRequirements() 
        { 
        }

        /// <summary>
        /// Copy constructor (Default copy constructor do not support deep copy.)
        /// </summary>
        /// <param name="renderingRequirements">Rendering requirements.</param>
        public ImageRenderingRequirements(ImageRenderingRequirements renderingRequirements)
        {
            foreach (string codecName in renderingRequirements._parameters.Keys)
            {
                _parameters.Add(codecName, renderingRequirements._parameters[codecName]);
            }
        }
        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Sets the rendering requirement for the specified codec.
        /// </summary>
        /// <param name="codecName">Name of codec.</param>
        /// <param name="renderingRequirement">Rendering requirement for the specified codec.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="codecName"/> is null.
        /// </exception>
        public void SetRequirement(string codecName, ImageRenderingRequirement renderingRequirement)
        {
            if (renderingRequirement == null)
            {
                if (_parameters.ContainsKey(codecName))
                {
                    _parameters.Remove(codecName);
                }
            }
            else
            {
                if (_parameters.ContainsKey(codecName))
                {
                    _parameters[codecName] = renderingRequirement;
                }
                else
                {
                    _parameters.Add(codecName, renderingRequirement);
                }
            }
        }

        /// <summary>
        /// Returns a rendering requirement for specified codec.
        /// </summary>
        /// <param name="codecName">Name of codec.</param>
        /// <returns>
        /// Rendering requirement for specified codec or null if rendering requirements for specified codec are not specified.
        /// </returns>
        public ImageRenderingRequirement GetRequirement(string codecName)
        {
            ImageRenderingRequirement renderingRequirement;

            return _parameters.TryGetValue(
                codecName, 
                out renderingRequirement) ? renderingRequirement : null;
        }

        /// <summary>
        /// Clear all rendering requirements for all codecs.
        /// </summary>
        public void Clear() 
        { 
            _parameters.Clear(); 
        }

        /// <summary>
        /// Gets the list of codec names which has the rendering requirements.
        /// </summary>
        /// <returns>An array of codec names.</returns>
        public string[] GetCodecNames()
        {
            string[] items = new string[_parameters.Keys.Count];
            _parameters.Keys.CopyTo(items, 0);
            return items;
        }

        #endregion



        #region INTERNAL

        /// <summary>
        /// Determines whether the specified image should be rendered.
        /// </summary>
        /// <param name="image">An image.</param>
        /// <returns>
        /// <b>True</b> - the specified image should be rendered.
        /// <b>False</b> - the specified image should not be rendered.
        /// </returns>
        internal bool IsRenderingRequired2(VintasoftImage image)
        {
            if (image.GetSourceHandle() != null && image.GetSourceHandle().GetDecoder().IsVectorDecoder)
                return false;

            PageMetadata pageMetadata;
            try
            {
                pageMetadata = image.Metadata.MetadataTree;
            }
            catch
            {
                return false;
            }

            return IsRenderingRequired(image.SourceInfo.DecoderName, pageMetadata);
        }

        /// <summary>
        /// Determines whether the specified image should be rendered.
        /// </summary>
        /// <param name="decoder">An image codec.</param>
        /// <param name="pageIndex">ndex of the image page.</param>
        /// <returns>
        /// <b>True</b> - the specified image should be rendered.
        /// <b>False</b> - the specified image should be not rendered.
        /// </returns>
        internal bool IsRenderingRequiredForPage(DecoderBase decoder, int pageIndex)
        {
            return IsRenderingRequired(decoder.Name, decoder.GetPageMetadata(pageIndex));
        }

        /// <summary>
        /// Creates the default set of rendering requirements.
        /// </summary>
        /// <returns>
        /// The default <see cref="ImageRenderingRequirements"/>.
        /// </returns>
        internal static ImageRenderingRequirements CreateDefaultRequirements()
        {
            ImageRenderingRequirements parameters = new ImageRenderingRequirements();

            parameters.SetRequirement(TiffCodec.TiffCodecName, new TiffRenderingRequirement(50));
            parameters.SetRequirement(BmpCodec.BmpCodecName, new ImageSizeRenderingRequirement(50));
            parameters.SetRequirement(JpegCodec.JpegCodecName, new JpegRenderingRequirement(50));
            parameters.SetRequirement(PngCodec.PngCodecName, new ImageSizeRenderingRequirement(10));
            parameters.SetRequirement(ExtendedCodecOne.ExtendedCodecOneName, new ImageSizeRenderingRequirement(0.5f));
            parameters.SetRequirement(ExtendedCodecThree.ExtendedCodecThreeName, new ImageSizeRenderingRequirement(0));

            return parameters;
        }

        /// <summary>
        /// Creates the set of rendering requirements for thumbnails.
        /// </summary>
        /// <returns>
        /// An <see cref="ImageRenderingRequirements"/> for thumbnails.
        /// </returns>
        internal static ImageRenderingRequirements CreateThumbnailRequirements()
        {
            ImageRenderingRequirements parameters = new ImageRenderingRequirements();

            parameters.SetRequirement(TiffCodec.TiffCodecName, new TiffRenderingRequirement(50));
            parameters.SetRequirement(BmpCodec.BmpCodecName, new ImageSizeRenderingRequirement(12));
            parameters.SetRequirement(JpegCodec.JpegCodecName, new JpegRenderingRequirement(50));
            parameters.SetRequirement(ExtendedCodecOne.ExtendedCodecOneName, new ImageSizeRenderingRequirement(0.5f));
            parameters.SetRequirement(ExtendedCodecThree.ExtendedCodecThreeName, new ImageSizeRenderingRequirement(12));

            return parameters;
        }

        /// <summary>
        /// Creates the compact set of rendering requirements.
        /// </summary>
        /// <returns>
        /// The compact <see cref="ImageRenderingRequirements"/>.
        /// </returns>
        internal static ImageRenderingRequirements CreateCompactRequirements()
        {
            ImageRenderingRequirements parameters = new ImageRenderingRequirements();

            parameters.SetRequirement(TiffCodec.TiffCodecName, new TiffRenderingRequirement(8));
            parameters.SetRequirement(BmpCodec.BmpCodecName, new ImageSizeRenderingRequirement(1));
            parameters.SetRequirement(JpegCodec.JpegCodecName, new JpegRenderingRequirement(16));
            parameters.SetRequirement(PngCodec.PngCodecName, new ImageSizeRenderingRequirement(16));
            parameters.SetRequirement(ExtendedCodecOne.ExtendedCodecOneName, new ImageSizeRenderingRequirement(0.1f));

            return parameters;
        }

        #endregion



        #region PRIVATE

        /// <summary>
        /// Determines whether a page with specified 
        /// codec name and page metadata should be rendered.
        /// </summary>
        /// <param name="decoderName">Name of decoder.</param>
        /// <param name="pageMetadata">Metadata of page.</param>
        /// <returns>
        /// <b>True</b> - page should be rendered.
        /// <b>False</b> - page should not be rendered.
        /// </returns>
        private bool IsRenderingRequired(string decoderName, PageMetadata pageMetadata)
        {
            if (!_parameters.ContainsKey(decoderName))
                return false;

            try
            {
                return _parameters[decoderName].IsRenderingRequired(pageMetadata);
            }
            catch
            { 
                return false;
            }
        }

        #endregion

        #endregion



        #region Fields

        /// <summary>
        /// Dictionary of the relationship between codec 
        /// name and image rendering requirement
        /// </summary>
        Dictionary<string, ImageRenderingRequirement> _parameters = new Dictionary<string, ImageRenderingRequirement>();

        #endregion
    }
}
