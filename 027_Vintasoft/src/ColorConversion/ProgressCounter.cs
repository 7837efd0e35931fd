using System;

namespace ColorConversion
{
    /// <summary>
    /// Turns a position in a range (for example the row index) into a progress percent, and tells
    /// when the percent has moved by a step since it was last reported.
    /// </summary>
    internal class ProgressCounter
    {
        float _min;
        float _max;
        float _step;
        float _scale;
        float _lastReported = float.NaN;

        internal ProgressCounter(int count)
            : this(0f, count, 1f, 100f)
        {
        }

        internal ProgressCounter(float min, float max, float step, float scale)
        {
            _min = min;
            _max = max;
            _step = step;
            _scale = scale;
            CurrentPosition = min;
        }

        internal float CurrentPosition { get; set; }

        internal float ProgressPercent
        {
            get
            {
                if (_max <= _min)
                    return _scale;
                return Math.Min(_scale, Math.Max(0f, (CurrentPosition - _min) / (_max - _min) * _scale));
            }
        }

        /// <summary>
        /// True (and the percent is taken as reported) when the percent moved by at least one step
        /// since the last report.
        /// </summary>
        internal bool IsNecessaryToRaiseProgressEvent
        {
            get
            {
                float percent = ProgressPercent;
                if (!float.IsNaN(_lastReported) && Math.Abs(percent - _lastReported) < _step)
                    return false;
                _lastReported = percent;
                return true;
            }
        }

        internal void SetProgressPart(int position)
        {
            CurrentPosition = position;
        }

        internal bool IsProgressChanged()
        {
            return IsNecessaryToRaiseProgressEvent;
        }
    }
}
