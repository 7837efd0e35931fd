using System;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a node of image metadata with an <see cref="Int32"/> value.
    /// </summary>
    public class IntMetadataNode : TypedMetadataNode<int>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="IntMetadataNode"/> class.
        /// </summary>
        /// <param name="name">Name of the node.</param>
        protected IntMetadataNode(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntMetadataNode"/> class.
        /// </summary>
        /// <param name="name">Name of the node.</param>
        /// <param name="value">Value of the node.</param>
        public IntMetadataNode(string name, int value)
            : base(name, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntMetadataNode"/> class.
        /// </summary>
        /// <param name="name">Name of the node.</param>
        /// <param name="value">Value of the node.</param>
        /// <param name="isReadOnly">
        /// <b>True</b> if node is readonly; otherwise, <b>false</b>.
        /// </param>
        public IntMetadataNode(string name, int value, bool isReadOnly)
            : base(name, value, isReadOnly)
        {
        }

        #endregion

    }
}
