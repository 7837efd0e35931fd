using System;
using EncodedStrings;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Describes a resolution of native image.
    /// </summary>
    public sealed class Resolution
    {

        #region Fields

        /// <summary>
        /// Fields are set only in the constructors, so an instance never changes after creation.
        /// </summary>
        private float _horizontalResolution;
        private float _verticalResolution;
        private UnitOfMeasure _unitOfMeasure;

        #endregion



        #region Properties

        /// <summary>
        /// Gets the horizontal resolution.
        /// </summary>
        public float Horizontal
        {
            get
            {
                return _horizontalResolution;
            }
        }

        /// <summary>
        /// Gets the vertical resolution.
        /// </summary>
        public float Vertical
        {
            get
            {
                return _verticalResolution;
            }
        }

        /// <summary>
        /// Gets the unit of measure of the resolution.
        /// </summary>
        public UnitOfMeasure UnitOfMeasure
        {
            get
            {
                return _unitOfMeasure;
            }
        }

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Resolution"/> class.
        /// Unit of measure is Inches.
        /// </summary>
        /// <param name="horizontal">The horizontal resolution.</param>
        /// <param name="vertical">The vertical resolution.</param>
        public Resolution(float horizontal, float vertical)
        {
            _horizontalResolution = horizontal;
            _verticalResolution = vertical;
            // The two-argument form always means inches.
            _unitOfMeasure = Vintasoft.Twain.UnitOfMeasure.Inches;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Resolution"/> class.
        /// </summary>
        /// <param name="horizontal">The horizontal resolution.</param>
        /// <param name="vertical">The vertical resolution.</param>
        /// <param name="unitOfMeasure">The unit of measure.</param>
        public Resolution(float horizontal, float vertical, UnitOfMeasure unitOfMeasure)
        {
            _horizontalResolution = horizontal;
            _verticalResolution = vertical;
            _unitOfMeasure = unitOfMeasure;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Compares this instance with specified resolution 
        /// and indicates whether the resolutions are equal.
        /// </summary>
        /// <param name="obj">The resolution to compare.</param>
        /// <returns>
        /// Boolean value that indicates whether specified resolution 
        /// is equal to this instance.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Any non-Resolution object, including null, compares unequal.
            Resolution resolution = obj as Resolution;
            if (resolution == null)
                return false;
            // Exact float comparison: 300f and 300.0001f are different resolutions.
            return _horizontalResolution == resolution._horizontalResolution &&
                _verticalResolution == resolution._verticalResolution &&
                _unitOfMeasure == resolution._unitOfMeasure;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="Resolution"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // The unit is left out of the hash; equal instances still hash equally because Equals
            // also requires equal values.
            return _horizontalResolution.GetHashCode() +
                _verticalResolution.GetHashCode();
        }

        /// <summary>
        /// Converts the numeric representation of the value to its equivalent string representation.
        /// </summary>
        /// <returns>
        /// The string representation of the value of this instance.
        /// </returns>
        public override string ToString()
        {
            // Inches use a two-value format; other units add the lower-cased unit name as a third
            // argument.
            if (_unitOfMeasure == UnitOfMeasure.Inches)
                return string.Format(EncodedStringTable.DecodeAt16180Len22(), _horizontalResolution, _verticalResolution);
            else
                return string.Format(EncodedStringTable.DecodeAt15154Len40(), _horizontalResolution, _verticalResolution, _unitOfMeasure.ToString().ToLower());
        }

        #endregion

    }
}
