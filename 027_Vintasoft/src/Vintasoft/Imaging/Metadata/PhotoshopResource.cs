namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a Photoshop image resource: its identifier, name and data.
    /// </summary>
    public class PhotoshopResource
    {
        #region Fields

        int _id;

        string _name;

        byte[] _data;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotoshopResource"/> class.
        /// </summary>
        /// <param name="id">Photoshop resource identifier.</param>
        /// <param name="name">Name of Photoshop resource.</param>
        /// <param name="data">Data of Photoshop resource.</param>
        internal PhotoshopResource(int id, string name, byte[] data)
        {
            _id = id;
            _name = name;
            _data = data;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the identifier of Photoshop resource.
        /// </summary>
        public int Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the name of Photoshop resource.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the data of Photoshop resource.
        /// </summary>
        public byte[] Data
        {
            get { return _data; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the number stored in two bytes, high byte first (Photoshop data is big-endian).
        /// </summary>
        protected static ushort ConvertToNumber(byte high, byte low)
        {
            return (ushort)((high << 8) | low);
        }

        #endregion

    }
}
