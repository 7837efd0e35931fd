using System;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Represents the resolution of an image, in dots per inch.
    /// </summary>
    [Serializable]
    public struct Resolution
    {

        #region Fields

        float _horizontal;

        float _vertical;

        /// <summary>
        /// The empty resolution.
        /// </summary>
        public static readonly Resolution Empty = new Resolution(0, 0);

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Resolution"/> structure.
        /// </summary>
        /// <param name="horizontal">The horizontal resolution.</param>
        /// <param name="vertical">The vertical resolution.</param>
        public Resolution(float horizontal, float vertical)
        {
            _horizontal = horizontal;
            _vertical = vertical;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the horizontal resolution.
        /// </summary>
        public float Horizontal
        {
            get { return _horizontal; }
        }

        /// <summary>
        /// Gets the vertical resolution.
        /// </summary>
        public float Vertical
        {
            get { return _vertical; }
        }

        /// <summary>
        /// Gets a value indicating whether this resolution is empty.
        /// </summary>
        public bool IsEmpty()
        {
            return _horizontal == 0 && _vertical == 0;
        }

        /// <summary>
        /// Gets the resolution of the screen.
        /// </summary>
        public static Resolution ScreenResolution
        {
            get
            {
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                    return new Resolution(g.DpiX, g.DpiY);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Determines whether two resolutions are equal.
        /// </summary>
        public static bool operator ==(Resolution a, Resolution b)
        {
            return a._horizontal == b._horizontal && a._vertical == b._vertical;
        }

        /// <summary>
        /// Determines whether two resolutions are not equal.
        /// </summary>
        public static bool operator !=(Resolution a, Resolution b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Determines whether the specified object is equal to this resolution.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Resolution && this == (Resolution)obj;
        }

        /// <summary>
        /// Returns a hash code for this resolution.
        /// </summary>
        public override int GetHashCode()
        {
            return _horizontal.GetHashCode() ^ _vertical.GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents this resolution.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}x{1}", _horizontal, _vertical);
        }

        #endregion

    }
}
