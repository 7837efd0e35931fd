using System;
using System.ComponentModel;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents an annotation metadata.
    /// </summary>
    public class AnnotationsMetadata : MetadataNode
    {

        #region Fields

        /// <summary>
        /// Annotation as byte array.
        /// </summary>
        byte[] _value;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationsMetadata"/> class.
        /// </summary>
        /// <param name="name">Name of the node.</param>
        protected AnnotationsMetadata(string name)
            : base(name)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether metadata node can be removed from parent node.
        /// </summary>
        /// <returns>
        /// <b>True</b> if metadata node can be removed from parent node; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanRemove
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the value of node.
        /// </summary>
        public override object Value
        {
            get
            {
                // Value and ValueAsByteArray are the same data. Overriding the byte-array property
                // also redirects Value.
                return ValueAsByteArray;
            }
            set
            {
                ValueAsByteArray = (byte[])value;
            }
        }

        /// <summary>
        /// Gets or sets annotation as a byte array.
        /// </summary>
        [Description("Byte array as value of the node.")]
        public virtual byte[] ValueAsByteArray
        {
            get
            {
                return _value;
            }
            set
            {
                // The array is stored by reference, not copied.
                _value = value;
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Copies all subnodes from current node to the specified destination node.
        /// </summary>
        /// <param name="node">The destination node.</param>
        /// <returns>
        /// <b>False</b> - do not copy next nodes; <b>True</b> - copy next nodes.
        /// </returns>
        public override bool CopyTo(MetadataNode node)
        {
            // Copying onto itself is skipped. The destination must be an AnnotationsMetadata, or
            // the cast throws.
            if (node != this)
                ((AnnotationsMetadata)node).ValueAsByteArray = ValueAsByteArray;
            return true;
        }

        /// <summary>
        /// Method, that is called, when metadata node is removed from parent node.
        /// </summary>
        protected override void OnRemoved()
        {
            // Going through the virtual setter means subclasses clear their page storage and raise
            // OnChanged.
            ValueAsByteArray = null;
        }

        #endregion

    }
}
