/*
 * Chooses and builds the block color converter used to decode a JPEG image, in three stages that
 * share the local variable `type`. First, when the settings are JpegDecodingSettings with both a
 * source and a destination color format, the method either returns a channel-copying converter at
 * once or classifies the job from the two channel counts. If that leaves the kind Unknown, it
 * classifies from the file's own color space, refined by the InvertCmykColorChannels flag and the
 * ChannelsMapping pairs. Last, the kind, whether bitsPerChannel is 12, and whether
 * interpolationMode holds its default value pick the concrete converter; unsupported combinations
 * throw.
 */
using System;
using System.Drawing;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.ColorManagement;
namespace ColorConversion
{
	/// <summary>
	/// Creates a color converter for decoding the specified JPEG image.
	/// </summary>
	class JpegDecoderFactory
	{
		/// <summary>
		/// Classification carried between the stages. Unknown means "not yet decided": the
		/// file-color-space stage runs only while the kind is still Unknown, and a kind still
		/// Unknown at the end reaches the default case and throws. Only the YCbCrMapped and
		/// CmykMapped converters take channelsMapping.
		/// </summary>
		enum DecoderKind
		{
			Unknown,
			Grayscale,
			YCbCr,
			YCbCrMapped,
			Rgb,
			Cmyk,
			YCbCrK,
			CmykInverted,
			YCbCrKInverted,
			CmykMapped,
			YCbCrKMapped,
			ColorTransformBgr,
			ColorTransformed
		}
		/// <summary>
		/// Creates a color converter for decoding the specified image.
		/// </summary>
		/// <param name="decodingSettings">The decoding settings.</param>
		/// <param name="colorTransform">Color transformation that will be applied to a decoded bitmap.</param>
		/// <param name="components">Image components.</param>
		/// <param name="file">File structure.</param>
		/// <param name="bitsPerChannel">Bits per channel.</param>
		/// <param name="imageWidth">Image width.</param>
		/// <param name="imageHeight">Image height.</param>
		/// <param name="hds">Horizontal downsampling.</param>
		/// <param name="interpolationMode">Subsampling interpolation mode.</param>
		/// <returns><see cref="BlockColorConverterBase"/> for decoding the specified image.</returns>
		internal static BlockColorConverterBase CreateDecoder(DecodingSettings decodingSettings, ColorTransform colorTransform, ComponentList components, JpegFile file, int bitsPerChannel, int imageWidth, int imageHeight, int hds, JpegSubsamplingInterpolationMode interpolationMode)
		{
			// Stays null unless the file-color-space stage reads it from the settings. The mapped
			// converters receive whatever value it ends up holding.
			double[] channelsMapping = null;
			DecoderKind type = DecoderKind.Unknown;
			// Null when plain DecodingSettings or null is passed. In that case both format-based
			// steps are skipped and only the file's color space decides the kind.
			JpegDecodingSettings jpegDecodingSettings = decodingSettings as JpegDecodingSettings;
			if (jpegDecodingSettings != null)
			{
				ColorSpaceFormat colorFormatSource = jpegDecodingSettings.SourceColorFormat;
				ColorSpaceFormat colorFormatDest = jpegDecodingSettings.DestColorFormat;
				// Both formats must be set for the format-based steps. If either is null, `type`
				// stays Unknown here.
				if (colorFormatSource != null && colorFormatDest != null)
				{
					int sourceChannelCount = colorFormatSource.ColorChannelCount;
					int destChannelCount = colorFormatDest.ColorChannelCount;

					// The copy path needs both no color transform and copy decoding enabled. The
					// converter then depends only on the source channel count; destination count,
					// bit depth and interpolation mode are ignored. A count of 0 or above 4 throws
					// NotSupportedException.
					if (colorTransform == null && jpegDecodingSettings.IsCopyDecodingEnabled())
					{
						// create the fast converters that copy channels
						switch (sourceChannelCount)
						{
							case 1:
								return new PassThroughConverter(imageWidth, imageHeight, hds, components);
							case 2:
								return new TwoChannelConverter(imageWidth, imageHeight, hds, components);
							case 3:
								return new ThreeChannelConverter(imageWidth, imageHeight, hds, components);
							case 4:
								return new FourChannelDecoder(imageWidth, imageHeight, hds, components);
							default:
								throw new NotSupportedException();
						}
					}

					// determine the decoder type
					switch (sourceChannelCount)
					{
						case 2:
							// the source color format has 2 channels
							switch (destChannelCount)
							{
								case 3:
									// destination color format has 3 channels
									{
										// determine the decoding type
										type = DecoderKind.ColorTransformBgr;
										break;
									}
								default:
									// other color format has unsupported number of color channels
									break;
							}
							break;

						case 3:
							// the source color format has 3 channels
							switch (destChannelCount)
							{
								case 3:
									// destination color format has 3 channels
									{
										// When the source format's ColorSpace is zero, `type`
										// stays Unknown and the file's color space decides
										// instead.
										if (colorFormatSource.ColorSpace != 0)
										{
											// A missing or identity transform counts as no
											// transform and gives Rgb. Any other transform gives
											// ColorTransformed.
											if (colorTransform == null || colorTransform.IsIdentity())
											{
												type = DecoderKind.Rgb;
												colorTransform = null;
											}
											else
												// determine the decoding type
												type = DecoderKind.ColorTransformed;
										}
										break;
									}
								default:
									// other color format has unsupported number of color channels
									break;
							}
							break;
					}
				}
			}

			// if decoding type has not been determined
			if (type == DecoderKind.Unknown)
			{
				// Defaults when there are no JPEG settings or no mapping: the mapping counts as
				// ideal and CMYK channels are inverted. So a CMYK file then becomes CmykInverted.
				bool idealChannelsMapping = true; ;
				bool equalChannelsMapping = false;
				bool invertCmykChannels = true;
				if (jpegDecodingSettings != null)
				{
					invertCmykChannels = jpegDecodingSettings.InvertCmykColorChannels;

					channelsMapping = jpegDecodingSettings.ChannelsMapping;
					if (channelsMapping != null)
					{
						// determine is channels mapping ideal
						int mappingLength = channelsMapping.Length;
						// ChannelsMapping is read as consecutive (i, i+1) pairs, so it is expected
						// to have an even length. It is ideal when every pair is (0, 1), e.g.
						// {0,1, 0,1, 0,1}. An empty array skips the loop and stays ideal.
						for (int i = 0; i < mappingLength; i += 2)
						{
							if (channelsMapping[i] != 0 || channelsMapping[i + 1] != 1)
							{
								idealChannelsMapping = false;
								break;
							}
						}
						if (!idealChannelsMapping)
						{
							// determine is channels mapping equal
							equalChannelsMapping = true;
							// Checked only for a non-ideal mapping: "equal" means every pair is
							// (1, 0), e.g. {1,0, 1,0, 1,0, 1,0}. A mix such as {0,1, 1,0} is
							// neither, which leads to a Mapped kind.
							for (int i = 0; i < mappingLength; i += 2)
							{
								if (channelsMapping[i] != 1 || channelsMapping[i + 1] != 0)
								{
									equalChannelsMapping = false;
									break;
								}
							}
						}
					}
				}

				// determine type of the object that will decode JPEG image
				switch (file.ColorSpace)
				{
					case JpegColorSpace.Grayscale:
						// image is grayscale
						type = DecoderKind.Grayscale;
						break;
					// An ideal mapping gives YCbCr. Any other mapping, equal or mixed, gives
					// YCbCrMapped, which later passes channelsMapping to its converter.
					case JpegColorSpace.YCbCr:
						// image is YCbCr
						if (idealChannelsMapping)
							type = DecoderKind.YCbCr;
						else
							type = DecoderKind.YCbCrMapped;
						break;
					case JpegColorSpace.RGB:
						// image is RGB
						type = DecoderKind.Rgb;
						break;
					case JpegColorSpace.YCbCrK:
						// An ideal mapping keeps the invert flag's choice. An all-(1, 0) mapping
						// flips it: with the flag true the kind is YCbCrK rather than
						// YCbCrKInverted. A mixed mapping gives YCbCrKMapped, which later always
						// throws.
						if (channelsMapping == null || idealChannelsMapping)
						{
							if (invertCmykChannels)
								type = DecoderKind.YCbCrKInverted;
							else
								type = DecoderKind.YCbCrK;
						}
						else
						{
							if (equalChannelsMapping)
							{
								if (invertCmykChannels)
									type = DecoderKind.YCbCrK;
								else
									type = DecoderKind.YCbCrKInverted;
							}
							else
							{
								type = DecoderKind.YCbCrKMapped;
							}
						}
						break;
					case JpegColorSpace.CMYK:
						// Same three-way rule as YCbCrK. An ideal mapping follows the invert flag,
						// an all-(1, 0) mapping inverts that choice, and a mixed mapping gives
						// CmykMapped.
						if (channelsMapping == null || idealChannelsMapping)
						{
							if (invertCmykChannels)
								type = DecoderKind.CmykInverted;
							else
								type = DecoderKind.Cmyk;
						}
						else
						{
							if (equalChannelsMapping)
							{
								if (invertCmykChannels)
									type = DecoderKind.Cmyk;
								else
									type = DecoderKind.CmykInverted;
							}
							else
							{
								type = DecoderKind.CmykMapped;
							}
						}
						break;
					// Shares the kind produced by the 2→3 format path, so it carries the same
					// colorTransform requirement.
					case JpegColorSpace.Unsupported2:
						type = DecoderKind.ColorTransformBgr;
						break;
				}
			}

			// Two parallel tables over the same kinds, one for the default interpolation mode and
			// one for any other value. Each maps a kind to a different converter class, except
			// Grayscale, which is identical in both.
			if (interpolationMode == default(JpegSubsamplingInterpolationMode))
			{
				DecoderKind tmpType = type;

				switch (tmpType)
				{
					// In this table only Grayscale, YCbCr and Rgb accept 12-bit samples. Every
					// other kind throws the 12-bit message when bitsPerChannel is 12 and otherwise
					// checks its own conditions.
					case DecoderKind.Grayscale:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
							return new GrayscaleAdobeDecoder(imageWidth, imageHeight, hds, components);
						else
							return new PassThroughConverter(imageWidth, imageHeight, hds, components);
					case DecoderKind.YCbCr:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							// YCbCr also branches on whether the file has an Adobe segment, giving
							// four possible converters from bit depth × segment.
							if (file.HasAdobeSegment)
								return new IdentityConverter(imageWidth, imageHeight, hds, components);
							else
								return new ThreeChannelSampler(imageWidth, imageHeight, hds, components);
						}
						else
						{
							if (file.HasAdobeSegment)
								return new YCbCrToRgbConverter(imageWidth, imageHeight, hds, components);
							else
								return new ChromaSubsampledConverter(imageWidth, imageHeight, hds, components);
						}
					// The only 8-bit YCbCr path that receives channelsMapping.
					case DecoderKind.YCbCrMapped:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new MatrixColorConverter(imageWidth, imageHeight, hds, components, channelsMapping);

					case DecoderKind.Rgb:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
							return new PlanarRgbConverter(imageWidth, imageHeight, hds, components);
						else
							return new PlanarYccConverter(imageWidth, imageHeight, hds, components);
					case DecoderKind.Cmyk:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new FourChannelConverter(imageWidth, imageHeight, hds, components);
					case DecoderKind.YCbCrK:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new FourChannelSampler(imageWidth, imageHeight, hds, components);
					case DecoderKind.CmykInverted:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new CmykInvertingConverter(imageWidth, imageHeight, hds, components);
					case DecoderKind.YCbCrKInverted:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new CmykSamplingConverter(imageWidth, imageHeight, hds, components);
					case DecoderKind.CmykMapped:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new ScaledCmykConverter(imageWidth, imageHeight, hds, components, channelsMapping);
					// No converter exists for this kind in either table: it always throws, with
					// the channels-mapping message unless the bit depth is 12.
					case DecoderKind.YCbCrKMapped:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.GetUnsupportedChannelsMappingMessage());

					// Validation runs in a fixed order. A null transform throws the unsupported
					// color space message, and a transform not going from 2 channels to Bgr throws
					// the unsupported color conversion message.
					case DecoderKind.ColorTransformBgr:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
						{
							if (colorTransform == null)
								throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(StringTable.GetUnsupportedColorSpaceMessage());

							// Equality is tested against ColorSpaceFormats.Bgr, so a 3-channel
							// destination of any other layout is rejected.
							if (colorTransform.SourceColorFormat.ColorChannelCount == 2 && colorTransform.DestColorFormat.Equals(ColorSpaceFormats.Bgr))
								return new ColorTransformBgrDecoder(imageWidth, imageHeight, hds, components);
							else
								throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(StringTable.GetUnsupportedColorConversionMessage());
						}
					case DecoderKind.ColorTransformed:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new ColorTransformDecoder(imageWidth, imageHeight, hds, components);
					// Reached when `type` is still Unknown, for example when the file's color
					// space is not one of those listed above.
					default:
						throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(StringTable.GetUnsupportedColorSpaceMessage());
				}
			}
			else
			{
				// Used for any non-default interpolation mode. The kinds and the 12-bit rules
				// match the first table, but the classes differ.
				switch (type)
				{
					case DecoderKind.Grayscale:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
							return new GrayscaleAdobeDecoder(imageWidth, imageHeight, hds, components);
						else
							return new PassThroughConverter(imageWidth, imageHeight, hds, components);
					// Unlike the first table, HasAdobeSegment is not consulted here; only the bit
					// depth picks the converter.
					case DecoderKind.YCbCr:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
							return new RgbTileReader(imageWidth, imageHeight, hds, components);
						else
							return new LabTileReader(imageWidth, imageHeight, hds, components);
					// Receives channelsMapping just as the first table's YCbCrMapped case does.
					case DecoderKind.YCbCrMapped:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new ScaledTileReader(imageWidth, imageHeight, hds, components, channelsMapping);

					case DecoderKind.Rgb:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							return new GrayTileReader(imageWidth, imageHeight, hds, components);
						}
						else
							return new PlanarToRgbConverter(imageWidth, imageHeight, hds, components);

					case DecoderKind.Cmyk:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new CieLabTileReader(imageWidth, imageHeight, hds, components);
					case DecoderKind.YCbCrK:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new PlanarCmykConverter(imageWidth, imageHeight, hds, components);
					case DecoderKind.CmykInverted:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new IndexedTileReader(imageWidth, imageHeight, hds, components);
					case DecoderKind.YCbCrKInverted:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							return new AlphaTileReader(imageWidth, imageHeight, hds, components);
					case DecoderKind.CmykMapped:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							throw new Exception();
					case DecoderKind.YCbCrKMapped:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.GetUnsupportedChannelsMappingMessage());

					// Applies the same null check and then the same 2-channel-to-Bgr check as the
					// first table, each with its own message.
					case DecoderKind.ColorTransformBgr:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
						{
							if (colorTransform == null)
								throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(StringTable.GetUnsupportedColorSpaceMessage());

							if (colorTransform.SourceColorFormat.ColorChannelCount != 2 || !colorTransform.DestColorFormat.Equals(ColorSpaceFormats.Bgr))
								throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(StringTable.GetUnsupportedColorConversionMessage());

							throw new Exception();
						}
					case DecoderKind.ColorTransformed:
						// if bits per channel is 12
						if (bitsPerChannel == 12)
						{
							throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(
								StringTable.Get12BitColorNotSupportedMessage());
						}
						else
							throw new Exception();
					// Same fallback as the first table for a kind that was never determined.
					default:
						throw new Vintasoft.Imaging.Codecs.Decoders.JpegDecoderException(StringTable.GetUnsupportedColorSpaceMessage());
				}
			}
		}
	}
}
