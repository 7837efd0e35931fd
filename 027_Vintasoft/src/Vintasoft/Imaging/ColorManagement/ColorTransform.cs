using System;
using ColorConversion;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Transforms the colors from source color space to destination color space (when SourceColorFormat is
    /// used as input in Transform function, the DestColorFormat is generated on ouput).
    /// </summary>
    public abstract class ColorTransform
    {
        #region Fields

        /// <summary>
        /// Name of this color transform. This name could be useful during debugging process.
        /// </summary>
        private string description;

        /// <summary>
        /// Source color format.
        /// </summary>
        private ColorSpaceFormat sourceColorFormat;

        /// <summary>
        /// Destination color format.
        /// </summary>
        private ColorSpaceFormat destColorFormat;

        /// <summary>
        /// Order index of this color transform.
        /// </summary>
        private int orderIndex;
        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorTransform"/> class. This constructor is protected.
        /// </summary>
        /// <param name="description">Name of this color transform. This name could be useful during debugging process.</param>
        /// <param name="sourceFormat">Source color space format.</param>
        /// <param name="destFormat">Destination color space format.</param>
        protected ColorTransform(string description, ColorSpaceFormat sourceFormat, ColorSpaceFormat destFormat)
        {
            // All three arguments are required. Properties and ToString dereference them without
            // checks.
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            if (sourceFormat == null)
            {
                throw new ArgumentNullException("sourceColorFormat");
            }

            if (destFormat == null)
            {
                throw new ArgumentNullException("destColorFormat");
            }

            this.description = description;
            this.sourceColorFormat = sourceFormat;
            this.destColorFormat = destFormat;
        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of this color transform. This name could be useful during debugging process.
        /// </summary>
        public string Description
        {
            get { return description; }
        }


        /// <summary>
        /// Gets the source color format.
        /// </summary>
        public ColorSpaceFormat SourceColorFormat
        {
            get { return sourceColorFormat; }
        }


        /// <summary>
        /// Gets the destination color format.
        /// </summary>
        public ColorSpaceFormat DestColorFormat
        {
            get { return destColorFormat; }
        }


        /// <summary>
        /// Gets a value indicating whether the same buffer can be used during transformation for source and 
        /// destination color channels. Default implementation returns <b>false</b>.
        /// </summary>
        /// <value>
        /// If <b>true</b>, it is allowed to use the same buffer for source and destination color channels.
        /// </value>
        public virtual bool CanUseSameBufferForSourceAndDestChannels
        {
            // An override returning true declares that TransformVector may read from and write to
            // the same array.
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Gets a value indicating whether this function is thread safe.
        /// </summary>
        /// <value>
        /// If <b>true</b>, this function is thread safe; otherwise, <b>false</b>.
        /// </value>
        public abstract bool IsThreadSafe
        {
            get;
        }
        #endregion



        #region Methods

        [global::System.Runtime.CompilerServices.SpecialName]
        internal int GetOrderIndex()
        {
            return orderIndex;
        }


        [global::System.Runtime.CompilerServices.SpecialName]
        internal void SetOrderIndex(int value)
        {
            orderIndex = value;
        }


        /// <summary>
        /// Transforms the specified pixel color from source color space to destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">A source pixel color channels.</param>
        /// <param name="destColorChannels">A destination pixel color channels.</param>
        public virtual void Transform(double[] sourceColorChannels, double[] destColorChannels)
        {
            // A single pixel is treated as a vector holding one color, starting at index 0 in both
            // arrays.
            TransformVector(sourceColorChannels, 0, 1, destColorChannels, 0);
        }


        /// <summary>
        /// Transforms the specified row of pixel colors from source color space to destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">A source pixel color channels.</param>
        /// <param name="sourceIndex">Array index of the first source color channel.</param>
        /// <param name="sourceColorCount">A count of pixel colors in source vector.</param>
        /// <param name="destColorChannels">A destination pixel color channels.</param>
        /// <param name="destIndex">Array index of the first destination color channel.</param>
        public abstract void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex);


        /// <summary>
        /// Transforms the specified row of 8-bit pixel colors from source color space to destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The 8-bit source pixel color channels.</param>
        /// <param name="sourceIndex">Array index of the first source color channel.</param>
        /// <param name="sourceColorCount">A count of pixel colors in source vector.</param>
        /// <param name="destColorChannels">A destination pixel color channels.</param>
        /// <param name="destIndex">Array index of the first destination color channel.</param>
        public virtual void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // The number of source values is the color count times the source channel count. For
            // example, 4 RGB pixels give 12 values. Each byte is scaled to 0..1, so 255 becomes
            // 1.0 and 128 becomes about 0.502.
            int sourceLength = sourceColorCount * this.SourceColorFormat.ColorChannelCount;
            double[] sourceValues = new double[sourceLength];

            for (int i = 0; i < sourceLength; i++)
            {
                // Values are read from sourceIndex onward, so the array must hold at least
                // sourceIndex plus sourceLength bytes.
                sourceValues[i] = sourceColorChannels[sourceIndex + i] / 255.0;
            }

            // transforming
            this.TransformVector(sourceValues, 0, sourceColorCount, destColorChannels, destIndex);
        }


        /// <summary>
        /// Transforms the specified row of 16-bit pixel colors from source color space to destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The 16-bit source pixel color channels.</param>
        /// <param name="sourceIndex">Array index of the first source color channel.</param>
        /// <param name="sourceColorCount">A count of pixel colors in source vector.</param>
        /// <param name="destColorChannels">A destination pixel color channels.</param>
        /// <param name="destIndex">Array index of the first destination color channel.</param>
        public virtual void TransformFrom16bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            int sourceLength = sourceColorCount * this.SourceColorFormat.ColorChannelCount;
            double[] sourceValues = new double[sourceLength];

            // Each 16-bit channel occupies two bytes, so i advances by 2 and i/2 is the channel
            // index. For example, 12 channels read 24 bytes. Byte order and scaling are set by
            // ReadUInt16.
            for (int i = 0; i < sourceLength * 2; i += 2)
            {
                // read the right-order value
                sourceValues[i / 2] = ColorConstants.ReadUInt16(sourceColorChannels[sourceIndex + i], sourceColorChannels[sourceIndex + i + 1]);
            }

            // transforming
            this.TransformVector(sourceValues, 0, sourceColorCount, destColorChannels, destIndex);
        }



        /// <summary>
        /// Transforms the specified row of pixel colors from source color space to 8-bit destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">A source pixel color channels.</param>
        /// <param name="sourceIndex">Array index of the first source color channel.</param>
        /// <param name="sourceColorCount">A count of pixel colors in source vector.</param>
        /// <param name="destColorChannels">The 8-bit destination pixel color channels.</param>
        /// <param name="destIndex">Array index of the first destination color channel.</param>
        public virtual void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            // A temporary double buffer is needed because the destination is bytes. Results are
            // scaled by 255 and rounded, so 0.5 becomes 127.5 before rounding.
            int destLength = sourceColorCount * this.DestColorFormat.ColorChannelCount;
            double[] tempBuffer = new double[destLength];

            // transforming
            this.TransformVector(sourceColorChannels, sourceIndex, sourceColorCount, tempBuffer, 0);

            // convert to 8-bit color channels
            for (int i = 0; i < destLength; i++)
            {
                destColorChannels[destIndex + i] = ColorConstants.RoundToByte(tempBuffer[i] * 255.0);
            }
        }


        /// <summary>
        /// Transforms the specified row of pixel colors from source color space to 16-bit destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">A source pixel color channels.</param>
        /// <param name="sourceIndex">Array index of the first source color channel.</param>
        /// <param name="sourceColorCount">A count of pixel colors in source vector.</param>
        /// <param name="destColorChannels">The 16-bit destination pixel color channels.</param>
        /// <param name="destIndex">Array index of the first destination color channel.</param>
        public virtual void TransformTo16bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            int destLength = sourceColorCount * this.DestColorFormat.ColorChannelCount;
            double[] tempBuffer = new double[destLength];

            // transforming
            this.TransformVector(sourceColorChannels, sourceIndex, sourceColorCount, tempBuffer, 0);

            // convert to 16-bit color channels
            for (int i = 0; i < destLength * 2; i += 2)
            {
                // Each destination channel writes two bytes at destIndex+i and destIndex+i+1, so
                // the destination needs twice destLength bytes from destIndex.
                ColorConstants.ValueToUInt16Bytes(tempBuffer[i / 2], 
                    out destColorChannels[destIndex + i], out destColorChannels[destIndex + i + 1]);
            }
        }



        /// <summary>
        /// Transforms the specified row of 8-bit pixel colors from source color space to 8-bit destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The 8-bit source pixel color channels.</param>
        /// <param name="sourceIndex">Array index of the first source color channel.</param>
        /// <param name="sourceColorCount">A count of pixel colors in source vector.</param>
        /// <param name="destColorChannels">The 8-bit destination pixel color channels.</param>
        /// <param name="destIndex">Array index of the first destination color channel.</param>
        public virtual void Transform8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            // Both buffers are sized from the color count. Source and destination channel counts
            // may differ, for example 3 source channels and 4 destination channels per pixel.
            int sourceLength = sourceColorCount * this.SourceColorFormat.ColorChannelCount;
            double[] sourceValues = new double[sourceLength];

            int destLength = sourceColorCount * this.DestColorFormat.ColorChannelCount;
            double[] tempBuffer = new double[destLength];

            for (int i = 0; i < sourceLength; i++)
                sourceValues[i] = sourceColorChannels[sourceIndex + i] / 255.0;

            // transforming
            this.TransformVector(sourceValues, 0, sourceColorCount, tempBuffer, 0);

            // convert to 8-bit color channels
            for (int i = 0; i < destLength; i++)
            {
                destColorChannels[destIndex + i] = ColorConstants.RoundToByte(tempBuffer[i] * 255.0);
            }
        }


        /// <summary>
        /// Transforms the specified row of 16-bit pixel colors from source color space to 16-bit destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The 16-bit source pixel color channels.</param>
        /// <param name="sourceIndex">Array index of the first source color channel.</param>
        /// <param name="sourceColorCount">A count of pixel colors in source vector.</param>
        /// <param name="destColorChannels">The 16-bit destination pixel color channels.</param>
        /// <param name="destIndex">Array index of the first destination color channel.</param>
        public virtual void Transform16bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            // Input and output both use two bytes per channel, so the byte spans are twice
            // sourceLength and twice destLength.
            int sourceLength = sourceColorCount * this.SourceColorFormat.ColorChannelCount;
            double[] sourceValues = new double[sourceLength];

            int destLength = sourceColorCount * this.DestColorFormat.ColorChannelCount;
            double[] tempBuffer = new double[destLength];

            for (int i = 0; i < sourceLength * 2; i += 2)
            {
                // read the right-order value
                sourceValues[i / 2] = ColorConstants.ReadUInt16(sourceColorChannels[sourceIndex + i], sourceColorChannels[sourceIndex + i + 1]);
            }

            // transforming
            this.TransformVector(sourceValues, 0, sourceColorCount, tempBuffer, 0);

            // convert to 16-bit color channels
            for (int i = 0; i < destLength * 2; i += 2)
            {
                ColorConstants.ValueToUInt16Bytes(tempBuffer[i / 2], out destColorChannels[destIndex + i], out destColorChannels[destIndex + i + 1]);
            }
        }



        /// <summary>
        /// Determines whether the specified transform is inverse transform of this transform.
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <returns>
        /// <b>True</b> if the specified transform is inverse transform of this transform; otherwise, <b>false</b>.
        /// </returns>
        /// <remarks>By default, this method returns <b>false</b>.</remarks>
        public virtual bool IsInverseTransform(ColorTransform transform)
        {
            return false;
        }


        /// <summary>
        /// Determines whether this transform is identity.
        /// </summary>
        /// <returns>
        /// <b>True</b> if this transform is identity; otherwise, <b>false</b>.
        /// </returns>
        /// <remarks>By default, this method returns <b>false</b>.</remarks>
        public virtual bool IsIdentity()
        {
            return false;
        }


        /// <summary>
        /// Creates an optimized transform for specified transform.
        /// Transform optimization allow transforms optimization in a transform chain.
        /// </summary>
        /// <param name="transform">The transform.</param>
        /// <returns>
        /// A transform created after optimization of a transform chain; or <b>null</b> if the optimization was not created.
        /// </returns>
        public virtual ColorTransform CreateOptimizedWith(ColorTransform transform)
        {
            // if current and specified transforms are inverse transforms
            if (this.IsInverseTransform(transform))
            {
                // create identity transform
                return new IdentityColorTransform(SourceColorFormat);
            }
            
            // if specified transform is identity transform
            if (transform.IsIdentity() && transform.SourceColorFormat.Equals(DestColorFormat))
            {
                // return current transform
                return this;
            }

            // Null means the pair cannot be merged and both transforms must be kept.
            return null;
        }


        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            string srcStr = SourceColorFormat.ColorSpace.ToString();
            // For Unknown spaces the channel count is appended, giving text such as "Unknown3", so
            // transforms with different channel counts can be told apart.
            if (SourceColorFormat.ColorSpace == ColorSpaceType.Unknown)
            {
                srcStr += SourceColorFormat.ColorChannelCount.ToString();
            }

            string dstStr = DestColorFormat.ColorSpace.ToString();
            if (DestColorFormat.ColorSpace == ColorSpaceType.Unknown)
            {
                dstStr += DestColorFormat.ColorChannelCount.ToString();
            }

            return string.Format("{0} to {1} ({2})", srcStr, dstStr, Description);
        }
        #endregion

    }
}
