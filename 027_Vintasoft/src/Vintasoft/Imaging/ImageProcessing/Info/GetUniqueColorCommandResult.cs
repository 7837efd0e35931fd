using System;
using System.ComponentModel;

using Vintasoft.Imaging.TypeConverters;

using ColorBase = Vintasoft.Imaging.ImageColors.ColorBase;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Represents the results of <see cref="GetUniqueColorCommand"/> processing command.
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(SimpleTypeConverter<GetUniqueColorCommandResult>))]
    public class GetUniqueColorCommandResult : ProcessingCommandResult
    {

        #region Fields

        /// <summary>
        /// Determines whether one color is detected in image.
        /// </summary>
        bool _isColorDetected;

        /// <summary>
        /// Unique color of image.
        /// </summary>
        ColorBase _color;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the GetUniqueColorCommandResult class.
        /// </summary>
        public GetUniqueColorCommandResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GetUniqueColorCommandResult class.
        /// </summary>
        /// <param name="isColorDetected">The unique color is detected or not.</param>
        /// <param name="color">Detected unique image color.</param>
        internal GetUniqueColorCommandResult(bool isColorDetected, ColorBase color)
        {
            // color is null whenever isColorDetected is false. The parameterless constructor
            // leaves false and null, which matches "not detected".
            _isColorDetected = isColorDetected;
            _color = color;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets an value indicating whether one color is detected in an image.
        /// </summary>
        /// <value>
        ///   <see langword="true"/> if one color is detected in an image;
        ///   otherwise, <see langword="false"/>.
        /// </value>
        public bool IsColorDetected
        {
            get
            {
                return _isColorDetected;
            }
        }

        /// <summary>
        /// Gets the unique color of an image.
        /// </summary>
        /// <value>
        /// The color of image.
        /// </value>
        public ColorBase Color
        {
            get
            {
                return _color;
            }
        }

        #endregion

    }
}
