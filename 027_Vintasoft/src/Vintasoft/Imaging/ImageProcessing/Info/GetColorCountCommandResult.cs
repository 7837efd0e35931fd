using System;
using System.ComponentModel;

using Vintasoft.Imaging.TypeConverters;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Result of <see cref="GetColorCountCommand"/> command.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SimpleTypeConverter<GetColorCountCommandResult>))]
    public class GetColorCountCommandResult : ProcessingCommandResult
    {

        #region Fields

        int _colorCount;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetColorCountCommandResult"/> class.
        /// </summary>
        public GetColorCountCommandResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetColorCountCommandResult"/> class.
        /// </summary>
        /// <param name="colorCount">Number of unique colors in the image.</param>
        internal GetColorCountCommandResult(int colorCount)
        {
            _colorCount = colorCount;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the number of unique colors in the image.
        /// </summary>
        /// <value>
        /// Number of unique colors in the image.
        /// </value>
        [ReadOnly(true)]
        [Description("Number of unique colors in the image.")]
        public int ColorCount
        {
            get
            {
                return _colorCount;
            }
        }

        #endregion

    }
}
