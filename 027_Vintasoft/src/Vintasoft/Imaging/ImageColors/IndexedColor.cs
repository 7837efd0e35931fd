using System;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// Represents a color as a value in a indexed color space which all color values are
    /// defined by a color palette.
    /// This is a serializable class.
    /// </summary>
    [Serializable]
    public class IndexedColor : ColorBase, ISerializable
    {

        #region Fields

        /// <summary>
        /// The palette may be null. ToColor and ToArgb32Color read the entry at index from it.
        /// </summary>
        Palette palette;

        byte index;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexedColor"/> class with
        /// the specified index value and low-level palette.
        /// </summary>
        /// <param name="palette">The low-level palette.</param>
        /// <param name="index">The index.</param>
        public IndexedColor(Palette palette, byte index)
        {
            this.palette = palette;
            this.index = index;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexedColor"/> class with
        /// the specified index value.
        /// </summary>
        /// <param name="index">The index.</param>
        public IndexedColor(byte index)
            : this(null, index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexedColor"/> class with
        /// the specified color and low-level palette.
        /// </summary>
        /// <param name="palette">The low-level palette.</param>
        /// <param name="color">The color.</param>
        public IndexedColor(Palette palette, ColorBase color)
            : this(palette, 0)
        {
            // The palette must not be null here. A gray palette takes the color's luminance
            // directly as the index; any other palette takes the index of its nearest entry.
            if (palette.IsGray)
                index = color.ToArgb32Color().ComputeLuminance(Vintasoft.Imaging.ImageProcessing.LuminanceComputationMode.Standard);
            else
                index = palette.FindNearestColorIndex(color.ToArgb32Color().GetAsArgb32());
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="IndexedColor"/> class with
        /// low-level palette from the specified serialization info and streaming context.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        public IndexedColor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Deserialization is not supported; this constructor always throws after the base
            // constructor has run.
            throw new NotSupportedException();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets low-level palette of this color.
        /// </summary>
        public Palette Palette
        {
            get
            {
                return palette;
            }
        }

        /// <summary>
        /// Gets index of this color.
        /// </summary>
        public byte Index
        {
            get
            {
                return index;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Converts this color to <see cref="System.Drawing.Color"/>.
        /// </summary>
        public override System.Drawing.Color ToColor()
        {
            // The index selects the palette's ARGB entry, so a palette is required.
            return System.Drawing.Color.FromArgb(palette.GetColor(index));
        }

        /// <summary>
        /// Converts this color to an Argb32Color built from the palette entry at the index.
        /// </summary>
        public override Argb32Color ToArgb32Color()
        {
            return Argb32Color.FromArgb(palette.GetColor(index));
        }


        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        public override bool Equals(object obj)
        {
            IndexedColor index = obj as IndexedColor;
            if (index == null)
                return false;
            // Only the indexes are compared. Two colors on different palettes with the same index
            // are equal.
            return index.Index == this.Index;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Index:{0}", this.index);
        }


        /// <summary>
        /// Throws the <see cref="System.NotSupportedException"/>.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        /// <exception cref="System.NotSupportedException">
        /// Serialization of <see cref="ColorBase"/> object is not supported by this method.
        /// </exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            throw new NotSupportedException();
        }

        #endregion

    }
}
