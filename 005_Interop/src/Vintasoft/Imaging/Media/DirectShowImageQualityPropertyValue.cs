namespace Vintasoft.Imaging.Media
{
    /// <summary>
    /// A value of a image quality property of a DirectShow camera, and whether the camera sets it itself.
    /// </summary>
    public sealed class DirectShowImageQualityPropertyValue
    {

        #region Fields

        readonly int _value;
        readonly bool _auto;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectShowImageQualityPropertyValue"/> class.
        /// </summary>
        /// <param name="value">The property value.</param>
        /// <param name="auto">
        /// <b>True</b>, if the camera sets the property itself (auto mode);
        /// <b>false</b>, if it keeps the value (manual mode).
        /// </param>
        public DirectShowImageQualityPropertyValue(int value, bool auto)
        {
            _value = value;
            _auto = auto;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the property value.
        /// </summary>
        public int Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the camera sets the property itself.
        /// </summary>
        public bool Auto
        {
            get
            {
                return _auto;
            }
        }

        #endregion

    }
}
