using System;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Represents composite color transform, which faster than composite color transform
    /// in the case, when transforms sequentially call each other,
    /// beside color managed color transforms.
    /// </summary>
    public sealed class FastCompositeColorTransform : CompositeColorTransform
    {
        #region Fields

        /// <summary>
        /// Byte scratch buffer used only when the first transform is a
        /// ChannelsOrderConverterTransform. It holds the reordered source channels so the caller's
        /// array is never written.
        /// </summary>
        byte[] buff;
        int buffBytesSize;

        /// <summary>
        /// The two double buffers are used in turns: each step reads one and writes the other, so
        /// no transform's input and output are the same array.
        /// </summary>
        double[] tmpArray;
        double[] tmpArray2;
        /// <summary>
        /// Number of elements allocated in each of tmpArray and tmpArray2. Both are always
        /// reallocated together, so one size covers both.
        /// </summary>
        int tmpArraySize;

        #endregion



        #region Constructors

        internal FastCompositeColorTransform(
            string description,
            ColorTransform[] transforms,
            ColorSpaceFormat sourceColorFormat,
            ColorSpaceFormat destColorFormat)
            : base(description, transforms, sourceColorFormat, destColorFormat)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Not thread-safe because every call writes the same instance buffers (tmpArray,
        /// tmpArray2, buff). Concurrent calls on one instance would overwrite each other's
        /// intermediate results.
        /// </summary>
        public override bool IsThreadSafe
        {
            get
            {
                return false;
            }
        }

        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Transforms the vector of source color channels
        /// into vector of destination color channels.
        /// </summary>
        /// <param name="sourceColorChannels">Values of source color channels.</param>
        /// <param name="sourceIndex">Index in the vector of source color channels.</param>
        /// <param name="sourceColorCount">The number of colors in the source color channels vector.</param>
        /// <param name="destColorChannels">Values of destination color channels.</param>
        /// <param name="destIndex">Index in the vector of destination color channels.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="sourceColorChannels"/> is a null reference. -or-
        /// The <paramref name="destColorChannels"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>The <paramref name="sourceIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="destIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="sourceColorCount"/> less or equal to 0.</para>
        /// <para>-or-</para>
        /// <para>The index of last source color in the vector of source color channels is greater or equal to the
        /// length of <paramref name="sourceColorChannels"/> vector.</para>
        /// <para>-or-</para>
        /// <para>The index of last destination color in the vector of destination color channels is greater or equal to the
        /// length of <paramref name="destColorChannels"/> vector.</para>
        /// </exception>
        public override void TransformVector(
            double[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            double[] destColorChannels,
            int destIndex)
        {
            // Buffers are sized for the widest channel count any step may produce, so every
            // intermediate step fits. For example, 100 colors with a maximum of 4 channels needs
            // 400 doubles in each buffer.
            Prepare(sourceColorCount * MaxNubmerOfChannels);

            // The first step reads the caller's array at sourceIndex. Every later step reads a
            // scratch buffer from index 0.
            Transforms[0].TransformVector(
                sourceColorChannels, sourceIndex,
                sourceColorCount,
                tmpArray, 0);

            // Each pass runs two transforms, tmpArray -> tmpArray2 -> tmpArray, so the data is
            // back in tmpArray when the pass ends. Length 4 runs one pass (transforms 1 and 2).
            // Length 2 or 3 runs none.
            for (int i = 0; i < (Transforms.Length - 2) / 2; i++)
            {
                Transforms[2 * i + 1].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                Transforms[2 * i + 2].TransformVector(tmpArray2, 0, sourceColorCount, tmpArray, 0);
            }

            // With an even count, only the last transform remains and it reads tmpArray. With an
            // odd count, two remain, and the second-to-last goes through tmpArray2. For example,
            // length 2 runs transform 1 straight into dest, and length 3 runs transform 1 into
            // tmpArray2 and transform 2 into dest.
            if ((Transforms.Length & 1) == 0)
            {
                Transforms[Transforms.Length - 1].TransformVector(tmpArray, 0, sourceColorCount,
                    destColorChannels, destIndex);
            }
            else
            {
                Transforms[Transforms.Length - 2].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                Transforms[Transforms.Length - 1].TransformVector(tmpArray2, 0, sourceColorCount,
                    destColorChannels, destIndex);
            }
        }

        /// <summary>
        /// Transforms the vector of 8-bit source color channels
        /// into vector of double-precision destination color channels.
        /// </summary>
        /// <param name="sourceColorChannels">Values of source color channels.</param>
        /// <param name="sourceIndex">Index in the vector of source color channels.</param>
        /// <param name="sourceColorCount">The number of colors in the source color channels vector.</param>
        /// <param name="destColorChannels">Values of destination color channels.</param>
        /// <param name="destIndex">Index in the vector of destination color channels.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="sourceColorChannels"/> is a null reference. -or-
        /// The <paramref name="destColorChannels"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>The <paramref name="sourceIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="destIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="sourceColorCount"/> less or equal to 0.</para>
        /// <para>-or-</para>
        /// <para>The index of last source color in the vector of source color channels is greater or equal to the
        /// length of <paramref name="sourceColorChannels"/> vector.</para>
        /// <para>-or-</para>
        /// <para>The index of last destination color in the vector of destination color channels is greater or equal to the
        /// length of <paramref name="destColorChannels"/> vector.</para>
        /// </exception>
        public override void TransformFrom8bitVector(
            byte[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            double[] destColorChannels,
            int destIndex)
        {
            // Double buffers are sized per color times the maximum channel count; see
            // TransformVector.
            Prepare(sourceColorCount * MaxNubmerOfChannels);

            // A leading channel-order converter works on raw bytes, so it runs byte-to-byte into
            // buff. Transform 1 then does the byte-to-double conversion instead of transform 0.
            bool isChannelsOrderConvert = Transforms[0] is ChannelsOrderConverterTransform;
            if (isChannelsOrderConvert)
            {
                // Channels are one byte each here, so buff needs one byte per channel slot.
                PrepareBytes(sourceColorCount * MaxNubmerOfChannels);
                Transforms[0].Transform8bitVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    buff, 0);

                // Lengths 2 and 3 are handled directly because the general path below always uses
                // transforms 1 and 2 before its loop.
                if (Transforms.Length == 2)
                {
                    Transforms[1].TransformFrom8bitVector(buff,
                        0,
                        sourceColorCount,
                        destColorChannels, destIndex);
                }
                else if (Transforms.Length == 3)
                {
                    // Transform 1 writes to tmpArray2 so transform 2 can write to tmpArray. After
                    // that the layout matches the state the shared loop expects.
                    Transforms[1].TransformFrom8bitVector(buff,
                        0,
                        sourceColorCount,
                        tmpArray2, 0);

                    Transforms[2].TransformVector(
                        tmpArray2, 0,
                        sourceColorCount,
                        destColorChannels, destIndex);
                }
                else
                {
                    Transforms[1].TransformFrom8bitVector(buff,
                        0,
                        sourceColorCount,
                        tmpArray2,
                        0);

                    Transforms[2].TransformVector(
                        tmpArray2, 0,
                        sourceColorCount,
                        tmpArray, 0);

                    // The loop starts at i = 1 because transforms 1 and 2 already ran. For
                    // example, length 4 runs no passes here and then transform 3 reads tmpArray.
                    // Length 6 runs one pass (transforms 3 and 4) and then transform 5.
                    for (int i = 1; i < (Transforms.Length - 2) / 2; i++)
                    {
                        Transforms[2 * i + 1].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                        Transforms[2 * i + 2].TransformVector(tmpArray2, 0, sourceColorCount, tmpArray, 0);
                    }

                    if ((Transforms.Length & 1) == 0)
                    {
                        Transforms[Transforms.Length - 1].TransformVector(tmpArray, 0, sourceColorCount,
                            destColorChannels, destIndex);
                    }
                    else
                    {
                        Transforms[Transforms.Length - 2].TransformVector(tmpArray, 0, sourceColorCount,
                            tmpArray2, 0);
                        Transforms[Transforms.Length - 1].TransformVector(tmpArray2, 0, sourceColorCount,
                            destColorChannels, destIndex);
                    }
                }
            }
            else
            {
                // Without a channel converter, transform 0 converts bytes to doubles itself, and
                // the chain matches TransformVector.
                Transforms[0].TransformFrom8bitVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    tmpArray, 0);

                for (int i = 0; i < (Transforms.Length - 2) / 2; i++)
                {
                    Transforms[2 * i + 1].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[2 * i + 2].TransformVector(tmpArray2, 0, sourceColorCount, tmpArray, 0);
                }

                if ((Transforms.Length & 1) == 0)
                {
                    Transforms[Transforms.Length - 1].TransformVector(tmpArray, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
                else
                {
                    Transforms[Transforms.Length - 2].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[Transforms.Length - 1].TransformVector(tmpArray2, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
            }
        }

        /// <summary>
        /// Transforms the vector of 16-bit source color channels
        /// into vector of double-precision destination color channels.
        /// </summary>
        /// <param name="sourceColorChannels">Values of source color channels.</param>
        /// <param name="sourceIndex">Index in the vector of source color channels.</param>
        /// <param name="sourceColorCount">The number of colors in the source color channels vector.</param>
        /// <param name="destColorChannels">Values of destination color channels.</param>
        /// <param name="destIndex">Index in the vector of destination color channels.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="sourceColorChannels"/> is a null reference. -or-
        /// The <paramref name="destColorChannels"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>The <paramref name="sourceIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="destIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="sourceColorCount"/> less or equal to 0.</para>
        /// <para>-or-</para>
        /// <para>The index of last source color in the vector of source color channels is greater or equal to the
        /// length of <paramref name="sourceColorChannels"/> vector.</para>
        /// <para>-or-</para>
        /// <para>The index of last destination color in the vector of destination color channels is greater or equal to the
        /// length of <paramref name="destColorChannels"/> vector.</para>
        /// </exception>
        public override void TransformFrom16bitVector(
            byte[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            double[] destColorChannels,
            int destIndex)
        {
            Prepare(sourceColorCount * MaxNubmerOfChannels);

            bool isChannelsOrderConvert = Transforms[0] is ChannelsOrderConverterTransform;
            if (isChannelsOrderConvert)
            {
                // Each 16-bit channel takes two bytes, so the byte buffer is twice the slot count.
                // For example, 100 colors times 4 channels needs 800 bytes.
                PrepareBytes(2 * sourceColorCount * MaxNubmerOfChannels);

                Transforms[0].Transform16bitVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    buff, 0);

                // Lengths 2 and 3 are handled directly; the general branch below always consumes
                // transforms 1 and 2 first.
                if (Transforms.Length == 2)
                {
                    Transforms[1].TransformFrom16bitVector(buff,
                        0,
                        sourceColorCount,
                        destColorChannels, destIndex);
                }
                else if (Transforms.Length == 3)
                {
                    Transforms[1].TransformFrom16bitVector(buff,
                        0,
                        sourceColorCount,
                        tmpArray2, 0);

                    Transforms[2].TransformVector(
                        tmpArray2, 0,
                        sourceColorCount,
                        destColorChannels, destIndex);
                }
                else
                {
                    Transforms[1].TransformFrom16bitVector(buff,
                        0,
                        sourceColorCount,
                        tmpArray2,
                        0);

                    Transforms[2].TransformVector(
                        tmpArray2, 0,
                        sourceColorCount,
                        tmpArray, 0);

                    // This loop starts at 1 because transforms 1 and 2 ran above; the data is in
                    // tmpArray.
                    for (int i = 1; i < (Transforms.Length - 2) / 2; i++)
                    {
                        Transforms[2 * i + 1].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                        Transforms[2 * i + 2].TransformVector(tmpArray2, 0, sourceColorCount, tmpArray, 0);
                    }

                    if ((Transforms.Length & 1) == 0)
                    {
                        Transforms[Transforms.Length - 1].TransformVector(tmpArray, 0, sourceColorCount,
                            destColorChannels, destIndex);
                    }
                    else
                    {
                        Transforms[Transforms.Length - 2].TransformVector(tmpArray, 0, sourceColorCount,
                            tmpArray2, 0);

                        Transforms[Transforms.Length - 1].TransformVector(tmpArray2, 0, sourceColorCount,
                            destColorChannels, destIndex);
                    }
                }
            }
            else
            {
                // Transform 0 reads the 16-bit bytes and produces doubles in tmpArray.
                Transforms[0].TransformFrom16bitVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    tmpArray, 0);

                for (int i = 0; i < (Transforms.Length - 2) / 2; i++)
                {
                    Transforms[2 * i + 1].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[2 * i + 2].TransformVector(tmpArray2, 0, sourceColorCount, tmpArray, 0);
                }

                if ((Transforms.Length & 1) == 0)
                {
                    Transforms[Transforms.Length - 1].TransformVector(tmpArray, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
                else
                {
                    Transforms[Transforms.Length - 2].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[Transforms.Length - 1].TransformVector(tmpArray2, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
            }
        }

        /// <summary>
        /// Transforms the vector of double-precision source color channels
        /// into vector of 8-bit destination color channels.
        /// </summary>
        /// <param name="sourceColorChannels">Values of source color channels.</param>
        /// <param name="sourceIndex">Index in the vector of source color channels.</param>
        /// <param name="sourceColorCount">The number of colors in the source color channels vector.</param>
        /// <param name="destColorChannels">Values of destination color channels.</param>
        /// <param name="destIndex">Index in the vector of destination color channels.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="sourceColorChannels"/> is a null reference. -or-
        /// The <paramref name="destColorChannels"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>The <paramref name="sourceIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="destIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="sourceColorCount"/> less or equal to 0.</para>
        /// <para>-or-</para>
        /// <para>The index of last source color in the vector of source color channels is greater or equal to the
        /// length of <paramref name="sourceColorChannels"/> vector.</para>
        /// <para>-or-</para>
        /// <para>The index of last destination color in the vector of destination color channels is greater or equal to the
        /// length of <paramref name="destColorChannels"/> vector.</para>
        /// </exception>
        public override void TransformTo8bitVector(
            double[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            byte[] destColorChannels,
            int destIndex)
        {
            // Here only the last step converts to bytes, so the double buffers carry all
            // intermediate data.
            Prepare(sourceColorCount * MaxNubmerOfChannels);

            // With two transforms, transform 0 writes tmpArray and transform 1 writes bytes into
            // dest. This gives the same result the general path gives for length 2.
            if (Transforms.Length == 2)
            {
                Transforms[0].TransformVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    tmpArray, 0);

                Transforms[1].TransformTo8bitVector(tmpArray, 0,
                    sourceColorCount, destColorChannels, destIndex);
            }
            else
            {
                Transforms[0].TransformVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    tmpArray, 0);

                // This uses the same ping-pong as TransformVector. The parity check below decides
                // whether the final byte conversion reads tmpArray or tmpArray2.
                for (int i = 0; i < (Transforms.Length - 2) / 2; i++)
                {
                    Transforms[2 * i + 1].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[2 * i + 2].TransformVector(tmpArray2, 0, sourceColorCount, tmpArray, 0);
                }

                if ((Transforms.Length & 1) == 0)
                {
                    Transforms[Transforms.Length - 1].TransformTo8bitVector(tmpArray, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
                else
                {
                    Transforms[Transforms.Length - 2].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[Transforms.Length - 1].TransformTo8bitVector(tmpArray2, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
            }
        }

        /// <summary>
        /// Transforms the vector of double-precision source color channels
        /// into vector of 16-bit destination color channels.
        /// </summary>
        /// <param name="sourceColorChannels">Values of source color channels.</param>
        /// <param name="sourceIndex">Index in the vector of source color channels.</param>
        /// <param name="sourceColorCount">The number of colors in the source color channels vector.</param>
        /// <param name="destColorChannels">Values of destination color channels.</param>
        /// <param name="destIndex">Index in the vector of destination color channels.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="sourceColorChannels"/> is a null reference. -or-
        /// The <paramref name="destColorChannels"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>The <paramref name="sourceIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="destIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="sourceColorCount"/> less or equal to 0.</para>
        /// <para>-or-</para>
        /// <para>The index of last source color in the vector of source color channels is greater or equal to the
        /// length of <paramref name="sourceColorChannels"/> vector.</para>
        /// <para>-or-</para>
        /// <para>The index of last destination color in the vector of destination color channels is greater or equal to the
        /// length of <paramref name="destColorChannels"/> vector.</para>
        /// </exception>
        public override void TransformTo16bitVector(
            double[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            byte[] destColorChannels,
            int destIndex)
        {
            // Only the final step writes 16-bit bytes; every earlier step works in doubles.
            Prepare(sourceColorCount * MaxNubmerOfChannels);

            // For length 2, the data goes straight from tmpArray into the 16-bit output.
            if (Transforms.Length == 2)
            {
                Transforms[0].TransformVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    tmpArray, 0);

                Transforms[1].TransformTo16bitVector(tmpArray, 0,
                    sourceColorCount, destColorChannels, destIndex);
            }
            else
            {
                Transforms[0].TransformVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    tmpArray, 0);

                for (int i = 0; i < (Transforms.Length - 2) / 2; i++)
                {
                    Transforms[2 * i + 1].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[2 * i + 2].TransformVector(tmpArray2, 0, sourceColorCount, tmpArray, 0);
                }

                if ((Transforms.Length & 1) == 0)
                {
                    Transforms[Transforms.Length - 1].TransformTo16bitVector(tmpArray, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
                else
                {
                    Transforms[Transforms.Length - 2].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[Transforms.Length - 1].TransformTo16bitVector(tmpArray2, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
            }
        }

        /// <summary>
        /// Transforms the vector of 8-bit source color channels
        /// into vector of 8-bit destination color channels.
        /// </summary>
        /// <param name="sourceColorChannels">Values of source color channels.</param>
        /// <param name="sourceIndex">Index in the vector of source color channels.</param>
        /// <param name="sourceColorCount">The number of colors in the source color channels vector.</param>
        /// <param name="destColorChannels">Values of destination color channels.</param>
        /// <param name="destIndex">Index in the vector of destination color channels.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="sourceColorChannels"/> is a null reference. -or-
        /// The <paramref name="destColorChannels"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>The <paramref name="sourceIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="destIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="sourceColorCount"/> less or equal to 0.</para>
        /// <para>-or-</para>
        /// <para>The index of last source color in the vector of source color channels is greater or equal to the
        /// length of <paramref name="sourceColorChannels"/> vector.</para>
        /// <para>-or-</para>
        /// <para>The index of last destination color in the vector of destination color channels is greater or equal to the
        /// length of <paramref name="destColorChannels"/> vector.</para>
        /// </exception>
        public override void Transform8bitVector(
            byte[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            byte[] destColorChannels,
            int destIndex)
        {
            // The output is bytes, but the intermediate data between the first and last steps is
            // kept as doubles.
            Prepare(sourceColorCount * MaxNubmerOfChannels);

            // When the first transform only reorders channels, it runs byte-to-byte into buff.
            // Transform 1 then reads those bytes.
            bool isChannelsOrderConvert = Transforms[0] is ChannelsOrderConverterTransform;
            if (isChannelsOrderConvert)
            {
                PrepareBytes(sourceColorCount * MaxNubmerOfChannels);
                Transforms[0].Transform8bitVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    buff, 0);

                // For length 2, both steps stay in bytes, and no double buffer is used.
                if (Transforms.Length == 2)
                {
                    Transforms[1].Transform8bitVector(buff,
                        0,
                        sourceColorCount,
                        destColorChannels, destIndex);
                }
                else if (Transforms.Length == 3)
                {
                    // For length 3, transform 1 converts bytes to doubles in tmpArray2, and
                    // transform 2 converts back to bytes in dest.
                    Transforms[1].TransformFrom8bitVector(buff,
                        0,
                        sourceColorCount,
                        tmpArray2, 0);

                    Transforms[2].TransformTo8bitVector(
                        tmpArray2, 0,
                        sourceColorCount,
                        destColorChannels, destIndex);
                }
                else
                {
                    Transforms[1].TransformFrom8bitVector(buff,
                        0,
                        sourceColorCount,
                        tmpArray2,
                        0);

                    Transforms[2].TransformVector(
                        tmpArray2, 0,
                        sourceColorCount,
                        tmpArray, 0);

                    // The loop starts at 1 because transforms 1 and 2 already ran; the data is in
                    // tmpArray.
                    for (int i = 1; i < (Transforms.Length - 2) / 2; i++)
                    {
                        Transforms[2 * i + 1].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                        Transforms[2 * i + 2].TransformVector(tmpArray2, 0, sourceColorCount, tmpArray, 0);
                    }

                    if ((Transforms.Length & 1) == 0)
                    {
                        Transforms[Transforms.Length - 1].TransformTo8bitVector(tmpArray, 0, sourceColorCount,
                            destColorChannels, destIndex);
                    }
                    else
                    {
                        Transforms[Transforms.Length - 2].TransformVector(tmpArray, 0, sourceColorCount,
                            tmpArray2, 0);
                        Transforms[Transforms.Length - 1].TransformTo8bitVector(tmpArray2, 0, sourceColorCount,
                            destColorChannels, destIndex);
                    }
                }
            }
            else
            {
                // Transform 0 converts bytes to doubles; only the last transform converts back to
                // bytes.
                Transforms[0].TransformFrom8bitVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    tmpArray, 0);

                for (int i = 0; i < (Transforms.Length - 2) / 2; i++)
                {
                    Transforms[2 * i + 1].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[2 * i + 2].TransformVector(tmpArray2, 0, sourceColorCount, tmpArray, 0);
                }

                if ((Transforms.Length & 1) == 0)
                {
                    Transforms[Transforms.Length - 1].TransformTo8bitVector(tmpArray, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
                else
                {
                    Transforms[Transforms.Length - 2].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[Transforms.Length - 1].TransformTo8bitVector(tmpArray2, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
            }
        }

        /// <summary>
        /// Transforms the vector of 16-bit source color channels
        /// into vector of 16-bit destination color channels.
        /// </summary>
        /// <param name="sourceColorChannels">Values of source color channels.</param>
        /// <param name="sourceIndex">Index in the vector of source color channels.</param>
        /// <param name="sourceColorCount">The number of colors in the source color channels vector.</param>
        /// <param name="destColorChannels">Values of destination color channels.</param>
        /// <param name="destIndex">Index in the vector of destination color channels.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="sourceColorChannels"/> is a null reference. -or-
        /// The <paramref name="destColorChannels"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>The <paramref name="sourceIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="destIndex"/> is less than 0.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="sourceColorCount"/> less or equal to 0.</para>
        /// <para>-or-</para>
        /// <para>The index of last source color in the vector of source color channels is greater or equal to the
        /// length of <paramref name="sourceColorChannels"/> vector.</para>
        /// <para>-or-</para>
        /// <para>The index of last destination color in the vector of destination color channels is greater or equal to the
        /// length of <paramref name="destColorChannels"/> vector.</para>
        /// </exception>
        public override void Transform16bitVector(
            byte[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            byte[] destColorChannels,
            int destIndex)
        {
            Prepare(sourceColorCount * MaxNubmerOfChannels);

            bool isChannelsOrderConvert = Transforms[0] is ChannelsOrderConverterTransform;
            if (isChannelsOrderConvert)
            {
                // The 16-bit reordering needs two bytes per channel slot in buff.
                PrepareBytes(2 * sourceColorCount * MaxNubmerOfChannels);
                Transforms[0].Transform16bitVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    buff, 0);

                // For length 2, the whole chain stays in 16-bit bytes.
                if (Transforms.Length == 2)
                {
                    Transforms[1].Transform16bitVector(buff,
                        0,
                        sourceColorCount,
                        destColorChannels, destIndex);
                }
                else if (Transforms.Length == 3)
                {
                    Transforms[1].TransformFrom16bitVector(buff,
                        0,
                        sourceColorCount,
                        tmpArray2, 0);

                    Transforms[2].TransformTo16bitVector(
                        tmpArray2, 0,
                        sourceColorCount,
                        destColorChannels, destIndex);
                }
                else
                {
                    Transforms[1].TransformFrom16bitVector(buff,
                        0,
                        sourceColorCount,
                        tmpArray2,
                        0);

                    Transforms[2].TransformVector(
                        tmpArray2, 0,
                        sourceColorCount,
                        tmpArray, 0);

                    // The loop starts at 1 because transforms 1 and 2 ran before it; tmpArray
                    // holds the current data.
                    for (int i = 1; i < (Transforms.Length - 2) / 2; i++)
                    {
                        Transforms[2 * i + 1].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                        Transforms[2 * i + 2].TransformVector(tmpArray2, 0, sourceColorCount, tmpArray, 0);
                    }

                    if ((Transforms.Length & 1) == 0)
                    {
                        Transforms[Transforms.Length - 1].TransformTo16bitVector(tmpArray, 0, sourceColorCount,
                            destColorChannels, destIndex);
                    }
                    else
                    {
                        Transforms[Transforms.Length - 2].TransformVector(tmpArray, 0, sourceColorCount,
                            tmpArray2, 0);
                        Transforms[Transforms.Length - 1].TransformTo16bitVector(tmpArray2, 0, sourceColorCount,
                            destColorChannels, destIndex);
                    }
                }
            }
            else
            {
                Transforms[0].TransformFrom16bitVector(
                    sourceColorChannels, sourceIndex,
                    sourceColorCount,
                    tmpArray, 0);

                for (int i = 0; i < (Transforms.Length - 2) / 2; i++)
                {
                    Transforms[2 * i + 1].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[2 * i + 2].TransformVector(tmpArray2, 0, sourceColorCount, tmpArray, 0);
                }

                if ((Transforms.Length & 1) == 0)
                {
                    Transforms[Transforms.Length - 1].TransformTo16bitVector(tmpArray, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
                else
                {
                    Transforms[Transforms.Length - 2].TransformVector(tmpArray, 0, sourceColorCount, tmpArray2, 0);
                    Transforms[Transforms.Length - 1].TransformTo16bitVector(tmpArray2, 0, sourceColorCount,
                        destColorChannels, destIndex);
                }
            }
        }

        #endregion

        #region Static

        /// <summary>
        /// Creates fast composite color transform with the specified description
        /// and sequence of color transforms.
        /// </summary>
        /// <param name="description">
        /// Description of composite color transform,
        /// for which should be found the inverse color transform.
        /// </param>
        /// <param name="transforms">
        /// Array of sequential color transforms.
        /// </param>
        /// <returns>
        /// Composite color transform.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="transforms"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="transforms"/> has length less than 2.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Incorrect configuration of composite color transform.
        /// </exception>
        public static FastCompositeColorTransform Create(
            string description,
            params ColorTransform[] transforms)
        {
            // The checks run in this order: null first, then length. Length is read only after
            // null is ruled out.
            if (transforms == null)
                throw new ArgumentNullException("transforms");

            // At least two transforms are required, because every vector method indexes
            // Transforms[0] and Transforms[Length - 1] as different steps.
            if (transforms.Length < 2)
                throw new ArgumentException(CompositeColorTransformResources.TransformsLengthIsInvalid);

            // validate the color spaces of the transforms
            ValidateColorSpaces(transforms);

            // The formats are taken from the ends of the chain: the source of the first transform
            // and the destination of the last.
            return new FastCompositeColorTransform(description, transforms,
                transforms[0].SourceColorFormat, transforms[transforms.Length - 1].DestColorFormat);
        }

        /// <summary>
        /// Creates fast composite color transform with the specified description, source color format, destination color format
        /// and sequence of color transforms.
        /// </summary>
        /// <param name="description">
        /// Description of composite color transform,
        /// for which should be found the inverse color transform.
        /// </param>
        /// <param name="sourceColorFormat">
        /// Format of source color channels.
        /// </param>
        /// <param name="destColorFormat">
        /// Format of destination color channels.
        /// </param>
        /// <param name="transforms">
        /// Array of sequential color transforms.
        /// </param>
        /// <returns>
        /// Composite color transform.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="transforms"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="transforms"/> has length less than 2.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Incorrect configuration of composite color transform.
        /// </exception>
        public static FastCompositeColorTransform Create(
            string description,
            ColorSpaceFormat sourceColorFormat,
            ColorSpaceFormat destColorFormat,
            params ColorTransform[] transforms)
        {
            if (transforms == null)
                throw new ArgumentNullException("transforms");

            if (transforms.Length < 2)
                throw new ArgumentException(CompositeColorTransformResources.TransformsLengthIsInvalid);

            // validate the color spaces of the transforms
            ValidateColorSpaces(transforms);

            // The caller's formats are used as given. They are not compared with the formats of
            // the first or last transform.
            return new FastCompositeColorTransform(description, transforms, sourceColorFormat, destColorFormat);
        }

        /// <summary>
        /// This does the same null and length checks as Create but skips ValidateColorSpaces, so
        /// callers must pass a chain whose color spaces already match.
        /// </summary>
        internal static FastCompositeColorTransform CreateInternal(
            string description, ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat, params ColorTransform[] transforms)
        {
            if (transforms == null)
                throw new ArgumentNullException("transforms");

            if (transforms.Length < 2)
                throw new ArgumentException(CompositeColorTransformResources.TransformsLengthIsInvalid);

            return new FastCompositeColorTransform(description, transforms, sourceColorFormat, destColorFormat);
        }

        #endregion

        #region Private

        /// <summary>
        /// The buffers only ever grow. A smaller request reuses the larger arrays, and stale values
        /// past the requested size stay in them.
        /// </summary>
        private void Prepare(int arrSize)
        {
            if (tmpArraySize < arrSize)
            {
                tmpArray = new double[arrSize];
                tmpArray2 = new double[arrSize];
                tmpArraySize = arrSize;
            }
        }
        /// <summary>
        /// Grow-only, like Prepare. The contents are not cleared between calls.
        /// </summary>
        private void PrepareBytes(int arrSize)
        {
            if (buffBytesSize < arrSize)
            {
                buff = new byte[arrSize];
                buffBytesSize = arrSize;
            }
        }

        #endregion

        #endregion
    }
}
