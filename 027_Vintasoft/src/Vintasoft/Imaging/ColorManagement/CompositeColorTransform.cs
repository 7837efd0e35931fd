using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Vintasoft.Imaging.ImageColors;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Performs color conversion from source to target color space using 
    /// several <see cref="ColorTransform"/> objects.
    /// </summary>
    /// <include file='IncludeColorManagement.xml' path='ColorManagement/CompositeColorTransform/CompositeColorTransform[@name="class"]/*' />
    public class CompositeColorTransform : ColorTransform, IEnumerable<ColorTransform>
    {

        #region Fields

        /// <summary>
        /// Indicates that composite color transformation has custom description.
        /// </summary>
        bool isCustomDescription = false;

        /// <summary>
        /// An array of chain color transformations.
        /// </summary>
        ColorTransform[] transforms;

        /// <summary>
        /// The maximum number of color channels of all chain color transformations.
        /// </summary>
        int maxNubmerOfChannels;
        #endregion



        #region Constructors
        /// <overloads>
        /// Initializes a new instance of the <see cref="CompositeColorTransform"/> class.
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeColorTransform"/> class.
        /// </summary>
        /// <param name="sourceColorFormat">The source color space format.</param>
        /// <param name="destColorFormat">The destination color space format.</param>
        /// <param name="transforms">The color transformations.</param>
        /// <remarks>
        /// The format of destination color space of <i>N</i>-th  color transformation
        /// must be same as format of source color space of <i>(N+1)</i>-th  color transformation.
        /// </remarks>
        protected CompositeColorTransform(string description, ColorTransform[] transforms, ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat)
            : base((description == null ? VintasoftResourcesColorManagement.Resources.CompositeColorTransformDescription : description),
            sourceColorFormat, destColorFormat)
        {
            // The array is kept by reference and not copied, so changing it after construction
            // also changes this chain. It must not be empty, because transforms[0] is read next.
            this.transforms = transforms;

            // get the maximum number of color channels of all chain color transformations
            this.maxNubmerOfChannels = Math.Max(transforms[0].SourceColorFormat.ColorChannelCount, transforms[0].DestColorFormat.ColorChannelCount);
            for (int i = 1; i < transforms.Length; i++)
            {
                ColorTransform prevPalette = transforms[i - 1];
                ColorTransform palette = transforms[i];
                // Adjacent steps must agree on channel count, because each step writes into a
                // buffer that the next step reads with its own stride.
                if (prevPalette.DestColorFormat.ColorChannelCount != palette.SourceColorFormat.ColorChannelCount)
                    throw new InvalidOperationException(
                        String.Format(VintasoftResourcesColorManagement.Resources.CreateColorTransformWithIncorrectColorChannelCount, prevPalette, palette));

                if (!prevPalette.DestColorFormat.ColorChannelsOrder.Equals(palette.SourceColorFormat.ColorChannelsOrder))
                    throw new InvalidOperationException(
                        String.Format(VintasoftResourcesColorManagement.Resources.CreateColorTransformWithIncorrectColorChannelOrder, prevPalette, palette));

                // Every temporary buffer is sized from this maximum, so each intermediate step has
                // room for its widest color.
                if (this.maxNubmerOfChannels < palette.DestColorFormat.ColorChannelCount)
                    this.maxNubmerOfChannels = palette.DestColorFormat.ColorChannelCount;

            }

            // if description was specified
            this.isCustomDescription = description != null;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeColorTransform"/> class.
        /// </summary>
        /// <param name="description">The description of color transform.</param>
        /// <param name="transforms">The color transformations.</param>
        internal CompositeColorTransform(string description, ColorTransform[] transforms)
            : this(description, transforms, transforms[0].SourceColorFormat, transforms[transforms.Length - 1].DestColorFormat)
        {
        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicates whether this instance is a read only instance that can be shared by multiple threads.
        /// </summary>
        /// <include file='IncludeColorManagement.xml' path='ColorManagement/CompositeColorTransform/IsThreadSafe/*' />
        public override bool IsThreadSafe
        {
            get
            {
                for (int i = 0; i < this.transforms.Length; i++)
                {
                    if (!this.transforms[i].IsThreadSafe)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicates that color transform can use same buffer for source color channels <see cref="ColorSpaceFormat.IsSingleChannelSameAsColor"/> and destinations channels of transformed color.
        /// </summary>
        /// <value>
        /// <b>True</b> if it is possible to use same buffer for source color channels <see cref="ColorSpaceFormat.IsSingleChannelSameAsColor"/> and destination channels of transformed color; otherwise, <b>false</b>.
        /// </value>
        public override bool CanUseSameBufferForSourceAndDestChannels
        {
            get
            {
                // When the channel count changes, an in-place transform would either overwrite
                // source data it has not read yet or write past it.
                if (SourceColorFormat.ColorChannelCount != DestColorFormat.ColorChannelCount)
                    return false;

                // Chains of two or more steps write through separate temporary buffers, so the
                // caller's source and destination can be the same array.
                if (Transforms.Length > 1)
                    return true;

                return Transforms[0].CanUseSameBufferForSourceAndDestChannels;
            }
        }

        /// <summary>
        /// Gets the chain of color transformations.
        /// </summary>
        protected ColorTransform[] Transforms
        {
            get
            {
                return transforms;
            }
        }

        /// <summary>
        /// Gets the maximum number of color channels among all chain color transformations.
        /// </summary>
        protected int MaxNubmerOfChannels
        {
            get
            {
                return this.maxNubmerOfChannels;
            }
        }
        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Transforms the color channels from source color space to destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The color channels in source color space.</param>
        /// <param name="sourceIndex">The zero-based index in <paramref name="sourceColorChannels"/>, at which color channels reading begins.</param>
        /// <param name="sourceColorCount">The number of color that are must be read.</param>
        /// <param name="destColorChannels">The color channels in destination color space.</param>
        /// <param name="destIndex">The zero-based index in <paramref name="destColorChannels"/>, at which color channels writing begins.</param>
        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // if chain of color transforms has only one color transform
            if (transforms.Length == 1)
            {
                transforms[0].TransformVector(sourceColorChannels, sourceIndex, sourceColorCount, destColorChannels, destIndex);
            }
            else
            {
                // A new buffer is allocated on every call instead of being shared, so the instance
                // holds no state while a transform runs. This is what allows IsThreadSafe to
                // depend only on the steps.
                double[] tmp = new double[sourceColorCount * this.maxNubmerOfChannels];

                // if chain of color transforms has only two color transforms
                if (transforms.Length == 2)
                {
                    transforms[0].TransformVector(sourceColorChannels, sourceIndex, sourceColorCount, tmp, 0);
                    transforms[1].TransformVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }


                // Two buffers are needed because each middle step reads one buffer and writes the
                // other; no step reads and writes the same array.
                double[] tmp2 = new double[sourceColorCount * this.maxNubmerOfChannels];

                // a first color transformation
                transforms[0].TransformVector(sourceColorChannels, sourceIndex, sourceColorCount, tmp, 0);

                // all color transforms, exept first and last
                for (int i = 0; i < (transforms.Length - 2) / 2; i++)
                {
                    transforms[i * 2 + 1].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);
                    transforms[i * 2 + 2].TransformVector(tmp2, 0, sourceColorCount, tmp, 0);
                }

                // a last color transformation
                if ((transforms.Length & 1) == 0)
                {

                    transforms[transforms.Length - 1].TransformVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                }
                else
                {
                    transforms[transforms.Length - 2].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);
                    transforms[transforms.Length - 1].TransformVector(tmp2, 0, sourceColorCount, destColorChannels, destIndex);
                }
            }
        }


        /// <summary>
        /// Transforms the 8-bit color channels from source color space to destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The color channels (color component has 1 byte range) in source color space.</param>
        /// <param name="sourceIndex">The zero-based index in <paramref name="sourceColorChannels"/>, at which color channels reading begins.</param>
        /// <param name="sourceColorCount">The number of color that are must be read.</param>
        /// <param name="destColorChannels">The converted color channels.</param>
        /// <param name="destIndex">The zero-based index in <paramref name="destColorChannels"/>, at which color channels writing begins.</param>
        public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount,
            double[] destColorChannels, int destIndex)
        {
            // if chain of color transforms has only one color transform
            if (transforms.Length == 1)
            {
                transforms[0].TransformFrom8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, destColorChannels, destIndex);
                return;
            }

            // A leading channel-order converter keeps data in 8-bit bytes, so the second step
            // reads bytes and not doubles.
            if (transforms[0] is ChannelsOrderConverterTransform)
            {
                byte[] tmpByte = new byte[sourceColorCount * this.maxNubmerOfChannels];

                // if chain of color transforms has only two color transforms
                if (transforms.Length == 2)
                {
                    transforms[0].Transform8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                    transforms[1].TransformFrom8bitVector(tmpByte, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }
                // if chain of color transforms has three color transforms
                if (transforms.Length == 3)
                {
                    double[] tmpByte64 = new double[sourceColorCount * this.maxNubmerOfChannels];

                    transforms[0].Transform8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                    transforms[1].TransformFrom8bitVector(tmpByte, 0, sourceColorCount, tmpByte64, 0);
                    transforms[2].TransformVector(tmpByte64, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }


                double[] tmp = new double[sourceColorCount * this.maxNubmerOfChannels];
                double[] tmp2 = new double[sourceColorCount * this.maxNubmerOfChannels];

                transforms[0].Transform8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                transforms[1].TransformFrom8bitVector(tmpByte, 0, sourceColorCount, tmp, 0);
                transforms[2].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);

                // The loop starts at 1 because steps 0 through 2 have already run, and each pass
                // runs steps 2i+1 and 2i+2, picking up from step 3.
                for (int i = 1; i < (Transforms.Length - 2) / 2; i++)
                {
                    transforms[i * 2 + 1].TransformVector(tmp2, 0, sourceColorCount, tmp, 0);
                    transforms[i * 2 + 2].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);
                }

                if ((transforms.Length & 1) == 0)
                {
                    transforms[Transforms.Length - 1].TransformVector(tmp2, 0, sourceColorCount, destColorChannels, destIndex);
                }
                else
                {
                    transforms[Transforms.Length - 2].TransformVector(tmp2, 0, sourceColorCount, tmp, 0);
                    transforms[Transforms.Length - 1].TransformVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                }
            }
            else
            {
                double[] tmpByte64 = new double[sourceColorCount * this.maxNubmerOfChannels];

                // if chain of color transforms has only two color transforms
                if (transforms.Length == 2)
                {
                    transforms[0].TransformFrom8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte64, 0);
                    transforms[1].TransformVector(tmpByte64, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }

                double[] tmp = new double[sourceColorCount * this.maxNubmerOfChannels];

                transforms[0].TransformFrom8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte64, 0);

                for (int i = 0; i < (transforms.Length - 2) / 2; i++)
                {
                    transforms[i * 2 + 1].TransformVector(tmpByte64, 0, sourceColorCount, tmp, 0);
                    transforms[i * 2 + 2].TransformVector(tmp, 0, sourceColorCount, tmpByte64, 0);
                }

                if ((transforms.Length & 1) == 0)
                {
                    transforms[transforms.Length - 1].TransformVector(tmpByte64, 0, sourceColorCount, destColorChannels, destIndex);
                }
                else
                {
                    transforms[transforms.Length - 2].TransformVector(tmpByte64, 0, sourceColorCount, tmp, 0);
                    transforms[transforms.Length - 1].TransformVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                }
            }
        }


        /// <summary>
        /// Transforms the 16-bit color channels from source color space to destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The color channels (color component has 2 bytes range) in source color space.</param>
        /// <param name="sourceIndex">The zero-based index in <paramref name="sourceColorChannels"/>, at which color channels reading begins.</param>
        /// <param name="sourceColorCount">The number of color that are must be read.</param>
        /// <param name="destColorChannels">The converted color channels.</param>
        /// <param name="destIndex">The zero-based index in <paramref name="destColorChannels"/>, at which color channels writing begins.</param>
        public override void TransformFrom16bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount,
            double[] destColorChannels, int destIndex)
        {
            // if chain of color transforms has only one color transform
            if (transforms.Length == 1)
            {
                transforms[0].TransformFrom16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, destColorChannels, destIndex);
                return;
            }


            if (transforms[0] is ChannelsOrderConverterTransform)
            {

                // The byte buffer is twice as large because each 16-bit channel takes two bytes.
                byte[] tmpByte = new byte[sourceColorCount * this.maxNubmerOfChannels * 2];

                // if chain of color transforms has only two color transforms
                if (transforms.Length == 2)
                {
                    transforms[0].Transform16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                    transforms[1].TransformFrom16bitVector(tmpByte, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }
                // if chain of color transforms has three color transforms
                if (transforms.Length == 3)
                {
                    double[] tmpByte64 = new double[sourceColorCount * this.maxNubmerOfChannels];

                    transforms[0].Transform16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                    transforms[1].TransformFrom16bitVector(tmpByte, 0, sourceColorCount, tmpByte64, 0);
                    transforms[2].TransformVector(tmpByte64, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }


                double[] tmp = new double[sourceColorCount * this.maxNubmerOfChannels];
                double[] tmp2 = new double[sourceColorCount * this.maxNubmerOfChannels];

                transforms[0].Transform16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                transforms[1].TransformFrom16bitVector(tmpByte, 0, sourceColorCount, tmp, 0);
                transforms[2].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);

                // The loop starts at 1 because steps 0 through 2 were already applied above.
                for (int i = 1; i < (Transforms.Length - 2) / 2; i++)
                {
                    transforms[i * 2 + 1].TransformVector(tmp2, 0, sourceColorCount, tmp, 0);
                    transforms[i * 2 + 2].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);
                }

                if ((transforms.Length & 1) == 0)
                {
                    transforms[Transforms.Length - 1].TransformVector(tmp2, 0, sourceColorCount, destColorChannels, destIndex);
                }
                else
                {
                    transforms[Transforms.Length - 2].TransformVector(tmp2, 0, sourceColorCount, tmp, 0);
                    transforms[Transforms.Length - 1].TransformVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                }
            }
            else
            {
                double[] tmpByte64 = new double[sourceColorCount * this.maxNubmerOfChannels];

                // if chain of color transforms has only two color transforms
                if (transforms.Length == 2)
                {
                    transforms[0].TransformFrom16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte64, 0);
                    transforms[1].TransformVector(tmpByte64, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }

                double[] tmp = new double[sourceColorCount * this.maxNubmerOfChannels];

                transforms[0].TransformFrom16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte64, 0);

                for (int i = 0; i < (transforms.Length - 2) / 2; i++)
                {
                    transforms[i * 2 + 1].TransformVector(tmpByte64, 0, sourceColorCount, tmp, 0);
                    transforms[i * 2 + 2].TransformVector(tmp, 0, sourceColorCount, tmpByte64, 0);
                }

                if ((transforms.Length & 1) == 0)
                {
                    transforms[transforms.Length - 1].TransformVector(tmpByte64, 0, sourceColorCount, destColorChannels, destIndex);
                }
                else
                {
                    transforms[transforms.Length - 2].TransformVector(tmpByte64, 0, sourceColorCount, tmp, 0);
                    transforms[transforms.Length - 1].TransformVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                }
            }
        }


        /// <summary>
        /// Transforms the color channels from source color space to 8-bit color channels of destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The color channels in source color space.</param>
        /// <param name="sourceIndex">The zero-based index in <paramref name="sourceColorChannels"/>, at which color channels reading begins.</param>
        /// <param name="sourceColorCount">The number of color that are must be read.</param>
        /// <param name="destColorChannels">The converted 8-bit color channels (color component has 1 byte range).</param>
        /// <param name="destIndex">The zero-based index in <paramref name="destColorChannels"/>, at which color channels writing begins.</param>
        public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount,
            byte[] destColorChannels, int destIndex)
        {
            // if chain of color transforms has only one color transform
            if (transforms.Length == 1)
            {
                transforms[0].TransformTo8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, destColorChannels, destIndex);
                return;
            }


            double[] tmp = new double[sourceColorCount * this.maxNubmerOfChannels];

            // if chain of color transforms has only two color transforms
            if (transforms.Length == 2)
            {
                transforms[0].TransformVector(sourceColorChannels, sourceIndex, sourceColorCount, tmp, 0);
                transforms[1].TransformTo8bitVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                return;
            }
            double[] tmp2 = new double[sourceColorCount * this.maxNubmerOfChannels];

            transforms[0].TransformVector(sourceColorChannels, sourceIndex, sourceColorCount, tmp, 0);

            for (int i = 0; i < (transforms.Length - 2) / 2; i++)
            {
                transforms[i * 2 + 1].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);
                transforms[i * 2 + 2].TransformVector(tmp2, 0, sourceColorCount, tmp, 0);
            }

            // The last step must be the one that writes bytes, so the even/odd split decides which
            // double buffer feeds it.
            if ((transforms.Length & 1) == 0)
            {
                transforms[transforms.Length - 1].TransformTo8bitVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
            }
            else
            {
                transforms[transforms.Length - 2].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);
                transforms[transforms.Length - 1].TransformTo8bitVector(tmp2, 0, sourceColorCount, destColorChannels, destIndex);
            }
        }


        /// <summary>
        /// Transforms the color channels from source color space to 16-bit color channels of destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The color channels in source color space.</param>
        /// <param name="sourceIndex">The zero-based index in <paramref name="sourceColorChannels"/>, at which color channels reading begins.</param>
        /// <param name="sourceColorCount">The number of color that are must be read.</param>
        /// <param name="destColorChannels">The converted 16-bit color channels (color component has 2 bytes range).</param>
        /// <param name="destIndex">The zero-based index in <paramref name="destColorChannels"/>, at which color channels writing begins.</param>
        public override void TransformTo16bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount,
            byte[] destColorChannels, int destIndex)
        {
            // if chain of color transforms has only one color transform
            if (transforms.Length == 1)
            {
                transforms[0].TransformTo16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, destColorChannels, destIndex);
                return;
            }


            double[] tmp = new double[sourceColorCount * this.maxNubmerOfChannels];

            // if chain of color transforms has only two color transforms
            if (transforms.Length == 2)
            {
                transforms[0].TransformVector(sourceColorChannels, sourceIndex, sourceColorCount, tmp, 0);
                transforms[1].TransformTo16bitVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                return;
            }
            double[] tmp2 = new double[sourceColorCount * this.maxNubmerOfChannels];

            transforms[0].TransformVector(sourceColorChannels, sourceIndex, sourceColorCount, tmp, 0);

            for (int i = 0; i < (transforms.Length - 2) / 2; i++)
            {
                transforms[i * 2 + 1].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);
                transforms[i * 2 + 2].TransformVector(tmp2, 0, sourceColorCount, tmp, 0);
            }

            if ((transforms.Length & 1) == 0)
            {
                transforms[transforms.Length - 1].TransformTo16bitVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
            }
            else
            {
                transforms[transforms.Length - 2].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);
                transforms[transforms.Length - 1].TransformTo16bitVector(tmp2, 0, sourceColorCount, destColorChannels, destIndex);
            }
        }


        /// <summary>
        /// Transforms the 8-bit color channels from source color space to 8-bit color channels of destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The 8-bit color channels (color component has 1 byte range) in source color space.</param>
        /// <param name="sourceIndex">The zero-based index in <paramref name="sourceColorChannels"/>, at which color channels reading begins.</param>
        /// <param name="sourceColorCount">The number of color that are must be read.</param>
        /// <param name="destColorChannels">The converted 8-bit color channels (color component has 1 byte range).</param>
        /// <param name="destIndex">The zero-based index in <paramref name="destColorChannels"/>, at which color channels writing begins.</param>
        public override void Transform8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount,
            byte[] destColorChannels, int destIndex)
        {
            // if chain of color transforms has only one color transform
            if (transforms.Length == 1)
            {
                transforms[0].Transform8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, destColorChannels, destIndex);
                return;
            }

            if (transforms[0] is ChannelsOrderConverterTransform)
            {
                byte[] tmpByte = new byte[sourceColorCount * this.maxNubmerOfChannels];

                // if chain of color transforms has only two color transforms
                if (transforms.Length == 2)
                {
                    transforms[0].Transform8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                    transforms[1].Transform8bitVector(tmpByte, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }
                // if chain of color transforms has three color transforms
                if (transforms.Length == 3)
                {
                    double[] tmpByte64 = new double[sourceColorCount * this.maxNubmerOfChannels];
                    transforms[0].Transform8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                    transforms[1].TransformFrom8bitVector(tmpByte, 0, sourceColorCount, tmpByte64, 0);
                    transforms[2].TransformTo8bitVector(tmpByte64, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }


                double[] tmp = new double[sourceColorCount * this.maxNubmerOfChannels];
                double[] tmp2 = new double[sourceColorCount * this.maxNubmerOfChannels];

                transforms[0].Transform8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                transforms[1].TransformFrom8bitVector(tmpByte, 0, sourceColorCount, tmp, 0);
                transforms[2].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);

                // Steps 0 through 2 already ran before this loop, so the pairing continues from
                // step 3.
                for (int i = 1; i < (Transforms.Length - 2) / 2; i++)
                {
                    transforms[i * 2 + 1].TransformVector(tmp2, 0, sourceColorCount, tmp, 0);
                    transforms[i * 2 + 2].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);
                }

                if ((transforms.Length & 1) == 0)
                {
                    transforms[Transforms.Length - 1].TransformTo8bitVector(tmp2, 0, sourceColorCount, destColorChannels, destIndex);
                }
                else
                {
                    transforms[Transforms.Length - 2].TransformVector(tmp2, 0, sourceColorCount, tmp, 0);
                    transforms[Transforms.Length - 1].TransformTo8bitVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                }
            }
            else
            {
                double[] tmp64 = new double[sourceColorCount * this.maxNubmerOfChannels];

                // if chain of color transforms has only two color transforms
                if (transforms.Length == 2)
                {
                    transforms[0].TransformFrom8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmp64, 0);
                    transforms[1].TransformTo8bitVector(tmp64, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }

                double[] tmp = new double[sourceColorCount * this.maxNubmerOfChannels];

                transforms[0].TransformFrom8bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmp64, 0);

                for (int i = 0; i < (transforms.Length - 2) / 2; i++)
                {
                    transforms[i * 2 + 1].TransformVector(tmp64, 0, sourceColorCount, tmp, 0);
                    transforms[i * 2 + 2].TransformVector(tmp, 0, sourceColorCount, tmp64, 0);
                }

                if ((transforms.Length & 1) == 0)
                {
                    transforms[transforms.Length - 1].TransformTo8bitVector(tmp64, 0, sourceColorCount, destColorChannels, destIndex);
                }
                else
                {
                    transforms[transforms.Length - 2].TransformVector(tmp64, 0, sourceColorCount, tmp, 0);
                    transforms[transforms.Length - 1].TransformTo8bitVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                }
            }
        }


        /// <summary>
        /// Transforms the 16-bit color channels from source color space to 16-bit color channels of destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">The 16-bit color channels (color component has 2 bytes range) in source color space.</param>
        /// <param name="sourceIndex">The zero-based index in <paramref name="sourceColorChannels"/>, at which color channels reading begins.</param>
        /// <param name="sourceColorCount">The number of color that are must be read.</param>
        /// <param name="destColorChannels">The converted 16-bit color channels  (color component has 2 bytes range).</param>
        /// <param name="destIndex">The zero-based index in <paramref name="destColorChannels"/>, at which color channels writing begins.</param>
        public override void Transform16bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount,
            byte[] destColorChannels, int destIndex)
        {
            // if chain of color transforms has only one color transform
            if (transforms.Length == 1)
            {
                transforms[0].Transform16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, destColorChannels, destIndex);
                return;
            }


            if (transforms[0] is ChannelsOrderConverterTransform)
            {
                // Two bytes per 16-bit channel.
                byte[] tmpByte = new byte[sourceColorCount * this.maxNubmerOfChannels * 2];

                // if chain of color transforms has only two color transforms
                if (transforms.Length == 2)
                {
                    transforms[0].Transform16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                    transforms[1].Transform16bitVector(tmpByte, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }
                // if chain of color transforms has three color transforms
                if (transforms.Length == 3)
                {
                    double[] tmpByte64 = new double[sourceColorCount * this.maxNubmerOfChannels];
                    transforms[0].Transform16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                    transforms[1].TransformFrom16bitVector(tmpByte, 0, sourceColorCount, tmpByte64, 0);
                    transforms[2].TransformTo16bitVector(tmpByte64, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }


                double[] tmp = new double[sourceColorCount * this.maxNubmerOfChannels];
                double[] tmp2 = new double[sourceColorCount * this.maxNubmerOfChannels];

                transforms[0].Transform16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmpByte, 0);
                transforms[1].TransformFrom16bitVector(tmpByte, 0, sourceColorCount, tmp, 0);
                transforms[2].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);

                for (int i = 1; i < (Transforms.Length - 2) / 2; i++)
                {
                    transforms[i * 2 + 1].TransformVector(tmp2, 0, sourceColorCount, tmp, 0);
                    transforms[i * 2 + 2].TransformVector(tmp, 0, sourceColorCount, tmp2, 0);
                }

                if ((transforms.Length & 1) == 0)
                {
                    transforms[Transforms.Length - 1].TransformTo16bitVector(tmp2, 0, sourceColorCount, destColorChannels, destIndex);
                }
                else
                {
                    transforms[Transforms.Length - 2].TransformVector(tmp2, 0, sourceColorCount, tmp, 0);
                    transforms[Transforms.Length - 1].TransformTo16bitVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                }
            }
            else
            {
                double[] tmp64 = new double[sourceColorCount * this.maxNubmerOfChannels];

                // if chain of color transforms has only two color transforms
                if (transforms.Length == 2)
                {
                    transforms[0].TransformFrom16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmp64, 0);
                    transforms[1].TransformTo16bitVector(tmp64, 0, sourceColorCount, destColorChannels, destIndex);
                    return;
                }

                double[] tmp = new double[sourceColorCount * this.maxNubmerOfChannels];

                transforms[0].TransformFrom16bitVector(sourceColorChannels, sourceIndex, sourceColorCount, tmp64, 0);

                for (int i = 0; i < (transforms.Length - 2) / 2; i++)
                {
                    transforms[i * 2 + 1].TransformVector(tmp64, 0, sourceColorCount, tmp, 0);
                    transforms[i * 2 + 2].TransformVector(tmp, 0, sourceColorCount, tmp64, 0);
                }

                if ((transforms.Length & 1) == 0)
                {
                    transforms[transforms.Length - 1].TransformTo16bitVector(tmp64, 0, sourceColorCount, destColorChannels, destIndex);
                }
                else
                {
                    transforms[transforms.Length - 2].TransformVector(tmp64, 0, sourceColorCount, tmp, 0);
                    transforms[transforms.Length - 1].TransformTo16bitVector(tmp, 0, sourceColorCount, destColorChannels, destIndex);
                }
            }
        }


        /// <summary>
        /// Returns the full name for this instance.
        /// </summary>
        /// <returns>
        /// The full name for this instance.
        /// </returns>
        public override string ToString()
        {
            // A custom description takes priority over the generated chain text.
            if (isCustomDescription)
                return base.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(String.Format("[{0}]", transforms[0]));

            for (int i = 1; i < transforms.Length; i++)
                sb.Append(String.Format(" -> [{0}]", transforms[i]));

            return sb.ToString();
        }
        #endregion




        #region INTERNAL

        /// <summary>
        /// Checks if color transformations from <paramref name="transforms"/> array has correct source and destination color space.
        /// </summary>
        /// <param name="transforms">The array of color transformations.</param>
        internal static void ValidateColorSpaces(ColorTransform[] transforms)
        {
            for (int i = 1; i < transforms.Length; i++)
            {
                ColorTransform prevPalette = transforms[i - 1];
                ColorTransform palette = transforms[i];
                if (prevPalette.DestColorFormat.ColorSpace != palette.SourceColorFormat.ColorSpace)
                {
                    // A mismatch is allowed when either side's color space is Undefined, so
                    // generic steps can sit between typed ones.
                    if (prevPalette.DestColorFormat.ColorSpace != (byte)ColorSpaceType.Undefined &&
                        palette.SourceColorFormat.ColorSpace != (byte)ColorSpaceType.Undefined)
                    {
                        throw new InvalidOperationException(
                           String.Format(VintasoftResourcesColorManagement.Resources.CreateColorTransformWithIncorrectColorSpace, prevPalette, palette));
                    }
                }
            }
        }
        #endregion



        #region IEnumerable<ColorTransform>

        /// <summary>
        /// Returns enumerator that iterates through the <see cref="Transforms"/>.
        /// </summary>
        IEnumerator<ColorTransform> IEnumerable<ColorTransform>.GetEnumerator()
        {
            return ((IEnumerable<ColorTransform>)transforms).GetEnumerator();
        }

        /// <summary>
        /// Returns enumerator that iterates through the <see cref="Transforms"/>.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return transforms.GetEnumerator();
        }
        #endregion
        #endregion

    }
}
