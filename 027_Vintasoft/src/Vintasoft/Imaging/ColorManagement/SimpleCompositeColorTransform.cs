using System;

using ColorConversion;

namespace Vintasoft.Imaging.ColorManagement
{
	/// <summary>
	/// Represents composite color transform that consists of several simple color transforms.
	/// </summary>
    /// <seealso cref="ColorTransform"/>
    /// <seealso cref="CompositeColorTransform"/>
    /// <seealso cref="FastCompositeColorTransform"/>
    /// <seealso cref="ColorTransformsOptimizer"/>
    public sealed class SimpleCompositeColorTransform : CompositeColorTransform
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleCompositeColorTransform"/> class.
		/// </summary>
		/// <param name="description">The description of transform.</param>
		/// <param name="transforms">Color transforms that should be used in composite transform.</param>
		private SimpleCompositeColorTransform(string description, ColorTransform[] transforms)
			: this(description, transforms, transforms[0].SourceColorFormat, transforms[transforms.Length - 1].DestColorFormat)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleCompositeColorTransform"/> class.
		/// </summary>
		/// <param name="description">The description of transform.</param>
		/// <param name="transforms">Color transforms that should be used in composite transform.</param>
		/// <param name="sourceColorFormat">Source color format.</param>
		/// <param name="destColorFormat">Destination color format.</param>
		private SimpleCompositeColorTransform(string description, ColorTransform[] transforms, ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat)
			: base(description, transforms, sourceColorFormat, destColorFormat)
		{
		}

		#endregion



		#region Methods

		/// <summary>
		/// Creates the simple composite color transform.
		/// </summary>
		/// <param name="transforms">Color transforms that should be used in composite transform.</param>
		/// <returns>Simple composite color transform.</returns>
		public static SimpleCompositeColorTransform Create(params ColorTransform[] transforms)
		{
			return Create(null, transforms);
		}

		/// <summary>
		/// Creates the simple composite color transform.
		/// </summary>
		/// <param name="description">The description of transform.</param>
		/// <param name="transforms">Color transforms that should be used in composite transform.</param>
		/// <returns>Simple composite color transform.</returns>
		public static SimpleCompositeColorTransform Create(string description, params ColorTransform[] transforms)
		{
			if (transforms == null)
				throw new ArgumentNullException(StringTable.lhh());

			if (transforms.Length == 0)
				throw new ArgumentException(StringTable.lwi());

			// Checks that neighbouring transforms have matching formats. CreateWithFormats skips
			// this check, because its callers pass a list the optimizer has already reduced.
			CompositeColorTransform.ValidateColorSpaces(transforms);

			return new SimpleCompositeColorTransform(description, transforms);
        }

        /// <summary>
        /// Creates the simple composite color transform.
        /// </summary>
        /// <param name="sourceColorFormat">Source color format.</param>
        /// <param name="destColorFormat">Destination color format.</param>
        /// <param name="transforms">Color transforms that should be used in composite transform.</param>
        /// <returns>Simple composite color transform.</returns>
        public static SimpleCompositeColorTransform Create(ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat, params ColorTransform[] transforms)
        {
            return Create(null, sourceColorFormat, destColorFormat, transforms);
        }

        /// <summary>
        /// Creates the simple composite color transform.
        /// </summary>
        /// <param name="description">The description of transform.</param>
        /// <param name="sourceColorFormat">Source color format.</param>
        /// <param name="destColorFormat">Destination color format.</param>
        /// <param name="transforms">Color transforms that should be used in composite transform.</param>
        /// <returns>Simple composite color transform.</returns>
        public static SimpleCompositeColorTransform Create(string description, ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat, params ColorTransform[] transforms)
        {
            if (transforms == null)
                throw new ArgumentNullException(StringTable.lhh());

            if (transforms.Length == 0)
                throw new ArgumentException(StringTable.lwi());

            CompositeColorTransform.ValidateColorSpaces(transforms);

            // Unlike the overload above, this one uses the given end formats instead of taking
            // them from the first and last transforms.
            return new SimpleCompositeColorTransform(description, transforms, sourceColorFormat, destColorFormat);
        }

        internal static SimpleCompositeColorTransform CreateWithFormats(string description, ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat, params ColorTransform[] transforms)
        {
            if (transforms == null)
                throw new ArgumentNullException(StringTable.lhh());

            if (transforms.Length == 0)
                throw new ArgumentException(StringTable.lwi());

            return new SimpleCompositeColorTransform(description, transforms, sourceColorFormat, destColorFormat);
		}

		#endregion
	}
}
