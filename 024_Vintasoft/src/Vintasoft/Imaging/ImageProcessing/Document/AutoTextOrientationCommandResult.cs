using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Imaging.ImageProcessing.Transforms;
using System.ComponentModel;
using System;
using Vintasoft.Imaging.ImageProcessing;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
    /// <summary>
    /// The result of the command, which normalizes the text orientation in the image.
    /// </summary>
    [TypeConverter(typeof(SimpleTypeConverter<AutoTextOrientationCommandResult>))]
    [Serializable]
    public class AutoTextOrientationCommandResult : ProcessingCommandResult
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoTextOrientationCommandResult"/> class.
        /// </summary>
        /// <param name="isTextOrientationDetermined">Determines whether orientation of text in the image is detected.</param>
        /// <param name="rotation">The rotation, which is applied to the image.</param>
        /// <param name="confidence">Confidence.</param>
        internal AutoTextOrientationCommandResult(bool isTextOrientationDetermined,
            ImageRotateFlipType rotation, double confidence)
        {
            // The rotation is the one the command applies to undo the detected orientation, not
            // the detected orientation itself.
            _isTextOrientationDetermined = isTextOrientationDetermined;
            // RotateNoneFlipNone is stored both for upright text and for an undetermined result,
            // so IsOrientationDetermined tells them apart.
            _rotation = rotation;
            // Confidence can be non-zero even when the orientation is undetermined, because it is
            // set before the MinConfidence threshold is checked.
            _confidence = confidence;
        }
        #endregion



        #region Properties

        bool _isTextOrientationDetermined;
        /// <summary>
        /// Gets a value indicating whether orientation of text in the image is detected.
        /// </summary>
        /// <value>
        /// <b>true</b> - orientation of text in the image was detected;<br />
        /// <b>false</b> - orientation of text in the image was not detected.
        /// </value>
        [ReadOnly(true)]
        [Description("Indicates whether orientation of the image is determined.")]
        public bool IsOrientationDetermined
        {
            get
            {
                return _isTextOrientationDetermined;
            }
        }


        ImageRotateFlipType _rotation;
        /// <summary>
        /// Gets the applied rotation.
        /// </summary>
        /// <value>The applied rotation.</value>
        [ReadOnly(true)]
        [Description("Rotation applied to the image.")]
        public ImageRotateFlipType AppliedRotation
        {
            get
            {
                return _rotation;
            }
        }


        double _confidence;
        /// <summary>
        /// Gets the confidence of this instance.
        /// </summary>
        /// <value>The confidence.</value>
        [Description("Confidence of result.")]
        [ReadOnly(true)]
        public double Confidence
        {
            get
            {
                return _confidence;
            }
        }
        #endregion
    }
}
