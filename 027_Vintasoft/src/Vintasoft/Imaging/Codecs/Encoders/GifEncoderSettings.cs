using System;
using System.ComponentModel;

using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Imaging.Codecs.ImageFiles.Gif;

#pragma warning disable 1591

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Defines settings of <see cref="GifEncoder"/> class.
    /// </summary>
	[TypeConverter(typeof(SimpleTypeConverter<GifEncoderSettings>))]
	public class GifEncoderSettings : EncoderSettings
	{
		#region Fields

		#region Default Fields

        /// <summary>
        /// Width, in pixels, of the Logical Screen.
        /// </summary>
        int _logicalScreenWidth = 0;

        /// <summary>
        /// Height, in pixels, of the Logical Screen.
        /// </summary>
        int _logicalScreenHeight = 0;

        /// <summary>
        /// A value which indicates that the animation sequence 
        /// should be played infinitely.
        /// </summary>
        bool _infiniteAnimation = false;

        /// <summary>
        /// The number of animation cycles.
        /// </summary>
        int _numberOfAnimationCycles = 0;

        /// <summary>
        /// Animation delay (1/100 sec).
        /// </summary>
        int _animationDelay = 0;

        /// <summary>
        /// A page align mode.
        /// </summary>
        PageAlignMode _pageAlign = PageAlignMode.Center;

        /// <summary>
        /// The method of page creating.
        /// </summary>
        CreatePageMethod _createPageMethod = CreatePageMethod.UseGlobalOrLocalPalette;
		
		#endregion

		#endregion



        #region Properties

		#region Encoder parameters

        /// <summary>
        /// A width, in pixels, of the Logical Screen.
        /// </summary>
        [DefaultValue(0)]
        [Description("Width, in pixels, of the Logical Screen.")]
        public int LogicalScreenWidth
        {
            get
            {
                return _logicalScreenWidth;
            }
            set
            {
                _logicalScreenWidth = value;
            }
        }

        /// <summary>
        /// A height, in pixels, of the Logical Screen.
        /// </summary>
        [DefaultValue(0)]
        [Description("Height, in pixels, of the Logical Screen.")]
        public int LogicalScreenHeight
        {
            get
            {
                return _logicalScreenHeight;
            }
            set
            {
                _logicalScreenHeight = value;
            }
        }

        /// <summary>
        /// Enable or disable infinite animation.
        /// </summary>
        [DefaultValue(false)]
        [Description("Indicates whether the animation should be repeated infinitely.")]
        public bool InfiniteAnimation
        {
            set
            {
                _infiniteAnimation = value;
                // Turning infinite playback on resets the cycle count to 0. Turning it off leaves
                // the count unchanged.
                if (value)
                    NumberOfAnimationCycles = 0;
            }
            get
            {
                return _infiniteAnimation;
            }
        }

        /// <summary>
        /// Gets or sets the number of animation cycles. 
        /// </summary>
        [Description("A number of animation cycles.")]
        [DefaultValue(0)]
        public int NumberOfAnimationCycles
        {
            set
            {
                // Accepts 0 to 65535 inclusive (the range of an unsigned 16-bit value); anything
                // else throws without changing the field.
                if (value < 0 || value > 65535)
                    throw new ArgumentOutOfRangeException();
                _numberOfAnimationCycles = value;
            }
            get
            {
                return _numberOfAnimationCycles;
            }
        }

        /// <summary>
        /// Gets or sets the animation delay (1/100 sec).
        /// </summary>
        [Description("Animation delay (1/100 sec).")]
        [DefaultValue(0)]
        public int AnimationDelay
        {
            set
            {
                _animationDelay = value;
            }
            get
            {
                return _animationDelay;
            }
        }

        /// <summary>
        /// Gets or sets the mode of the page align.
        /// </summary>
        [DefaultValue(PageAlignMode.Center)]
        [Description("A page align mode.")]
        public PageAlignMode PageAlign
        {
            set
            {
                _pageAlign = value;
            }
            get
            {
                return _pageAlign;
            }
        }

        /// <summary>
        /// Gets or sets the method of page creating.
        /// </summary>
        [Description("The method of page creating.")]
        [DefaultValue(CreatePageMethod.UseGlobalOrLocalPalette)]
        public CreatePageMethod CreatePageMethod
        {
            set
            {
                _createPageMethod = value;
            }
            get
            {
                return _createPageMethod;
            }
        }
		
		#endregion

		#endregion



		#region Methods

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
            // Every field is copied, so the copy is independent of this instance.
            GifEncoderSettings newSettings = new GifEncoderSettings();
            //
            //  copy settings
            //
            newSettings._animationDelay = this._animationDelay;
            newSettings._createPageMethod = this._createPageMethod;
            newSettings._infiniteAnimation = this._infiniteAnimation;
            newSettings._logicalScreenHeight = this._logicalScreenHeight;
            newSettings._logicalScreenWidth = this._logicalScreenWidth;
            newSettings._numberOfAnimationCycles = this._numberOfAnimationCycles;
            newSettings._pageAlign = this._pageAlign;
            //
            return newSettings;
        }

		#endregion
	}
}
