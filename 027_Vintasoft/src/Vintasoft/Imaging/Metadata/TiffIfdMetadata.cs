using System;
using System.ComponentModel;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    ///  Represents a TIFF IFD metadata of metadata tree.
    /// </summary>
    public class TiffIfdMetadata : MetadataNode
    {
        #region Fields

        /// <summary>
        /// The TIFF tag metadata of the metadata node.
        /// </summary>
        TiffTag _tiffTag;

        /// <summary>
        /// The TIFF image file directory of the metadata node.
        /// </summary>
        TiffImageFileDirectory _ifd;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffIfdMetadata"/> class.
        /// </summary>
        /// <param name="tag">The TIFF tag metadata of the metadata node.</param>
        public TiffIfdMetadata(TiffTag tag)
            : this(tag.Name, (TiffImageFileDirectory)tag.Data)
        {
            // Only nodes built from a tag have an Id. The constructor that takes a name leaves it
            // at 0.
            _tiffTag = tag;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffIfdMetadata"/> class.
        /// </summary>
        /// <param name="name">Name of the metadata node.</param>
        /// <param name="ifd">The TIFF image file directory of the metadata node.</param>
        public TiffIfdMetadata(string name, TiffImageFileDirectory ifd)
            : base(name)
        {
            // Every child node wraps a tag of this same directory, so later edits change the
            // directory itself.
            if (ifd == null)
                throw new ArgumentNullException();

            _ifd = ifd;
            TiffTagCollection tags = ifd.Tags;
            for (int i = 0; i < tags.Count; i++)
            {
                try
                {
                    // A tag that fails to convert becomes a BadMetadataNode named by its ID. This
                    // way one faulty tag does not abort building the rest of the tree.
                    AddChild(CreateMetadataNode(tags, tags[i]));
                }
                catch (Exception ex)
                {
                    AddChild(new BadMetadataNode(tags[i].Id.ToString(), ex));
                }
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the value of node.
        /// </summary>
        /// <value>The value of node.</value>
        public override object Value
        {
            get
            {
                return ImageFileDirectory;
            }
            set
            {
                // The directory node cannot be assigned. Edit its tags through the child nodes
                // instead.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Gets a value indicating whether metadata node can be removed from parent node.
        /// </summary>
        /// <returns>
        /// <c>True</c> if metadata node can be removed from parent node; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanRemove
        {
            get
            {
                return true;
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
                if (_tiffTag == null)
                    return 0;
                return _tiffTag.Id;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="TiffIfdMetadata"/> has its value .
        /// </summary>
        /// <returns>
        /// <b>True</b> if this node has a value; otherwise, <c>false</c>.
        /// </returns>
        public override bool HasValue
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the TIFF image file directory of the metadata node.
        /// </summary>
        [Description("Image File Directory of this metadata node.")]
        public TiffImageFileDirectory ImageFileDirectory
        {
            get
            {
                return _ifd;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Removes metadata node from this node.
        /// </summary>
        /// <param name="node">The metadata node.</param>
        /// <returns><b>True</b> if node is removed; otherwise, <c>false</c></returns>
        public override bool RemoveChild(MetadataNode node)
        {
            // The backing tag is removed from the directory only after the tree removal succeeds,
            // so the tree and the tags stay in step.
            bool res = base.RemoveChild(node);
            if (res)
            {
                if (node is TiffTagMetadata)
                    _ifd.Tags.Remove((ushort)((TiffTagMetadata)node).Id);
                else if (node is TiffIfdMetadata)
                    _ifd.Tags.Remove((ushort)((TiffIfdMetadata)node).Id);
            }
            return res;
        }

        /// <summary>
        /// Copies all subnodes from current node to the specified destination node.
        /// </summary>
        /// <param name="node">The destination node.</param>
        /// <returns>
        /// <c>False</c> - do not copy next nodes; <c>True</c> - copy next nodes.
        /// </returns>
        public override bool CopyTo(MetadataNode node)
        {
            // Tag values are copied, but child directories are recreated empty. Returning false
            // stops the generic copier, which then fills those directories itself. The read-only
            // tags describe the destination's own image data, so they are not copied.
            TiffIfdMetadata ifd = (TiffIfdMetadata)node;
            foreach (MetadataNode child in Children)
            {
                if (child.CanCopy && !child.IsReadOnly)
                {
                    if (child is TiffTagMetadata)
                    {
                        TiffTagMetadata tag = (TiffTagMetadata)child;
                        ifd.SetTiffTagMetadata(tag.Id, tag.Value);
                    }
                    else
                        if (child is TiffIfdMetadata)
                        {
                            TiffIfdMetadata childIfd = (TiffIfdMetadata)child;
                            ifd.SetTiffTagMetadata(childIfd.Id, new TiffImageFileDirectory(new TiffTagCollection()));
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the child node of specified type that stands for the TIFF tag with specified ID.
        /// </summary>
        /// <param name="tagId">ID of TIFF tag.</param>
        /// <returns>The child node, or null if this node has no such child.</returns>
        public T FindChildNode<T>(TiffTagId tagId) where T : MetadataNode
        {
            foreach (MetadataNode child in Children)
            {
                T node = child as T;
                if (node == null)
                    continue;
                if ((child is TiffIfdMetadata && ((TiffIfdMetadata)child).Id == (int)tagId) ||
                    (child is TiffTagMetadata && ((TiffTagMetadata)child).Id == (int)tagId))
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Gets the value of TIFF tag metadata.
        /// </summary>
        /// <param name="tiffTagId">ID of TIFF tag metadata.</param>
        /// <returns>Value of TIFF tag metadata.</returns>
        public object GetTiffTagMetadata(int tiffTagId)
        {
            // Only the first matching plain tag node is returned. Directory children are not
            // searched, and null means the tag was not found.
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is TiffTagMetadata)
                {
                    TiffTagMetadata tag = Children[i] as TiffTagMetadata;
                    if (tag.Id == tiffTagId)
                        return tag.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the value of TIFF tag metadata.
        /// </summary>
        /// <param name="tiffTagId">ID of TIFF tag metadata.</param>
        /// <param name="tiffTagValue">Value of TIFF tag.</param>
        public void SetTiffTagMetadata(int tiffTagId, object tiffTagValue)
        {
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is TiffTagMetadata)
                {
                    TiffTagMetadata tag = Children[i] as TiffTagMetadata;
                    if (tag.Id == tiffTagId)
                    {
                        // Updating the existing node keeps the node and its tag in the tree rather
                        // than adding a duplicate.
                        tag.Value = tiffTagValue;
                        return;
                    }
                }
                else if (Children[i] is TiffIfdMetadata)
                {
                    TiffIfdMetadata ifd = Children[i] as TiffIfdMetadata;
                    if (ifd.Id == tiffTagId)
                    {
                        TiffImageFileDirectory oldIfd = (TiffImageFileDirectory)ifd.Value;
                        TiffImageFileDirectory newIfd = (TiffImageFileDirectory)tiffTagValue;

                        // The existing directory object is refilled in place, so references to it
                        // stay valid. The value must be a TiffImageFileDirectory, or the cast
                        // throws.
                        oldIfd.Tags.Clear();
                        for (int k = 0; k < newIfd.Tags.Count; k++)
                        {
                            oldIfd.Tags.Add(newIfd.Tags[k]);
                        }
                        return;
                    }
                }
            }

            // The tag is new, so it is added both to the directory and to the tree. tiffTagId is
            // cast to ushort, so IDs above 65535 wrap around.
            TiffTag tiffTag = new TiffTag((ushort)tiffTagId, tiffTagValue);
            _ifd.Tags.Add(tiffTag);
            MetadataNode node = CreateMetadataNode(_ifd.Tags, tiffTag);
            Children.Add(node);
        }

        /// <summary>
        /// Creates TIFF metadata node.
        /// </summary>
        /// <param name="tags">TIFF tags of TIFF metadata tree.</param>
        /// <param name="tag">TIFF tag of TIFF metadata node.</param>
        /// <returns>TIFF metadata node.</returns>
        protected virtual MetadataNode CreateMetadataNode(TiffTagCollection tags, TiffTag tag)
        {
            // The node type follows the data type: a single directory, an array of directories, or
            // a plain tag.
            if (tag.Data is TiffImageFileDirectory)
                return new TiffIfdMetadata(tag);
            if (tag.Data is TiffImageFileDirectory[])
                return new TiffTagIfdArrayMetadata(tag);
            return new TiffTagMetadata(tag);
        }

        #endregion

    }
}
