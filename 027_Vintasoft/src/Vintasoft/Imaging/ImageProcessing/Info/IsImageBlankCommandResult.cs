using System;
using System.ComponentModel;

using Vintasoft.Imaging.TypeConverters;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Result of <see cref="IsImageBlankCommand"/> command.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SimpleTypeConverter<IsImageBlankCommandResult>))]
    public class IsImageBlankCommandResult : ProcessingCommandResult
    {

        #region Fields

        bool _isImageBlank;
        /// <summary>
        /// Both levels are fractions from 0 to 1, and the result flags the image as blank by
        /// comparing them.
        /// </summary>
        float _noiseLevel;
        float _maxNoiseLevel;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IsImageBlankCommandResult"/> class.
        /// </summary>
        public IsImageBlankCommandResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsImageBlankCommandResult"/> class.
        /// </summary>
        /// <param name="isImageBlank">Indicates whether the image is blank.</param>
        /// <param name="noiseLevel">Detected noise level.</param>
        /// <param name="maxNoiseLevel">Permitted noise level.</param>
        internal IsImageBlankCommandResult(bool isImageBlank, float noiseLevel, float maxNoiseLevel)
        {
            _isImageBlank = isImageBlank;
            _noiseLevel = noiseLevel;
            _maxNoiseLevel = maxNoiseLevel;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether the image is blank.
        /// </summary>
        /// <value>
        /// True - image is blank; otherwise, <b>false</b>.
        /// </value>
        [ReadOnly(true)]
        [Description("Indicates whether the image is blank.")]
        public bool IsImageBlank
        {
            get
            {
                return _isImageBlank;
            }
        }

        /// <summary>
        /// Gets the detected noise level.
        /// </summary>
        /// <value>
        /// Detected noise level. Possible values from 0 (0%) to 1 (100%).
        /// </value>
        [ReadOnly(true)]
        [Description("Detected noise level.\r\nPossible values from 0 (0%) to 1 (100%).")]
        public float NoiseLevel
        {
            get
            {
                return _noiseLevel;
            }
        }

        /// <summary>
        /// Gets the permitted noise level.
        /// </summary>
        /// <value>
        /// Permitted noise level. Possible values from 0 (0%) to 1 (100%).
        /// </value>
        [ReadOnly(true)]
        [Description("Permitted noise level.\r\nPossible values from 0 (0%) to 1 (100%).")]
        public float MaxNoiseLevel
        {
            get
            {
                return _maxNoiseLevel;
            }
        }

        #endregion

    }
}
