using System;

using Vintasoft.Imaging.ImageProcessing.Transforms;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Orthogonally rotates a PDF page.
    /// </summary>
    public class PdfPageRotateOrthogonally : PdfPageProcessingCommand
    {
        #region Fields

        /// <summary>
        /// Defaults to 90 degrees; the setter accepts any multiple of 90, including negative values
        /// and zero.
        /// </summary>
        int _rotationAngle = 90;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageRotateOrthogonally"/> class.
        /// </summary>
        /// <param name="rotationAngle">The rotation angle.</param>
        public PdfPageRotateOrthogonally(int rotationAngle)
        {
            RotationAngle = rotationAngle;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of command.
        /// </summary>
        /// <value>
        /// The name of command.
        /// </value>
        public override string Name
        {
            get
            {
                return string.Format(@"RotateOrthogonally{0}°", RotationAngle);
            }
        }

        /// <summary>
        /// Gets or sets the rotation angle.
        /// </summary>
        /// <value>
        /// The rotation angle.
        /// </value>
        public int RotationAngle
        {
            get
            {
                return _rotationAngle;
            }
            set
            {
                // Rejects angles that are not multiples of 90; for example 45 throws, while -270
                // and 450 are accepted.
                if (value % 90 != 0)
                    throw new ArgumentException(@"Rotation angle must be divisible by 90!");

                _rotationAngle = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Executes the specified processing command.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="processingState">State of the processing.</param>
        /// <returns>
        /// Processing result.
        /// </returns>
        public override ProcessingResult Execute(Vintasoft.Imaging.VintasoftImage target, ProcessingState processingState)
        {
            PdfPage page = PdfDocumentController.GetPageAssociatedWithImage(target);

            ProcessingResult result;
            // The image has no associated PDF page, so the raster image itself is rotated.
            if (page == null)
            {
                RotateCommand command = new RotateCommand(RotationAngle);
                command.ExecuteInPlace(target);

                result = new ProcessingTargetChangedResult(this, target);
            }
            else
                result = Execute(page, processingState);

            // Reloads the image after a PDF page change so it reflects the new rotation.
            if (page != null && result is ProcessingTargetChangedResult)
                target.Reload(true);

            return result;
        }

        /// <summary>
        /// Executes the specified processing command.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="processingState">State of the processing.</param>
        /// <returns>
        /// Processing result. 
        /// Will be <b>null</b> if the command does not change the target object.
        /// </returns>
        public override ProcessingResult Execute(PdfPage target, ProcessingState processingState)
        {
            // Normalizes into the 0 to 359 range. For example, 270 + 180 = 450 becomes 90.
            int rotationAngle = target.Rotate + _rotationAngle;
            if (rotationAngle >= 0)
                rotationAngle %= 360;
            else
                rotationAngle = 360 - ((-rotationAngle) % 360);

            // Returns null when the angle is unchanged, for example a 360 degree rotation, so no
            // change is reported.
            if (rotationAngle != target.Rotate)
            {
                target.Rotate = rotationAngle;
                return new ProcessingTargetChangedResult(this, target);
            }
            return null;
        }

        #endregion

    }
}
