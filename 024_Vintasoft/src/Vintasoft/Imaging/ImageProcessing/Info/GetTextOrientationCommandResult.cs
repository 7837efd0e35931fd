using System;
using System.ComponentModel;

using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.TypeConverters;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Contains the result of <see cref="GetTextOrientationCommand"/> image processing command.
    /// </summary>
    [TypeConverter(typeof(SimpleTypeConverter<GetTextOrientationCommandResult>))]
    [Serializable]
    public class GetTextOrientationCommandResult : ProcessingCommandResult
    {
        #region Fields

        /// <summary>
        /// Undefined is the default until the constructor sets it.
        /// </summary>
        ImageOrthogonalOrientation orientation = ImageOrthogonalOrientation.Undefined;
        double confidence;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetTextOrientationCommandResult"/> class.
        /// </summary>
        /// <param name="orientation">The orthogonal orientation of the text in document image.</param>
        /// <param name="confidence">The confidence of result.</param>
        internal GetTextOrientationCommandResult(ImageOrthogonalOrientation orientation, double confidence)
        {
            // Confidence is stored as given; the command produces values between 0 and 1, and 0
            // when the orientation is Undefined from the dominance check.
            this.orientation = orientation;
            this.confidence = confidence;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the orthogonal orientation of the text in the document image.
        /// </summary>
        [Description("The orthogonal orientation of the text in document image.")]
        [ReadOnly(true)]
        public ImageOrthogonalOrientation Orientation
        {
            get
            {
                return orientation;
            }
        }

        /// <summary>
        /// Gets the confidence of the result.
        /// </summary>
        [Description("Confidence of result.")]
        [ReadOnly(true)]
        public double Confidence
        {
            get
            {
                return confidence;
            }
        }

        #endregion

    }
}
