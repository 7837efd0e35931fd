namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a node of image metadata with a <see cref="System.String"/> value.
    /// </summary>
    public class StringMetadataNode : TypedMetadataNode<string>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StringMetadataNode"/> class.
        /// </summary>
        /// <param name="name">Name of the node.</param>
        protected StringMetadataNode(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringMetadataNode"/> class.
        /// </summary>
        /// <param name="name">Name of the node.</param>
        /// <param name="value">Value of the node.</param>
        public StringMetadataNode(string name, string value)
            : base(name, value)
        {
        }

        #endregion

    }
}
