using System;
using System.Collections.Generic;
using System.Collections;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Represents a set of <see cref="ColorTransform"/> instances.
    /// </summary>
    public class ColorTransformSet
    {
        #region Fields

        /// <summary>
        /// The dictionary for finding a color transform.
        /// </summary>
        Dictionary<string, ColorTransform> _directColorTransforms =
            new Dictionary<string, ColorTransform>();

        /// <summary>
        /// Indicates whether the set of color transforms is thread-safe.
        /// </summary>
        bool _threadSafe;

        /// <summary>
        /// The set modification counter.
        /// </summary>
        int modificationCounter;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorTransformSet"/> class.
        /// </summary>
        /// <param name="threadSafe">Indicates whether the set of color transforms
        /// is thread-safe.</param>
        public ColorTransformSet(bool threadSafe)
        {
            _threadSafe = threadSafe;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorTransformSet"/> class
        /// as a copy of given set.
        /// </summary>
        /// <param name="colorTransforms">Source set of color transform.</param>
        public ColorTransformSet(ColorTransformSet colorTransforms)
        {
            // The copy shares the same transform instances; only the dictionary is new.
            foreach (KeyValuePair<string, ColorTransform> directColorTransform in colorTransforms._directColorTransforms)
                _directColorTransforms.Add(directColorTransform.Key, directColorTransform.Value);

            _threadSafe = colorTransforms.IsThreadSafe;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the number of direct color transforms in the set.
        /// </summary>
        public int DirectTransformCount
        {
            get
            {
                return _directColorTransforms.Count;
            }
        }

        /// <summary>
        /// Indicates whether the set of color transforms is thread-safe.
        /// </summary>
        /// <returns>If true, the set of color transforms is thread-safe.</returns>
        public bool IsThreadSafe
        {
            get
            {
                return _threadSafe;
            }
        }

        /// <summary>
        /// Gets or sets the version of the set.
        /// </summary>
        internal int Version
        {
            get
            {
                return modificationCounter;
            }
            set
            {
                modificationCounter = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Adds the color transform to the set.
        /// </summary>
        /// <param name="transform">The color transform to add.</param>
        public void Add(ColorTransform transform)
        {
            if (transform == null)
                throw new ArgumentNullException("transform");

            // A thread-safe set accepts only thread-safe transforms.
            if (_threadSafe && !transform.IsThreadSafe)
                throw new InvalidOperationException("The color transform is not thread-safe. The color transform set is thread-safe.");

            String key = GetDirectColorTransformKey(transform.SourceColorFormat, transform.DestColorFormat);
            // A transform with the same source and destination formats replaces the existing one
            // instead of throwing.
            _directColorTransforms[key] = transform;
        }

        /// <summary>
        /// Adds the color transforms to the set.
        /// </summary>
        /// <param name="transforms">The color transforms to add.</param>
        public void AddRange(IEnumerable<ColorTransform> transforms)
        {
            if (transforms == null)
                throw new ArgumentNullException("transforms");

            foreach (var item in transforms)
            {
                // An exception on one item leaves the items added before it in the set.
                this.Add(item);
            }
        }

        /// <summary>
        /// Clears this instance of color transform set.
        /// </summary>
        public void Clear()
        {
            _directColorTransforms.Clear();
        }

        /// <summary>
        /// Removes a color transform from the set.
        /// </summary>
        /// <param name="transform">The color transform to remove.</param>
        public void Remove(ColorTransform transform)
        {
            if (transform == null)
                throw new ArgumentNullException("transform");

            String key = GetDirectColorTransformKey(transform.SourceColorFormat, transform.DestColorFormat);
            _directColorTransforms.Remove(key);
        }

        /// <summary>
        /// Copies the color transforms to a new array.
        /// </summary>
        /// <returns>Color transforms in this color transform set.</returns>
        public ColorTransform[] ToArray()
        {
            ColorTransform[] result = new ColorTransform[_directColorTransforms.Count];
            _directColorTransforms.Values.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Determines whether the color transform set contains a specific color transform.
        /// </summary>
        /// <param name="transform">The color transform to locate in the color transform set.</param>
        /// <returns>True - color transform is found in set.</returns>
        public bool Contains(ColorTransform transform)
        {
            if (transform == null)
                throw new ArgumentNullException();

            // Reference equality: an equal but different instance stored under the same key gives
            // false.
            return this.GetDirectColorTransform(transform.SourceColorFormat, transform.DestColorFormat) == transform;
        }

        /// <summary>
        /// Gets the color transform from this instance of color transform set.
        /// </summary>
        /// <param name="sourceColorFormat">The source color format.</param>
        /// <param name="destColorFormat">The destination color format.</param>
        /// <returns>Color transform instance.</returns>
        public ColorTransform GetDirectColorTransform(ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat)
        {
            string key = GetDirectColorTransformKey(sourceColorFormat, destColorFormat);
            ColorTransform result;
            if (_directColorTransforms.TryGetValue(key, out result))
                return result;
            return null;
        }
        
        /// <summary>
        /// Gets the color transform, which uses the same color space as specified color format,
        /// uses RGB color channels order and 8bit color channels resolution.
        /// </summary>
        /// <param name="sourceColorFormat">The source color format.</param>
        /// <param name="destColorFormat">The destination color format.</param>
        /// <returns>An instance of color transform.</returns>
        public ColorTransform GetColorTransform(ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat)
        {
            ColorSpaceType sourceColorSpace = sourceColorFormat.ColorSpace;
            ColorChannelsOrder sourceChannelsOrder = sourceColorFormat.ColorChannelsOrder;
            ColorSpaceType destColorSpace = destColorFormat.ColorSpace;
            ColorChannelsOrder destChannelsOrder = destColorFormat.ColorChannelsOrder;

            // An exact direct transform wins over any chain.
            ColorTransform colorTransform = GetDirectColorTransform(sourceColorFormat, destColorFormat);
            if (colorTransform != null)
                return colorTransform;

            // Chains are matched by colour space only; channel orders are reconciled below.
            List<ColorTransform[]> composites = FindAllCompositeColorTransforms(sourceColorSpace, destColorSpace);
            if (composites.Count == 0)
                return null;

            for (int j = 0; j < composites.Count; j++)
            {
                List<ColorTransform> composite = new List<ColorTransform>();

                ColorTransform[] compositeArray = composites[j];

                // Converters are inserted wherever channel orders differ: before the first
                // transform, between links and after the last.
                if (!sourceChannelsOrder.Equals(compositeArray[0].SourceColorFormat.ColorChannelsOrder))
                {
                    composite.Add(new ChannelsOrderConverterTransform(sourceColorSpace, sourceChannelsOrder,
                        compositeArray[0].SourceColorFormat.ColorChannelsOrder));
                }

                for (int i = 0; i < compositeArray.Length - 1; i++)
                {
                    composite.Add(compositeArray[i]);

                    if (!compositeArray[i].DestColorFormat.ColorChannelsOrder.Equals(
                       compositeArray[i + 1].SourceColorFormat.ColorChannelsOrder))
                    {
                        composite.Add(new ChannelsOrderConverterTransform(compositeArray[i].DestColorFormat.ColorSpace,
                            compositeArray[i].DestColorFormat.ColorChannelsOrder,
                            compositeArray[i + 1].SourceColorFormat.ColorChannelsOrder));
                    }
                }

                composite.Add(compositeArray[compositeArray.Length - 1]);
                if (!destChannelsOrder.Equals(compositeArray[compositeArray.Length - 1].DestColorFormat.ColorChannelsOrder))
                {
                    composite.Add(new ChannelsOrderConverterTransform(destColorSpace,
                                        compositeArray[compositeArray.Length - 1].DestColorFormat.ColorChannelsOrder,
                                        destChannelsOrder));
                }

                // Each chain is replaced in place by its version with converters.
                composites[j] = composite.ToArray();
            }

			int minCompositeLength = composites[0].Length;
			int minCompositeIndex = 0;

			// The shortest chain, counting converters, is chosen; on a tie the first one found
			// wins.
			for (int i = 1; i < composites.Count; i++)
            {
				if (composites[i].Length < minCompositeLength)
                {
					minCompositeLength = composites[i].Length;
					minCompositeIndex = i;
				}
			}

			ColorTransform[] optimalComposite = composites[minCompositeIndex];

			return SimpleCompositeColorTransform.Create(optimalComposite);
        }

        /// <summary>
        /// Finds the all composite color transforms instances, which converts color from specified color space to other specified color space.
        /// </summary>
        /// <param name="sourceColorSpace">The source color space to find.</param>
        /// <param name="destColorSpace">The destination color space to find.</param>
        private List<ColorTransform[]> FindAllCompositeColorTransforms(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace)
        {
            Stack<ColorTransform> composite = new Stack<ColorTransform>();
            List<ColorTransform[]> composites = new List<ColorTransform[]>();
            FindAllCompositeColorTransforms(sourceColorSpace, destColorSpace, composite, composites);
            return composites;
        }

        /// <summary>
        /// Finds the all composite color transforms instances, which converts color from specified color space to other specified color space.
        /// </summary>
        /// <param name="sourceColorSpace">The source color space to find.</param>
        /// <param name="destColorSpace">The destination color space to find.</param>
        /// <param name="composite">The all color transforms, which converts color from source color space to destination color space.</param>
        /// <param name="composites">The all found instances of comosite color transform.</param>
        private void FindAllCompositeColorTransforms(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace,
            Stack<ColorTransform> composite, List<ColorTransform[]> composites)
        {
            // Depth-first search over all transforms; a transform already in the current path is
            // skipped, so no path uses the same transform twice, though colour spaces can repeat.
            foreach (ColorTransform colorTransform in this._directColorTransforms.Values)
            {
                if (colorTransform.SourceColorFormat.ColorSpace == sourceColorSpace && !composite.Contains(colorTransform))
                {
                    composite.Push(colorTransform);
                    if (colorTransform.DestColorFormat.ColorSpace == destColorSpace)
                    {
                        ColorTransform[] compositeArray = composite.ToArray();
                        // The stack lists the last pushed transform first, so it is reversed to
                        // get source-to-destination order.
                        Array.Reverse(compositeArray);
                        composites.Add(compositeArray);
                    }
                    else
                    {
                        FindAllCompositeColorTransforms(
                            colorTransform.DestColorFormat.ColorSpace,
                            destColorSpace,
                            composite, composites);
                    }
                    // The transform is popped so sibling branches can use it again.
                    composite.Pop();
                }
            }
        }

        /// <summary>
        /// Gets the key of direct color transform, which uses specified color formats.
        /// </summary>
        /// <param name="sourceColorFormat">The source color format.</param>
        /// <param name="destColorFormat">The destination color format.</param>
        /// <returns>A key.</returns>
        private static string GetDirectColorTransformKey(ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat)
        {
            // The key includes the channel orders, so the same colour spaces with different orders
            // are separate entries.
            return String.Format("{0}|{1}_{2}|{3}", sourceColorFormat.ColorSpace, sourceColorFormat.ColorChannelsOrder, destColorFormat.ColorSpace, destColorFormat.ColorChannelsOrder);
        }

        #endregion
    }
}
