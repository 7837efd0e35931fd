using System;

using ColorConversion;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a helper for the <see cref="MetadataNode"/>.
    /// </summary>
    public class MetadataTreeHelper
    {
        #region Fields

        /// <summary>
        /// The a metadata node.
        /// </summary>
        readonly MetadataNode _metadataNode;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataTreeHelper"/> class. 
        /// </summary>
        /// <param name="metadataNode">The metadata node.</param>
        public MetadataTreeHelper(MetadataNode metadataNode)
        {
            _metadataNode = metadataNode;
        }

        #endregion


        
        #region Properties

        /// <summary>
        /// Gets a value indicating whether the metadata tree has the VintasoftBinaryAnnotations.
        /// </summary>
        public bool HasVintasoftBinaryAnnotations
        {
            get
            {
                // A node that exists but has no value counts as having no annotations.
                VintasoftBinaryAnnotationsMetadata metadata = _metadataNode.FindChildNode<VintasoftBinaryAnnotationsMetadata>();
                if (metadata == null)
                    return false;
                return metadata.HasValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the metadata tree has the VintasoftXmpAnnotations.
        /// </summary>
        public bool HasVintasoftXmpAnnotations
        {
            get
            {
                VintasoftXmpAnnotationsMetadata metadata = _metadataNode.FindChildNode<VintasoftXmpAnnotationsMetadata>();
                if (metadata == null)
                    return false;
                return metadata.HasValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the metadata tree has the Wang annotations.
        /// </summary>
        public bool HasWangAnnotations
        {
            get
            {
                WangAnnotationsMetadata metadata = _metadataNode.FindChildNode<WangAnnotationsMetadata>();
                if (metadata == null)
                    return false;
                return metadata.HasValue;
            }
        }

        /// <summary>
        /// Gets or sets the byte array which contains an information about Vintasoft annotations in Vintasoft Binary format.
        /// </summary>
        public byte[] VintasoftBinaryAnnotations
        {
            get
            {
                VintasoftBinaryAnnotationsMetadata metadata = _metadataNode.FindChildNode<VintasoftBinaryAnnotationsMetadata>();
                if (metadata != null)                
                    return metadata.ValueAsByteArray;                
                else                
                    return null;
            }
            set
            {
                // Throws for nodes that cannot hold this annotation type, even when the value is
                // null.
                ISupportsVintasoftBinaryAnnotationsMetadata notationNode = _metadataNode as ISupportsVintasoftBinaryAnnotationsMetadata;
                if (notationNode == null)
                {
                    throw new MetadataException(StringTable.SettingVintasoftBinaryAnnotationsIsNotSupported());
                }
                if (value != null)
                {
                    if (notationNode.VintasoftBinaryAnnotations == null)
                        notationNode.CreateVintasoftBinaryAnnotations();
                    // The getter is read again after the create call, so this depends on the
                    // create call having attached the node.
                    notationNode.VintasoftBinaryAnnotations.ValueAsByteArray = value;
                }
                else
                {
                    // A null value removes the node. The removal goes through the annotations
                    // node's own parent, which owns it.
                    if (notationNode.VintasoftBinaryAnnotations != null)
                        notationNode.VintasoftBinaryAnnotations.Parent.RemoveChild(notationNode.VintasoftBinaryAnnotations);
                }
            }
        }

        /// <summary>
        /// Gets or sets the byte array which contains an information about Vintasoft annotations in Vintasoft XMP format.
        /// </summary>
        public byte[] VintasoftXmpAnnotations
        {
            get
            {
                VintasoftXmpAnnotationsMetadata metadata = _metadataNode.FindChildNode<VintasoftXmpAnnotationsMetadata>();
                if (metadata != null) 
                    return metadata.ValueAsByteArray;
                else                
                    return null;
            }
            set
            {
                ISupportsVintasoftXmpAnnotationsMetadata notationNode = _metadataNode as ISupportsVintasoftXmpAnnotationsMetadata;
                if (notationNode == null)
                {
                    throw new MetadataException(StringTable.SettingVintasoftXmpAnnotationsIsNotSupported());
                }
                if (value != null)
                {
                    if (notationNode.VintasoftXmpAnnotations == null)
                        notationNode.CreateVintasoftXmpAnnotations();
                    notationNode.VintasoftXmpAnnotations.ValueAsByteArray = value;
                }
                else
                {
                    if (notationNode.VintasoftXmpAnnotations != null)
                        notationNode.VintasoftXmpAnnotations.Parent.RemoveChild(notationNode.VintasoftXmpAnnotations);
                }
            }
        }

        /// <summary>
        /// Gets or sets the byte array which contains an information about Wang annotations.
        /// </summary>
        public byte[] WangAnnotations
        {
            get
            {
                WangAnnotationsMetadata metadata = _metadataNode.FindChildNode<WangAnnotationsMetadata>();
                if (metadata != null)
                    return metadata.ValueAsByteArray;
                else
                    return null;
            }
            set
            {
                ISupportsWangAnnotationsMetadata notationNode = _metadataNode as ISupportsWangAnnotationsMetadata;
                if (notationNode == null)
                {
                    throw new MetadataException(StringTable.SettingWangAnnotationsIsNotSupported());
                }
                if (value != null)
                {
                    if (notationNode.WangAnnotations == null)
                        notationNode.CreateWangAnnotations();
                    notationNode.WangAnnotations.ValueAsByteArray = value;
                }
                else
                {
                    if (notationNode.WangAnnotations != null)
                        notationNode.WangAnnotations.Parent.RemoveChild(notationNode.WangAnnotations);
                }
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Copies the tree from the source tree to the destination tree.
        /// </summary>
        /// <param name="sourceTree">The source tree.</param>
        /// <param name="destTree">The destination tree.</param>
        public static void CopyTree(MetadataNode sourceTree, MetadataNode destTree)
        {
            // Copying a node onto itself does nothing.
            if (sourceTree == destTree)
                return;

            // Children are walked only when the node's own CopyTo returns false. Each source child
            // is copied into every destination child that has the same name, so duplicate names
            // receive the same copy.
            if (!sourceTree.CopyTo(destTree))
            {
                // copy child nodes
                foreach (MetadataNode sourceNode in sourceTree)
                {
                    foreach (MetadataNode destNode in destTree)
                    {                        
                        if (sourceNode.Name == destNode.Name)
                        {
                            CopyTree(sourceNode, destNode);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
