using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Imaging;
using System.ComponentModel;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents metadata which is stored for GIF file page.
    /// </summary>
    public class GifPageVirtualMetadata : PageMetadata
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GifPageVirtualMetadata"/> class.
        /// </summary>
        public GifPageVirtualMetadata()
            : base(MetadataString.GifPageVirtualMetadataNodeName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GifPageVirtualMetadata"/> class.
        /// </summary>
        /// <param name="nodeName">The name of metadata node.</param>
        protected GifPageVirtualMetadata(string nodeName)
            : base(nodeName)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the duration in milliseconds to display the next frame.
        /// </summary>
        [Browsable(false)]
        public IntMetadataNode Delay
        {
            get
            {
                return FindChildNode<IntMetadataNode>(MetadataString.GifPageVirtualMetadata_Delay);
            }
        }

        /// <summary>
        /// Gets the comment node.
        /// </summary>
        [Browsable(false)]
        public StringMetadataNode Comment
        {
            get
            {
                return FindChildNode<StringMetadataNode>(MetadataString.GifPageVirtualMetadata_Comment);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates the comment node (if the node is absent).
        /// </summary>
        public virtual void CreateComment()
        {
            // The null check keeps this page at no more than one comment node, even after repeated
            // calls.
            if (Comment == null)
                AddChild(new StringMetadataNode(MetadataString.GifPageVirtualMetadata_Comment, ""));
        }



        // ********************************
        // Methods related to serialization
        // ********************************
        
        #region Protected

        /// <summary>
        /// Raises the <see cref="PageMetadata.Saving"/> event.
        /// </summary>
        /// <param name="e">A <see cref="VintasoftImageMetadataSavingEventArgs"/>
        /// that contains the event data.</param>
        protected internal override void OnSaving(VintasoftImageMetadataSavingEventArgs e)
        {
            // Throws InvalidCastException if this page is saved with an encoder other than
            // GifEncoder.
            GifEncoder gifEncoder = (GifEncoder)e.Encoder;

            // the "Delay" node
            IntMetadataNode delay = Delay;
            // An existing Delay node is kept as it is. If it is missing, the value comes from the
            // source image first and from the encoder's AnimationDelay setting otherwise. Either
            // way, every saved page ends up with a Delay node.
            if (delay == null)
            {
                IntMetadataNode srcDelay = e.SourceImageMetadata.MetadataTree.FindChildNode<IntMetadataNode>(MetadataString.GifPageVirtualMetadata_Delay);
                // if metadata contains the "Delay" node
                if (srcDelay != null)
                    // add "Delay" node from source metadata
                    this.Children.Add(new IntMetadataNode(MetadataString.GifPageVirtualMetadata_Delay, srcDelay.TypedValue));
                else
                    // set animation delay from settings
                    this.Children.Add(new IntMetadataNode(MetadataString.GifPageVirtualMetadata_Delay, gifEncoder.Settings.AnimationDelay));
            }

            // the "Comment" node
            StringMetadataNode comment = Comment;
            // Unlike Delay, the comment has no fallback. If neither this tree nor the source has
            // one, no Comment node is added.
            if (comment == null)
            {
                StringMetadataNode srcComment = e.SourceImageMetadata.MetadataTree.FindChildNode<StringMetadataNode>(MetadataString.GifPageVirtualMetadata_Comment);
                // if source metadata contains the "Comment" node
                if (srcComment != null)
                    // add "Comment" node from source metadata
                    this.Children.Add(new StringMetadataNode(MetadataString.GifPageVirtualMetadata_Comment, srcComment.TypedValue));
            }

            // Runs after the child nodes are added, so the base save sees the completed set.
            base.OnSaving(e);
        }

        #endregion

        #region Public

        /// <summary>
        /// Copies the state of the object to specified metadata node.
        /// </summary>
        /// <param name="node">The metadata node.</param>
        public override bool CopyTo(MetadataNode node)
        {
            base.CopyTo(node);
            GifPageVirtualMetadata gifVirtualMetadata = (GifPageVirtualMetadata)node;

            // Adds a comment node to the target only when the target lacks one. The comment text
            // is not transferred by this line.
            if (Comment != null && gifVirtualMetadata.Comment == null)
                gifVirtualMetadata.CreateComment();

            return false;
        }

        #endregion


        #endregion

    }
}
