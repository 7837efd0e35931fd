using System;
using System.Collections.Generic;

using ColorConversion;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Optimizes specified color transform.
    /// </summary>
    /// <seealso cref="ColorTransform"/>
    /// <seealso cref="CompositeColorTransform"/>
    /// <seealso cref="FastCompositeColorTransform"/>
    /// <seealso cref="SimpleCompositeColorTransform"/>
    public static class ColorTransformsOptimizer
    {
        /// <summary>
        /// Gets optimized transform. It can also return <b>null</b> value.
        /// </summary>
        /// <param name="transform">Transform that should be optimized.</param>
        /// <returns>Optimized transform.</returns>
        public static ColorTransform GetOptimizedTransform(ColorTransform transform)
        {
            return GetOptimizedTransform(transform, false);
        }

        /// <summary>
        /// Gets optimized transform. It can also return <b>null</b> value.
        /// </summary>
        /// <param name="transform">Transform that should be optimized.</param>
        /// <param name="threadSafeColorTransform">Indicates that the returned transform should be thread safe.</param>
        /// <returns>Optimized transform.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="transform"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentException">The transform listed in <paramref name="transform"/> can not be thread safe.</exception>
        public static ColorTransform GetOptimizedTransform(ColorTransform transform, bool threadSafeColorTransform)
        {
            if (transform == null)
                throw new ArgumentNullException(StringTable.lhg());

            if (threadSafeColorTransform && !transform.IsThreadSafe)
                throw new ArgumentException(StringTable.lwu());

            // A transform that is not a composite is returned as it is, without any optimization.
            IEnumerable<ColorTransform> transforms = transform as IEnumerable<ColorTransform>;
            if (transforms == null)
                return transform;

            List<ColorTransform> transformList = new List<ColorTransform>();
            // Nested composites are flattened into a single list, so that cancellation and merging
            // can work across their boundaries.
            AddTransformsToList(transforms, transformList);

            try
            {
                // The passes repeat until nothing changes, because each removal or merge can place
                // new pairs next to each other.
                bool wasModified = true;
                while (wasModified && transformList.Count > 0)
                {
                    wasModified = false;

                    while (RemoveInverseTransforms(transformList))
                        wasModified = true;

                    if (RemoveIdentityTransforms(transformList))
                        wasModified = true;

                    if (ConcatenateTransforms(transformList))
                        wasModified = true;
                }

                // An empty list means the whole chain cancelled out, so null is returned, as the
                // documentation for this method allows.
                if (transformList.Count == 0)
                    return null;

                if (transformList.Count == 1)
                    return transformList[0];

                // The rebuilt composite keeps the description and end formats of the original
                // transform, even after its inner steps were replaced.
                if (threadSafeColorTransform)
                    return SimpleCompositeColorTransform.CreateWithFormats(transform.Description,
                        transform.SourceColorFormat,
                        transform.DestColorFormat,
                        transformList.ToArray());
                else
                    return FastCompositeColorTransform.CreateInternal(transform.Description,
                        transform.SourceColorFormat,
                        transform.DestColorFormat,
                        transformList.ToArray());
            }
            finally
            {
                transformList.Clear();
            }
        }


        #region Methods

        /// <summary>
        /// Determines whether specified <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform"/> is universal color transform.
        /// </summary>
        /// <param name="transform">The <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform"/> that should be tested.</param>
        /// <returns>Returns <b>true</b> if <paramref name="transform"/> is universal color transform; otherwise <b>false</b>.</returns>
        internal static bool IsUniversalTransform(ColorTransform transform)
        {
            if (transform is ChannelsOrderConverterTransform)
                return true;

            // if transform is unversal color transform
            if (
                      transform is LabToXyzTransform ||
                      transform is XyzToLabTransform ||
                      transform is RgbToPcsCompositeTransform ||
                      transform is AltRgbToPcsCompositeTransform ||
                      transform is PcsToRgbCompositeTransform ||
                      transform is PcsToDeviceCompositeTransform ||
                      transform is AltPcsToDeviceCompositeTransform ||
                      transform is XyzToGrayGammaTransform ||
                      transform is GrayToXyzGammaTransform ||
                      transform is CmykToRgbTransform
                )
                return true;

            // if transform is composite color transform and all children transforms are universal
            if (transform is IEnumerable<ColorTransform>)
            {
                // A composite counts as universal only when every one of its children is. An empty
                // composite counts as universal.
                foreach (ColorTransform child in (IEnumerable<ColorTransform>)transform)
                    if (!IsUniversalTransform(child))
                        return false;
                return true;
            }

            return false;
        }



        /// <summary>
        /// Finds the <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform"/> of type TColorTransform in specified transform.
        /// </summary>
        /// <typeparam name="TColorTransform">Type of the color transform.</typeparam>
        /// <param name="transform">The <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform"/> that should be tested.</param>
        /// <returns>Returns the transform of TColorTransform type if it is found; otherwise <b>null</b>.</returns>
        internal static TColorTransform FindTransformOfType<TColorTransform>(ColorTransform transform) where TColorTransform : ColorTransform
		{
			if (transform is TColorTransform)
				return (TColorTransform)transform;

			IEnumerable<ColorTransform> transforms = transform as IEnumerable<ColorTransform>;
			if (transforms != null)
            {
                foreach (ColorTransform trans in transforms)
                {
                    // The search is depth-first and returns the first match in the order of the
                    // chain.
                    TColorTransform result = FindTransformOfType<TColorTransform>(trans);
                    if (result != null)
                        return result;
                }
            }

			return null;
		}

		/// <summary>
		/// Determines whether specified <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform"/> is <see cref="IColorTransformWithWhitePoint"/> or composite color transform with this type of transform.
		/// </summary>
		/// <param name="transform">The <see cref="Vintasoft.Imaging.ColorManagement.ColorTransform"/> that should be tested.</param>
		/// <returns>
		/// Returns <see cref="IColorTransformWithWhitePoint">IColorTransformWithWhitePoint</see>, if <paramref name="transform"/> has
		/// <see cref="IColorTransformWithWhitePoint"/> type; otherwise <b>null</b>.
		/// </returns>
		internal static IColorTransformWithWhitePoint FindWhitePointTransform(ColorTransform transform)
		{
			if (transform is IColorTransformWithWhitePoint)
				return (IColorTransformWithWhitePoint)transform;

			IEnumerable<ColorTransform> transforms = transform as IEnumerable<ColorTransform>;
			if (transforms != null)
            {
                foreach (ColorTransform trans in transforms)
                {
                    IColorTransformWithWhitePoint result = FindWhitePointTransform(trans);
                    if (result != null)
                        return result;
                }
            }

			return null;
		}

		/// <summary>
		/// Adds color transforms of <see cref="ColorTransform" /> to the list.
		/// </summary>
		/// <param name="transforms">Color transforms.</param>
		/// <param name="transformList">Color transform list.</param>
		private static void AddTransformsToList(IEnumerable<ColorTransform> transforms, List<ColorTransform> transformList)
		{
			foreach (ColorTransform transform in transforms)
			{
                if (transform is IEnumerable<ColorTransform>)
                    AddTransformsToList(transform as IEnumerable<ColorTransform>, transformList);
                else
                    transformList.Add(transform);
            }
		}

		/// <summary>
		/// Removes inverse transforms from the transform list.
		/// </summary>
		/// <param name="transforms">List of transforms.</param>
		/// <returns>
		/// Returns <b>true</b> if list of transforms were modified; otherwise <b>false</b>.
		/// </returns>
		private static bool RemoveInverseTransforms(List<ColorTransform> transforms)
		{
			if (transforms.Count < 2)
				return false;

			bool wasModified = false;
			int index = 0;
			while (index < transforms.Count - 1)
			{
				// Both members of a cancelling pair are removed. The index is not advanced, so the
				// newly adjacent neighbours are checked next.
				if (transforms[index].IsInverseTransform(transforms[index + 1]))
				{
					// After the first removal, the second member of the pair has moved down to the
					// same index, so it is removed at that index too.
					transforms.RemoveAt(index);
					transforms.RemoveAt(index);
					wasModified = true;
				}
				else
					index++;
			}
			return wasModified;
		}

		/// <summary>
		/// Removes identity transforms from the transform list.
		/// </summary>
		/// <param name="transforms">List of transforms.</param>
		/// <returns>
		/// Returns <b>true</b> if list of transforms were modified; otherwise <b>false</b>.
		/// </returns>
		private static bool RemoveIdentityTransforms(List<ColorTransform> transforms)
		{
			if (transforms.Count == 0)
				return false;

			bool wasModified = false;

			int index = 0;
			while (index < transforms.Count)
			{
				if (transforms[index].IsIdentity())
				{
					transforms.RemoveAt(index);
					wasModified = true;
				}
				else
					index++;
			}
			return wasModified;
		}

		/// <summary>
		/// Concatenates transforms to optimize it.
		/// </summary>
		/// <param name="transforms">List of transforms.</param>
		/// <returns>
		/// Returns <b>true</b> if list of transforms were modified; otherwise <b>false</b>.
		/// </returns>
		private static bool ConcatenateTransforms(List<ColorTransform> transforms)
		{
			if (transforms.Count < 2)
				return false;

			bool wasModified = false;

			int index = 0;
			while (index < transforms.Count - 1)
			{
				// A null result means the two transforms cannot be merged. A merge that yields an
				// identity is dropped entirely rather than inserted.
				ColorTransform concatTransform = transforms[index].CreateOptimizedWith(transforms[index + 1]);
				if (concatTransform != null)
				{
					transforms.RemoveAt(index);
					transforms.RemoveAt(index);

					if (!concatTransform.IsIdentity())
						transforms.Insert(index, concatTransform);

					wasModified = true;
				}
				else
					index++;
			}

			return wasModified;
		}

		#endregion
	}
}
