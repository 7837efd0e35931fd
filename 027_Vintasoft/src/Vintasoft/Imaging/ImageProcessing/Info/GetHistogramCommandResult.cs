using System;
using System.ComponentModel;

using Vintasoft.Imaging.TypeConverters;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Result of <see cref="GetHistogramCommand"/> command.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SimpleTypeConverter<GetHistogramCommandResult>))]
    public class GetHistogramCommandResult : ProcessingCommandResult
    {

        #region Fields

        HistogramType _histogramType;

        /// <summary>
        /// May hold a single channel; for RGB histograms the doc comment names this as the red
        /// channel.
        /// </summary>
        int[] _histogramData;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetHistogramCommandResult"/> class.
        /// </summary>
        public GetHistogramCommandResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetHistogramCommandResult"/> class.
        /// </summary>
        /// <param name="histogramType">Type of the image histogram.</param>
        /// <param name="histogramData">The image histogram data.</param>
        internal GetHistogramCommandResult(HistogramType histogramType, int[] histogramData)
        {
            // The array is stored by reference, so later changes to the caller's array show up
            // through HistogramData.
            _histogramType = histogramType;
            _histogramData = histogramData;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the type of image histogram.
        /// </summary>
        /// <value>
        /// Type of the image histogram.
        /// </value>
        [ReadOnly(true)]
        [Description("Type of the image histogram.")]
        public HistogramType HistogramType
        {
            get
            {
                return _histogramType;
            }
        }

        /// <summary>
        /// Gets the image histogram data.
        /// </summary>
        /// <value>
        /// General histogram data/Red channel histogram data.
        /// </value>
        [ReadOnly(true)]
        [Description("Data of the image histogram.")]
        public int[] HistogramData
        {
            get
            {
                return _histogramData;
            }
        }

        #endregion

    }
}
