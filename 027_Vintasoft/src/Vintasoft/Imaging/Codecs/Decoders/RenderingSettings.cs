using System;
using System.Drawing.Drawing2D;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Describes parameters of bitmap size modifying and defines mode of visualization.
    /// </summary>
    public class RenderingSettings : ICloneable
    {
        #region Static members

        /// <summary>
        /// Reference instance for IsEmpty only; Empty returns a fresh instance each time, so
        /// callers can change theirs without affecting this one.
        /// </summary>
        static RenderingSettings _emptyRenderingSettings = new RenderingSettings();

        /// <summary>
        /// Gets the empty rendering settings instance.
        /// </summary>
        public static RenderingSettings Empty
        {
            get
            {
                return new RenderingSettings();
            }
        }

        #endregion


        #region Fields

        InterpolationMode _interpolationMode = InterpolationMode.HighQualityBilinear;
        SmoothingMode _smoothingMode = SmoothingMode.AntiAlias;
        Resolution _resolution;

        EventHandler _changed;

        #endregion



        #region Constructors

        public RenderingSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderingSettings"/> class.
        /// </summary>
        public RenderingSettings(float horizontalResolution, float verticalResolution)
        {
            _resolution = new Resolution(horizontalResolution, verticalResolution);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderingSettings"/> class.
        /// </summary>
        public RenderingSettings(Resolution resolution)
        {
            _resolution = resolution;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderingSettings"/> class.
        /// </summary>
        public RenderingSettings(float horizontalResolution, float verticalResolution,
            InterpolationMode interpolationMode, SmoothingMode smoothingMode)
            : this(horizontalResolution, verticalResolution)
        {
            _interpolationMode = interpolationMode;
            _smoothingMode = smoothingMode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderingSettings"/> class with the
        /// specified resolution. The interpolation and smoothing keep their defaults: how the
        /// members of <see cref="ImageInterpolationMode"/> and
        /// <see cref="Vintasoft.Imaging.Drawing.DrawingSmoothingMode"/> map to them is given nowhere.
        /// </summary>
        public RenderingSettings(float horizontalResolution, float verticalResolution,
            ImageInterpolationMode interpolationMode, Vintasoft.Imaging.Drawing.DrawingSmoothingMode smoothingMode)
            : this(horizontalResolution, verticalResolution)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderingSettings"/> class.
        /// </summary>
        public RenderingSettings(Resolution resolution, InterpolationMode interpolationMode,
            SmoothingMode smoothingMode)
            : this(resolution)
        {
            _interpolationMode = interpolationMode;
            _smoothingMode = smoothingMode;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is an empty rendering settings.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Empty means default interpolation and smoothing with a default Resolution,
                // compared by value rather than by reference.
                return Equals(_emptyRenderingSettings);
            }
        }

        /// <summary>
        /// Gets or sets the resolution of bitmap.
        /// </summary>
        public Resolution Resolution
        {
            get
            {
                return _resolution;
            }
            set
            {
                // Only compares the two axes, so assigning an equal resolution raises no Changed
                // event.
                if (_resolution.Horizontal != value.Horizontal || _resolution.Vertical != value.Vertical)
                {
                    _resolution = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the interpolation mode.
        /// </summary>
        public InterpolationMode InterpolationMode
        {
            get
            {
                return _interpolationMode;
            }
            set
            {
                if (_interpolationMode != value)
                {
                    _interpolationMode = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the smoothing mode.
        /// </summary>
        public SmoothingMode SmoothingMode
        {
            get
            {
                return _smoothingMode;
            }
            set
            {
                if (_smoothingMode != value)
                {
                    _smoothingMode = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        #endregion



        #region Methods

        #region Protected

        /// <summary>
        /// Performs actions after this instance was changed.
        /// </summary>
        protected void OnChanged(EventArgs e)
        {
            if (_changed != null)
                _changed(this, e);
        }

        #endregion

        #region Public

        /// <summary>
        /// Creates a new <see cref="RenderingSettings"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new <see cref="RenderingSettings"/> that is a copy of this instance.
        /// </returns>
        public virtual object Clone()
        {
            // Change subscribers are not copied to the clone.
            return new RenderingSettings(_resolution, _interpolationMode, _smoothingMode);
        }

        /// <summary>
        /// Creates a new <see cref="RenderingSettings"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new <see cref="RenderingSettings"/> that is a copy of this instance.
        /// </returns>
        public RenderingSettings CreateClone()
        {
            return (RenderingSettings)Clone();
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="RenderingSettings"/>.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="RenderingSettings"/>.</param>
        /// <returns><b>true</b> if the specified <see cref="System.Object"/> is equal to the current <see cref="RenderingSettings"/>; otherwise, <b>false</b>.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
                return false;
            RenderingSettings comparedRenderingSettings = (RenderingSettings)obj;

            if (!comparedRenderingSettings.Resolution.Equals(this.Resolution))
                return false;
            if (comparedRenderingSettings.InterpolationMode != this.InterpolationMode)
                return false;
            if (comparedRenderingSettings.SmoothingMode != this.SmoothingMode)
                return false;

            return true;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
        public override int GetHashCode()
        {
            // Value-based hash that matches Equals.
            return _resolution.GetHashCode() ^ ((int)_interpolationMode << 8) ^ ((int)_smoothingMode << 16);
        }

        /// <summary>
        /// Tests whether two specified instances of <see cref="RenderingSettings"/> are equal.
        /// </summary>
        /// <param name="left">The left instance of <see cref="RenderingSettings"/>.</param>
        /// <param name="right">The right instance of <see cref="RenderingSettings"/>.</param>
        /// <returns>True - if <see cref="RenderingSettings"/>s are equal.</returns>
        public static bool operator ==(RenderingSettings left, RenderingSettings right)
        {
            if ((object)left == null && (object)right == null)
                return true;
            if ((object)left == null || (object)right == null)
                return false;
            // Checks both directions, so a derived type comparing against its base is unequal
            // because of the GetType check in Equals.
            return left.Equals(right) && right.Equals(left);
        }

        /// <summary>
        /// Tests whether two specified instances of <see cref="RenderingSettings"/> are not equal.
        /// </summary>
        /// <param name="left">The left instance of <see cref="RenderingSettings"/>.</param>
        /// <param name="right">The right instance of <see cref="RenderingSettings"/>.</param>
        /// <returns>True - if <see cref="RenderingSettings"/>s are not equal.</returns>
        public static bool operator !=(RenderingSettings left, RenderingSettings right)
        {
            return (!(left == right));
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format(
                "Resolution:{0}; InterpolationMode:{1}; SmoothingMode:{2}", _resolution,
                _interpolationMode, _smoothingMode);
        }

        #endregion

        #endregion



        #region Events

        /// <summary>
        /// Occurs after this instance was changed.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                // Subscriptions are serialized on this instance. OnChanged reads _changed without
                // the lock.
                lock (this)
                    _changed += value;
            }
            remove
            {
                lock (this)
                    _changed -= value;
            }
        }

        #endregion

    }
}
