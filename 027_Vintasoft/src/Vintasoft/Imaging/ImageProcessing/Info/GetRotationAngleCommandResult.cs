using System;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// The result of "<see cref="Vintasoft.Imaging.ImageProcessing.Info.GetRotationAngleCommand"/>" image processing command.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(Vintasoft.Imaging.SimpleTypeConverter<GetRotationAngleCommandResult>))]
    public class GetRotationAngleCommandResult : Vintasoft.Imaging.ImageProcessing.ProcessingCommandResult
    {

        #region Fields

        /// <summary>
        /// Stays 0 when built with the parameterless constructor, which cannot be told apart from a
        /// detected angle of zero.
        /// </summary>
        double angle;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetRotationAngleCommandResult"/> class.
        /// </summary>
        public GetRotationAngleCommandResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetRotationAngleCommandResult"/> class.
        /// </summary>
        /// <param name="angle">Detected rotation angle of the image.</param>
        internal GetRotationAngleCommandResult(double angle)
        {
            // The value is stored as given, with no range limit or normalisation applied.
            this.angle = angle;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Detected rotation angle, in degrees, of the image.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Description("Detected rotation angle, in degrees, of the image.")]
        public double Angle
        {
            // Read-only; the angle can be set only through the internal constructor, so the result
            // is fixed once created.
            get
            {
                return angle;
            }
        }

        #endregion

    }
}
