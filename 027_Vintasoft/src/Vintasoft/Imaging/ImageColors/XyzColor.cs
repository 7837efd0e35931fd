using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;

namespace Vintasoft.Imaging.ImageColors
{
    /// <summary>
    /// Specifies a color in XYZ color space.
    /// </summary>
    /// <remarks>
    /// The CIE Xyz is defining the relationship between wavelengths in
    /// the visible spectrum and the colors which are perceived by humans.
    /// The three variables Xyz are representing the responses of the
    /// three types of cones in the human color vision. The Y-parameter
    /// has been defined to match the lightness perceived by humans.
    /// </remarks>
    [Serializable()]
    public class XyzColor : ColorBase, ISerializable
    {

        #region Fields

        /// <summary>
        /// The X position.
        /// </summary>
        private double _x;

        /// <summary>
        /// The Y position.
        /// </summary>
        private double _y;

        /// <summary>
        /// The Z position.
        /// </summary>
        private double _z;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XyzColor"/> class.
        /// </summary>
        /// <param name="x">The X position (can be 0 - 100).</param>
        /// <param name="y">The Y position (can be 0 - 100).</param>
        /// <param name="z">The Z position (can be 0 - 100).</param>
        /// <include file='IncludeImageColors.xml' path='ImageColors/XyzColor/XyzColor[@name="Constructor"]/*' />
        public XyzColor(double x, double y, double z)
            : base()
        {
            // Values are stored as given with no clamping, so callers can pass components outside
            // the 0 to 100 range the parameter docs mention.
            _x = x;
            _y = y;
            _z = z;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XyzColor"/> class with
        /// the specified serialization and context.
        /// </summary>
        /// <param name="info">Object that stores all the data needed to serialize or
        /// deserialize the XyzColor object.</param>
        /// <param name="context">The destination context.</param>
        /// <include file='IncludeImageColors.xml' path='ImageColors/XyzColor/XyzColor[@name="info-context"]/*' />
        public XyzColor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // The keys "X", "Y" and "Z" must match the names written in GetObjectData, or
            // deserialization throws because a member is missing.
            _x = info.GetDouble("X");
            _y = info.GetDouble("Y");
            _z = info.GetDouble("Z");
        }
        #endregion



        #region Properties

        /// <summary>
        ///  Gets the X position.
        /// </summary>
        /// <value>The x position.</value>
        /// <include file='IncludeImageColors.xml' path='ImageColors/XyzColor/X/*' />
        public double X
        {
            get
            {
                return _x;
            }
        }


        /// <summary>
        /// Gets the Y position.
        /// </summary>
        /// <value>The Y position.</value>
        /// <include file='IncludeImageColors.xml' path='ImageColors/XyzColor/Y/*' />
        public double Y
        {
            get
            {
                return _y;
            }
        }


        /// <summary>
        ///  Gets the Z position.
        /// </summary>
        /// <value>The Z position.</value>
        /// <include file='IncludeImageColors.xml' path='ImageColors/XyzColor/Z/*' />
        public double Z
        {
            get
            {
                return _z;
            }
        }
        #endregion



        #region Methods

        /// <summary>
        /// Converts this color to color of class <see cref="System.Drawing.Color"/>.
        /// </summary>
        /// <returns>Converted color.</returns>
        /// <exception name="NotImplementedException">Conversion is not implemented for <see cref="XyzColor"/>.</exception>
        public override System.Drawing.Color ToColor()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Converts this color to color of type <see cref="Argb32Color"/>.
        /// </summary>
        /// <returns>Converted color.</returns>
        /// <exception name="NotImplementedException">Conversion is not implemented for <see cref="XyzColor"/>.</exception>
        /// <include file='IncludeImageColors.xml' path='ImageColors/XyzColor/ToArgb32Color/*' />
        public override Argb32Color ToArgb32Color()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the full name for this instance.
        /// </summary>
        /// <returns>
        /// The full name for this instance.
        /// </returns>
        /// <include file='IncludeImageColors.xml' path='ImageColors/XyzColor/ToString/*' />
        public override string ToString()
        {
            // The format uses the current culture, so the decimal separator can differ between
            // machines; the result is meant for display and is not parsed back.
            return String.Format("{0}, {1}, {2}", _x, _y, _z);
        }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination <see cref="StreamingContext"/> for this serialization.</param>
        /// <include file='IncludeImageColors.xml' path='ImageColors/XyzColor/GetObjectData/*' />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // The base data is written first so that the deserializing constructor, which calls
            // the base constructor before reading "X", "Y" and "Z", finds it.
            base.GetObjectData(info, context);

            info.AddValue("X", this.X);
            info.AddValue("Y", this.Y);
            info.AddValue("Z", this.Z);
        }


        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            XyzColor objectToCompare = obj as XyzColor;
            if (objectToCompare == null)
                return false;

            // Components are compared exactly, so values that differ only by floating-point
            // rounding are treated as different colors.
            return this.X == objectToCompare.X &&
                   this.Y == objectToCompare.Y &&
                   this.Z == objectToCompare.Z;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // The hash comes from the base class and ignores X, Y and Z, so two equal colors are
            // not guaranteed to get the same hash in a dictionary or hash set.
            return base.GetHashCode();
        }
        #endregion

    }
}
