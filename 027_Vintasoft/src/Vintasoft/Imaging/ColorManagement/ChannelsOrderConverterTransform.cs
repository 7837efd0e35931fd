using ColorConversion;

namespace Vintasoft.Imaging.ColorManagement
{
	/// <summary>
	/// Converts the channels order of color pixel.
	/// </summary>
	/// <seealso cref="Vintasoft.Imaging.ColorManagement.ColorTransform" />
	/// <seealso cref="Vintasoft.Imaging.ColorManagement.ColorSpaceFormat" />
	/// <seealso cref="Vintasoft.Imaging.ColorManagement.ColorSpaceType" />
	/// <seealso cref="Vintasoft.Imaging.ColorManagement.ColorChannelsOrder"/>
	/// <seealso cref="Vintasoft.Imaging.ColorManagement.ColorTransformsOptimizer" />
	/// <seealso cref="Vintasoft.Imaging.ColorManagement.SimpleCompositeColorTransform" />
	public sealed class ChannelsOrderConverterTransform : ColorTransform
	{
		#region Fields

		/// <summary>
		/// An array of indexes for source components.
		/// </summary>
		int[] sourceComponentIndex = null;

		/// <summary>
		/// Specifies that source component is assigned to destination component.
		/// </summary>
		bool[] assignSourceComponent = null;

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ChannelsOrderConverterTransform"/> class.
		/// </summary>
		/// <param name="colorSpace">Color space that should be converted.</param>
		/// <param name="sourceChannelsOrder">Source channels order.</param>
		/// <param name="destChannelsOrder">Destination channels order.</param>
		public ChannelsOrderConverterTransform(ColorSpaceType colorSpace, ColorChannelsOrder sourceChannelsOrder, ColorChannelsOrder destChannelsOrder)
			: base(StringTable.lwv(),
			new ColorSpaceFormat(colorSpace, sourceChannelsOrder.ToArray()),
			new ColorSpaceFormat(colorSpace, destChannelsOrder.ToArray()))
		{
			// fill array of indexes for source components
			int componentCount = this.DestColorFormat.ColorChannelCount;
			// sourceComponentIndex[d] holds the position in the source order of the channel placed
			// at destination position d.
			this.sourceComponentIndex = new int[componentCount];
			this.assignSourceComponent = new bool[componentCount];
			bool identity = false;
			// If a destination channel has no match in the source order, that channel is flagged.
			// Such unmatched channels are never written, so the destination keeps its previous
			// value there.
			for (int destChannelIndex = 0; destChannelIndex < this.DestColorFormat.ColorChannelCount; ++destChannelIndex)
			{
				bool assigned = false;
				for (int sourceChannelIndex = 0; sourceChannelIndex < this.SourceColorFormat.ColorChannelCount; ++sourceChannelIndex)
				{
					// When a channel appears more than once in the source order, the first match
					// wins.
					if (destChannelsOrder[destChannelIndex] == sourceChannelsOrder[sourceChannelIndex])
					{
						this.sourceComponentIndex[destChannelIndex] = sourceChannelIndex;
						assigned = true;
						break;
					}
				}
				if (assigned)
					this.assignSourceComponent[destChannelIndex] = true;
				else
					identity = true;
			}

			// If every destination channel was matched, the flag array is dropped. A null array
			// then means the transform is a full reordering with no channels skipped, and the
			// faster copy paths below rely on that.
			if (!identity)
				this.assignSourceComponent = null;
		}

		#endregion



		#region Properties

		/// <summary>
		/// Gets a value indicating whether transform is thread safe.
		/// </summary>
		/// <returns>True if transform is thread safe; otherwise, false.</returns>
		/// <remarks>
		/// Thread safe transform can be used by several <see cref="Vintasoft.Imaging.ColorManagement.SimpleCompositeColorTransform"/>.
		/// </remarks>
		public override bool IsThreadSafe
		{
			get { return true; }
		}

		#endregion



		#region Methods

		/// <summary>
		/// Converts the channels order of color pixel.
		/// </summary>
		/// <param name="sourceColorChannels">Color channels of source  color (values are in range from 0.0 to 1.0).</param>
		/// <param name="destColorChannels">Color channels of converted color (values are in range from 0.0 to 1.0).</param>
		public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
		{
			int destComponentCount = this.DestColorFormat.ColorChannelCount;

			// A null assignSourceComponent means every destination channel has a source.
			// Otherwise, unassigned channels are left untouched.
			if (this.assignSourceComponent == null)
				for (int i = 0; i < destComponentCount; i++)
					destColorChannels[i] = sourceColorChannels[this.sourceComponentIndex[i]];
			else
				for (int i = 0; i < destComponentCount; i++)
					if (this.assignSourceComponent[i])
						destColorChannels[i] = sourceColorChannels[this.sourceComponentIndex[i]];
		}

