using System;
using System.ComponentModel;

using Vintasoft.Imaging.TypeConverters;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Result of <see cref="GetThresholdCommand"/> command.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SimpleTypeConverter<GetThresholdCommandResult>))]
    public class GetThresholdCommandResult : ProcessingCommandResult
    {

        #region Fields

        /// <summary>
        /// Kept on the 0 to 765 scale that BinarizeCommand.Threshold uses.
        /// </summary>
        int _threshold;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetThresholdCommandResult"/> class.
        /// </summary>
        public GetThresholdCommandResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetThresholdCommandResult"/> class.
        /// </summary>
        /// <param name="threshold">Binarization threshold of the image.
        /// Possible values are from 0 (black) to 765 (white).</param>
        internal GetThresholdCommandResult(int threshold)
        {
            _threshold = threshold;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets binarization threshold of the image.
        /// </summary>
        /// <value>
        /// Binarization threshold of the image.
        /// Possible values are from 0 (black) to 765 (white).
        /// </value>
        [ReadOnly(true)]
        [Description("Binarization threshold of the image.\r\n" +
            "Possible values from 0 to 765.")]
        public int Threshold
        {
            get
            {
                return _threshold;
            }
        }

        #endregion

    }
}
