using System;

namespace App
{
    /// <summary>
    /// Maps a value from a source range to a target range and tracks changes of the mapped value.
    /// </summary>
    internal class ScaleModel
    {
        int _positionIndex;

        float _sourceMin;
        float _sourceMax;
        float _targetMin;
        float _targetMax;

        float _committedScaledValue;
        float _scaledValue;

        int _committedPixel;
        int _pixel;

        float _value;

        /// <summary>
        /// The committed fields start at their minimum values so that HasChanged and
        /// HasPixelChanged report true until the first commit. _value starts at float.MinValue so
        /// that the Value setter below always runs at least once.
        /// </summary>
        internal ScaleModel(float sourceMin, float sourceMax, float targetMin, float targetMax)
        {
            _sourceMin = sourceMin;
            _sourceMax = sourceMax;
            _targetMin = targetMin;
            _targetMax = targetMax;
            _committedScaledValue = float.MinValue;
            _committedPixel = int.MinValue;
            _value = float.MinValue;
            Value = sourceMin;
        }

        internal ScaleModel(float sourceMin, float sourceMax)
            : this(sourceMin, sourceMax, 0f, 100f)
        {
        }

        /// <summary>
        /// With count items the indices run from 0 to count - 1. For count 5, index 2 maps to 50.
        /// When count is 1 the source range is empty and the division in Value gives NaN.
        /// </summary>
        internal ScaleModel(int count)
            : this(0f, count - 1, 0f, 100f)
        {
        }

        internal int PositionIndex
        {
            get
            {
                return _positionIndex;
            }
            set
            {
                _positionIndex = value;
            }
        }

        internal float Value
        {
            get
            {
                return _value;
            }
            set
            {
                // The scaled value is recomputed only when the input changes. Setting the same
                // value again keeps the pending change state as it is.
                if (_value != value)
                {
                    _value = value;
                    float offset = value - _sourceMin;
                    // Because of Math.Abs on the offset, values below sourceMin land above
                    // targetMin rather than below it, and the result is capped at targetMax. For
                    // source 0..4 and target 0..100, value 3 gives 75.
                    _scaledValue = Math.Min(_targetMax, _targetMin + Math.Abs(_targetMax - _targetMin) * Math.Abs(offset / (_sourceMax - _sourceMin)));
                    // The rounded value is tracked separately, so a caller can skip redraws when
                    // the scaled value moves by less than one pixel.
                    _pixel = (int)Math.Round(_scaledValue);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the scaled value differs from the last committed one.
        /// </summary>
        internal bool HasChanged
        {
            get
            {
                return _scaledValue != _committedScaledValue;
            }
        }

        /// <summary>
        /// Commits the scaled value and returns it.
        /// </summary>
        internal float CommitValue
        {
            get
            {
                _committedScaledValue = _scaledValue;
                return _scaledValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the rounded scaled value differs from the last committed one.
        /// </summary>
        internal bool HasPixelChanged
        {
            get
            {
                return _pixel != _committedPixel;
            }
        }

        /// <summary>
        /// Commits the rounded scaled value and returns it.
        /// </summary>
        internal int CommitPixel
        {
            get
            {
                _committedPixel = _pixel;
                return _pixel;
            }
        }
    }
}
