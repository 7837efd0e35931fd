using System;
using System.ComponentModel;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents TIFF tag metadata of a TIFF metadata tree.
    /// </summary>
    public class TiffTagMetadata : MetadataNode
    {

        #region Fields

        /// <summary>
        /// The wrapped TIFF tag.
        /// </summary>
        TiffTag _tiffTag;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTagMetadata"/> class.
        /// </summary>
        /// <param name="tag">TIFF tag metadata.</param>
        public TiffTagMetadata(TiffTag tag)
            : base(tag.Name, tag.IsReadOnly)
        {
            // tag.Name is read in the base call before this check runs, so a null tag throws
            // NullReferenceException before it gets here.
            if (tag == null)
                throw new ArgumentNullException();
            _tiffTag = tag;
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
                // Read-only tags cannot be removed.
                return !IsReadOnly;
            }
        }

        /// <summary>
        /// Gets a value indicating whether node can be copied to the other, compatible node.
        /// </summary>
        [Category("Metadata node")]
        public override bool CanCopy
        {
            get
            {
                // Tags whose IDs are listed in SpecialTiffTagId are never copied between trees.
                return !Enum.IsDefined(typeof(SpecialTiffTagId), (ushort)Id);
            }
        }

        /// <summary>
        /// Gets the ID of TIFF tag.
        /// </summary>
        [Description("ID of TIFF tag.")]
        public int Id
        {
            get
            {
                return _tiffTag.Id;
            }
        }

        /// <summary>
        /// Gets the data type of TIFF tag.
        /// </summary>
        [Description("Data type of TIFF tag.")]
        public TiffTagDataType DataType
        {
            get
            {
                return _tiffTag.Type;
            }
        }

        /// <summary>
        /// Gets or sets the node value.
        /// </summary>
        /// <value>The node value.</value>
        [Description("Node value.")]
        [Browsable(true)]
        public override object Value
        {
            get
            {
                return _tiffTag.Data;
            }
            set
            {
                // The value is written straight into the wrapped tag, which belongs to the
                // directory's tag collection.
                _tiffTag.Data = value;
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        #endregion

    }
}
