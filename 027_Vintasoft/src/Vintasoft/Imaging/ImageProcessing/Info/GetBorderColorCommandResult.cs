using System;
using System.Drawing;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// The result of the image processing command that searches for the border color of an image.
    /// </summary>
    [Serializable]
    public class GetBorderColorCommandResult : Vintasoft.Imaging.ImageProcessing.ProcessingCommandResult
    {

        #region Fields

        System.Drawing.Color borderColor;
        byte borderColorIndex;
        bool isBorderColorFound;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetBorderColorCommandResult"/> class.
        /// </summary>
        /// <param name="isBorderColorFound">Indicates whether the border color is found.</param>
        /// <param name="borderColor">Border color of the image.</param>
        /// <param name="borderColorIndex">Index of the border color if the image is a palette image.</param>
        internal GetBorderColorCommandResult(bool isBorderColorFound, System.Drawing.Color borderColor, byte borderColorIndex)
        {
            this.isBorderColorFound = isBorderColorFound;
            this.borderColor = borderColor;
            this.borderColorIndex = borderColorIndex;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Indicates whether the border color is found.
        /// </summary>
        public bool IsBorderColorFound
        {
            get
            {
                return isBorderColorFound;
            }
        }

        /// <summary>
        /// Border color of the image.
        /// </summary>
        public System.Drawing.Color BorderColor
        {
            get
            {
                return borderColor;
            }
        }

        /// <summary>
        /// Index of the border color if the image is a palette image.
        /// </summary>
        public byte BorderColorIndex
        {
            get
            {
                return borderColorIndex;
            }
        }

        #endregion
    }
}
