using System;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	/// <summary>
	/// Converts the decoded samples of one MCU of a JPEG image into pixel bytes of an output strip.
	/// JpegDecoderFactory chooses the subclass for the image's color space.
	/// </summary>
	internal class BlockColorConverterBase
	{
		/// <summary>Image width in pixels.</summary>
		protected readonly int pixelWidth;

		/// <summary>Image height in pixels.</summary>
		protected readonly int pixelHeight;

		/// <summary>Bytes in a line of the output.</summary>
		protected readonly int outputStride;

		/// <summary>MCU width in pixels.</summary>
		protected readonly int mcuWidth;

		/// <summary>MCU height in pixels.</summary>
		protected readonly int mcuHeight;

		/// <summary>Image components; samples[i] of Convert holds the MCU samples of imageComponents[i].</summary>
		protected readonly ComponentList imageComponents;

		private readonly JpegComponentInfo widestComponent;

		private readonly JpegComponentInfo tallestComponent;

		internal BlockColorConverterBase(int width, int height, int stride, ComponentList components)
		{
			this.pixelWidth = width;
			this.pixelHeight = height;
			this.outputStride = stride;
			this.imageComponents = components;
			this.widestComponent = components[0];
			this.tallestComponent = components[0];
			foreach (JpegComponentInfo component in components)
			{
				if (component.HorizontalSampling > this.widestComponent.HorizontalSampling)
				{
					this.widestComponent = component;
				}
				if (component.VerticalSampling > this.tallestComponent.VerticalSampling)
				{
					this.tallestComponent = component;
				}
			}
			foreach (JpegComponentInfo component in components)
			{
				component.SetMaxSampling(this.widestComponent.HorizontalSampling, this.tallestComponent.VerticalSampling);
			}
			this.mcuWidth = this.widestComponent.BlockWidth;
			this.mcuHeight = this.tallestComponent.BlockHeight;
		}

		/// <summary>The component with the largest horizontal sampling; its GetMcusPerLine() is the MCU count of a line.</summary>
		internal JpegComponentInfo GetWidestComponent()
		{
			return this.widestComponent;
		}

		/// <summary>The component with the largest vertical sampling.</summary>
		internal JpegComponentInfo GetTallestComponent()
		{
			return this.tallestComponent;
		}

		/// <summary>
		/// Converts a CMYK color to RGB with the codec's CMYK to RGB transform (CmykToRgbTransform).
		/// </summary>
		internal static void CmykToRgb(int cyan, int magenta, int yellow, int black, out byte red, out byte green, out byte blue)
		{
			CmykToRgbTransform.Cmyk2RgbDoNotUse((byte)cyan, (byte)magenta, (byte)yellow, (byte)black, out red, out green, out blue);
		}

		/// <summary>
		/// Writes the MCU blockIndex into the output: one byte per component and pixel in component
		/// order, or with a transform the transform's bytes of each pixel.
		/// </summary>
		/// <param name="blockIndex">Index of the MCU in the image.</param>
		/// <param name="rowOffset">First image row that the output holds.</param>
		/// <param name="scale">1, or 8 for one pixel of every 8 x 8.</param>
		/// <param name="samples">Samples of each component, scaled by 256.</param>
		/// <param name="output">Output lines.</param>
		/// <param name="transform">Color transform, or null.</param>
		internal virtual void Convert(int blockIndex, int rowOffset, int scale, int[][] samples, byte[] output, ColorTransform transform)
		{
			int count = this.imageComponents.Count;
			byte[] pixel = new byte[count];
			int pixelSize = transform == null ? count : transform.DestColorFormat.ColorChannelCount;
			int left = blockIndex % this.GetWidestComponent().GetMcusPerLine() * mcuWidth / scale;
			int top = blockIndex / this.GetWidestComponent().GetMcusPerLine() * mcuHeight / scale - rowOffset;
			int limitX = (pixelWidth - left) * scale;
			int limitY = (pixelHeight - top) * scale;
			int position = left * pixelSize;
			for (int i = 0; i < mcuHeight && i < limitY; i += scale)
			{
				int j;
				for (j = 0; j < mcuWidth && j < limitX; j += scale)
				{
					for (int c = 0; c < count; c++)
					{
						JpegComponentInfo component = this.imageComponents[c];
						int value = samples[c][(i >> component.GetRowShift() << component.GetRowIndexShift()) + (j >> component.GetColumnShift())] >> 8;
						pixel[c] = (byte)(value < 0 ? 0 : (value > 255 ? 255 : value));
					}
					if (transform != null)
					{
						transform.Transform8bitVector(pixel, 0, 1, output, position);
					}
					else
					{
						Array.Copy(pixel, 0, output, position, count);
					}
					position += pixelSize;
				}
				position += outputStride - j / scale * pixelSize;
			}
		}
	}
}