		/// <summary>
		/// When overridden in a derived class, converts the vector of input color of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.SourceColorFormat"/>
		/// to the output color of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.DestColorFormat"/>.
		/// </summary>
		/// <param name="sourceColorChannels">Color channels of source  color.</param>
		/// <param name="sourceIndex">The zero-based index position in the sourceColorChannels that indicates the start of the vector of input color.</param>
		/// <param name="sourceColorCount">A count of source colors.</param>
		/// <param name="destColorChannels">Color channels of converted color.</param>
		/// <param name="destIndex">The zero-based index position in the destColorChannels that indicates the start of the vector of output color.</param>
		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			int sourceComponentCount = this.SourceColorFormat.ColorChannelCount;
			int destComponentCount = this.DestColorFormat.ColorChannelCount;
			// The end index is measured in source channels, while destIndex advances by the
			// destination channel count. This lets the two formats have different channel counts.
			int endSourceIndex = sourceIndex + sourceColorCount * sourceComponentCount;
			if (this.assignSourceComponent == null)
			{
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j++)
						destColorChannels[destIndex + j] = sourceColorChannels[sourceIndex + this.sourceComponentIndex[j]];

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
			}
			else
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j++)
						if (this.assignSourceComponent[j])
							destColorChannels[destIndex + j] = sourceColorChannels[sourceIndex + this.sourceComponentIndex[j]];

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
		}

		/// <summary>
		/// When overridden in a derived class, converts the vector of 8-bit unsigned input color
		/// of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.SourceColorFormat"/>
		/// to the double precision output color of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.DestColorFormat"/>.
		/// </summary>
		/// <param name="sourceColorChannels">Color channels of source 8-bit unsigned color.</param>
		/// <param name="sourceIndex">The zero-based index position in the sourceColorChannels that indicates the start of the vector of input color.</param>
		/// <param name="sourceColorCount">A count of source colors.</param>
		/// <param name="destColorChannels">Color channels of double precision converted color.</param>
		/// <param name="destIndex">The zero-based index position in the destColorChannels that indicates the start of the vector of output color.</param>
		public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			int sourceComponentCount = this.SourceColorFormat.ColorChannelCount;
			int destComponentCount = this.DestColorFormat.ColorChannelCount;
			int endSourceIndex = sourceIndex + sourceColorCount * sourceComponentCount;

			if (this.assignSourceComponent == null)
			{
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j++)
						destColorChannels[destIndex + j] = sourceColorChannels[sourceIndex + this.sourceComponentIndex[j]] / (double)byte.MaxValue;

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
			}
			else
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j++)
						if (this.assignSourceComponent[j])
							destColorChannels[destIndex + j] = sourceColorChannels[sourceIndex + this.sourceComponentIndex[j]] / (double)byte.MaxValue;

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
		}

		/// <summary>
		/// When overridden in a derived class, converts the vector of 16-bit unsigned input color
		/// of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.SourceColorFormat"/>
		/// to the double precision output color of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.DestColorFormat"/>.
		/// </summary>
		/// <param name="sourceColorChannels">Color channels of source 16-bit unsigned color.</param>
		/// <param name="sourceIndex">The zero-based index position in the sourceColorChannels that indicates the start of the vector of input color.</param>
		/// <param name="sourceColorCount">A count of source colors.</param>
		/// <param name="destColorChannels">Color channels of double precision converted color.</param>
		/// <param name="destIndex">The zero-based index position in the destColorChannels that indicates the start of the vector of output color.</param>
		public override void TransformFrom16bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			// Each 16-bit channel takes two bytes, so both the stride and the offset k are
			// doubled.
			int sourceComponentCount = 2 * this.SourceColorFormat.ColorChannelCount;
			int destComponentCount = this.DestColorFormat.ColorChannelCount;
			int endSourceIndex = sourceIndex + sourceColorCount * sourceComponentCount;

			if (this.assignSourceComponent == null)
			{
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j++)
					{
						int k = 2 * this.sourceComponentIndex[j];
						destColorChannels[destIndex + j] = ColorConstants.ReadUInt16(sourceColorChannels[sourceIndex + k], sourceColorChannels[sourceIndex + k + 1]);
					}

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
			}
			else
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j++)
					{
						if (this.assignSourceComponent[j])
						{
							int k = 2 * this.sourceComponentIndex[j];
							destColorChannels[destIndex + j] = ColorConstants.ReadUInt16(sourceColorChannels[sourceIndex + k], sourceColorChannels[sourceIndex + k + 1]);
						}
					}

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
		}

		/// <summary>
		/// When overridden in a derived class, converts the vector of double precision input color
		/// of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.SourceColorFormat"/>
		/// to the 8-bit unsigned output color of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.DestColorFormat"/>.
		/// </summary>
		/// <param name="sourceColorChannels">Color channels of source double precision color.</param>
		/// <param name="sourceIndex">The zero-based index position in the sourceColorChannels that indicates the start of the vector of input color.</param>
		/// <param name="sourceColorCount">A count of source colors.</param>
		/// <param name="destColorChannels">Color channels of 8-bit unsigned converted color.</param>
		/// <param name="destIndex">The zero-based index position in the destColorChannels that indicates the start of the vector of output color.</param>
		public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int sourceComponentCount = this.SourceColorFormat.ColorChannelCount;
			int destComponentCount = this.DestColorFormat.ColorChannelCount;
			int endSourceIndex = sourceIndex + sourceColorCount * sourceComponentCount;

			if (this.assignSourceComponent == null)
			{
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j++)
						destColorChannels[destIndex + j] = ColorConstants.RoundToByte(sourceColorChannels[sourceIndex + this.sourceComponentIndex[j]] * byte.MaxValue);

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
			}
			else
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j++)
						if (this.assignSourceComponent[j])
							destColorChannels[destIndex + j] = ColorConstants.RoundToByte(sourceColorChannels[sourceIndex + this.sourceComponentIndex[j]] * byte.MaxValue);

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
		}

		/// <summary>
		/// When overridden in a derived class, converts the vector of double precision input color
		/// of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.SourceColorFormat"/>
		/// to the 16-bit unsigned output color of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.DestColorFormat"/>.
		/// </summary>
		/// <param name="sourceColorChannels">Color channels of source double precision color.</param>
		/// <param name="sourceIndex">The zero-based index position in the sourceColorChannels that indicates the start of the vector of input color.</param>
		/// <param name="sourceColorCount">A count of source colors.</param>
		/// <param name="destColorChannels">Color channels of 16-bit unsigned converted color.</param>
		/// <param name="destIndex">The zero-based index position in the destColorChannels that indicates the start of the vector of output color.</param>
		public override void TransformTo16bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int sourceComponentCount = this.SourceColorFormat.ColorChannelCount;
			// Here the destination stride is doubled while j steps by two bytes. Dividing j by 2
			// recovers the channel position.
			int destComponentCount = 2 * this.DestColorFormat.ColorChannelCount;
			int endSourceIndex = sourceIndex + sourceColorCount * sourceComponentCount;

			if (this.assignSourceComponent == null)
			{
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j += 2)
					{
						int k = this.sourceComponentIndex[j / 2];
						ColorConstants.ValueToUInt16Bytes(sourceColorChannels[sourceIndex + k], out destColorChannels[destIndex + j], out destColorChannels[destIndex + j + 1]);
					}

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
			}
			else
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j += 2)
					{
						if (this.assignSourceComponent[j / 2])
						{
							int k = this.sourceComponentIndex[j / 2];
							ColorConstants.ValueToUInt16Bytes(sourceColorChannels[sourceIndex + k], out destColorChannels[destIndex + j], out destColorChannels[destIndex + j + 1]);
						}
					}

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
		}

		/// <summary>
		/// When overridden in a derived class, converts the vector of 8-bit unsigned input color
		/// of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.SourceColorFormat"/>
		/// to the 8-bit unsigned output color of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.DestColorFormat"/>.
		/// </summary>
		/// <param name="sourceColorChannels">Color channels of source 8-bit unsigned color.</param>
		/// <param name="sourceIndex">The zero-based index position in the sourceColorChannels that indicates the start of the vector of input color.</param>
		/// <param name="sourceColorCount">A count of source colors.</param>
		/// <param name="destColorChannels">Color channels of 8-bit unsigned converted color.</param>
		/// <param name="destIndex">The zero-based index position in the destColorChannels that indicates the start of the vector of output color.</param>
		public override void Transform8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int sourceComponentCount = this.SourceColorFormat.ColorChannelCount;
			int destComponentCount = this.DestColorFormat.ColorChannelCount;
			int endSourceIndex = sourceIndex + sourceColorCount * sourceComponentCount;

			if (this.assignSourceComponent == null)
			{
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j++)
						destColorChannels[destIndex + j] = sourceColorChannels[sourceIndex + this.sourceComponentIndex[j]];

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
			}
			else
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j++)
						if (this.assignSourceComponent[j])
							destColorChannels[destIndex + j] = sourceColorChannels[sourceIndex + this.sourceComponentIndex[j]];

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
		}

		/// <summary>
		/// When overridden in a derived class, converts the vector of 16-bit unsigned input color
		/// of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.SourceColorFormat"/>
		/// to the 16-bit unsigned output color of <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform.DestColorFormat"/>.
		/// </summary>
		/// <param name="sourceColorChannels">Color channels of source 16-bit unsigned color.</param>
		/// <param name="sourceIndex">The zero-based index position in the sourceColorChannels that indicates the start of the vector of input color.</param>
		/// <param name="sourceColorCount">A count of source colors.</param>
		/// <param name="destColorChannels">Color channels of 16-bit unsigned converted color.</param>
		/// <param name="destIndex">The zero-based index position in the destColorChannels that indicates the start of the vector of output color.</param>
		public override void Transform16bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int sourceComponentCount = 2 * this.SourceColorFormat.ColorChannelCount;
			int destComponentCount = 2 * this.DestColorFormat.ColorChannelCount;
			int endSourceIndex = sourceIndex + sourceColorCount * sourceComponentCount;

			if (this.assignSourceComponent == null)
			{
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j += 2)
					{
						// Each 16-bit channel is copied as its two bytes, keeping their order,
						// without any numeric conversion.
						int k = 2 * this.sourceComponentIndex[j / 2];
						destColorChannels[destIndex + j] = sourceColorChannels[sourceIndex + k];
						destColorChannels[destIndex + j + 1] = sourceColorChannels[sourceIndex + k + 1];
					}

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
			}
			else
				while (sourceIndex < endSourceIndex)
				{
					for (int j = 0; j < destComponentCount; j += 2)
					{
						if (this.assignSourceComponent[j / 2])
						{
							int k = 2 * this.sourceComponentIndex[j / 2];
							destColorChannels[destIndex + j] = sourceColorChannels[sourceIndex + k];
							destColorChannels[destIndex + j + 1] = sourceColorChannels[sourceIndex + k + 1];
						}
					}

					sourceIndex += sourceComponentCount;
					destIndex += destComponentCount;
				}
		}

		/// <summary>
		/// When overridden in a derived class, determines whether the specified object is inverse transform of the <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform"/>.
		/// </summary>
		/// <param name="transform">Another transform.</param>
		/// <returns>True if the specified object is inverse transform of the <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform"/>; otherwise, false.</returns>
		public override bool IsInverseTransform(ColorTransform transform)
		{
			ChannelsOrderConverterTransform tr = transform as ChannelsOrderConverterTransform;
			if (tr == null)
				return false;

			// Only full reorderings with equal channel counts are checked for an inverse.
			// Transforms that skip channels are never treated as cancelling.
			if (this.assignSourceComponent != null || tr.assignSourceComponent != null)
				return false;

			if (this.SourceColorFormat.ColorChannelCount != this.DestColorFormat.ColorChannelCount)
				return false;

			int[] sourceComponentIndex = this.sourceComponentIndex;
			int[] destComponentIndex = tr.sourceComponentIndex;

			// The other transform is the inverse if its mapping undoes this one. For example, the
			// order [2,0,1] is inverted by [1,2,0].
			for (int i = 0; i < sourceComponentIndex.Length; i++)
				if (destComponentIndex[sourceComponentIndex[i]] != i)
					return false;

			return true;
		}

		/// <summary>
		/// When overridden in a derived class, creates optimized transform equals to
		/// concatenation of the current color transform and the specified transform.
		/// </summary>
		/// <param name="transform">Another transform.</param>
		/// <returns>Optimized transform.</returns>
		public override ColorTransform CreateOptimizedWith(ColorTransform transform)
		{
			ColorTransform tr = base.CreateOptimizedWith(transform);
			if (tr != null)
				return tr;

			// A full reversal such as [2,1,0] followed by a ThreeCurveTransform is merged by
			// delegating to WithReversedChannels on that curve transform.
			if (transform is ThreeCurveTransform && IsReverseOrder())
				return (transform as ThreeCurveTransform).WithReversedChannels();

			return null;
		}

		internal bool IsReverseOrder()
		{
			if (this.SourceColorFormat.ColorChannelCount != this.DestColorFormat.ColorChannelCount)
				return false;

			if (this.assignSourceComponent != null)
				return false;

			for (int i = 0; i < this.sourceComponentIndex.Length; i++)
				if (this.sourceComponentIndex[i] != this.sourceComponentIndex.Length - i - 1)
					return false;

			return true;
		}

		#endregion
	}
}
