using System;
using System.ComponentModel;

using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.TypeConverters;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Presents the result of execution of processing command.
    /// </summary>
    [TypeConverter(typeof(SimpleTypeConverter<HasCertainColorCommandResult>))]
    [Serializable]
    public class HasCertainColorCommandResult : ProcessingCommandResult
    {
        #region Fields

        /// <summary>
        /// Both fields are set only by the internal constructor; with the parameterless
        /// constructor, HasColor is false and Color is null.
        /// </summary>
        bool _result;
        ColorBase _color;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HasCertainColorCommandResult"/> class.
        /// </summary>
        public HasCertainColorCommandResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HasCertainColorCommandResult"/> class.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="result">A value indicating whether the image has the color.</param>
        internal HasCertainColorCommandResult(ColorBase color, bool result)
        {
            // Keeps a reference to the searched colour, not a copy.
            _color = color;
            _result = result;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether the image has the specified color.
        /// </summary>
        [Description("Indicates whether the image has the specified color.")]
        [ReadOnly(true)]
        public bool HasColor
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// Gets the color that was searched for in the image.
        /// </summary>
        [Description("Color searched in image.")]
        [ReadOnly(true)]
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
