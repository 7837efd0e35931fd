using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

using Vintasoft.Imaging;
using System.Drawing.Imaging;
using System.ComponentModel;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents metadata which is stored for PNG file page.
    /// </summary>
    public class PngPageVirtualMetadata : PageMetadata, ISupportsVintasoftBinaryAnnotationsMetadata
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PngPageVirtualMetadata"/> class.
        /// </summary>
        public PngPageVirtualMetadata()
            : base(MetadataString.PngPageVirtualMetadataNodeName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PngPageVirtualMetadata"/> class.
        /// </summary>
        /// <param name="nodeName">Name of metadata node.</param>
        protected PngPageVirtualMetadata(string nodeName)
            : base(nodeName)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a textual information node which is stored in PNG information block.
        /// </summary>
        [Browsable(false)]
        public PngTextualInformationMetadata TextualInformation
        {
            get
            {
                return FindChildNode<PngTextualInformationMetadata>();
            }
        }

        /// <summary>
        /// Gets a vintasoft binary annotations node which is stored in PNG information block.
        /// </summary>
        [Browsable(false)]
        public VintasoftBinaryAnnotationsMetadata VintasoftBinaryAnnotations
        {
            get
            {
                return FindChildNode<VintasoftBinaryAnnotationsMetadata>();
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates a textual information node ("PngTextualInformationMetadata").
        /// </summary>
        public virtual void CreateTextualInformation()
        {
            // The null check keeps this page at no more than one textual information node.
            if (TextualInformation == null)
                AddChild(new PngTextualInformationMetadata());
        }

        /// <summary>
        /// Creates a vintasoft binary annotations node ("VintasoftBinaryAnnotationsMetadata").
        /// </summary>
        public virtual void CreateVintasoftBinaryAnnotations()
        {
            // The null check keeps this page at no more than one binary annotations node.
            if (VintasoftBinaryAnnotations == null)
                AddChild(new VintasoftBinaryAnnotationsMetadata());
        }

        /// <summary>
        /// Copies the state of the object to specified metadata node.
        /// </summary>
        /// <param name="node">The metadata node.</param>
        public override bool CopyTo(MetadataNode node)
        {
            base.CopyTo(node);
            PngPageVirtualMetadata pngVirtualMetadata = (PngPageVirtualMetadata)node;

            // Only ensures that the target has a textual node; its items are not copied here.
            // Binary annotations are not mirrored by this method.
            if (TextualInformation != null && pngVirtualMetadata.TextualInformation == null)
                pngVirtualMetadata.CreateTextualInformation();

            return false;
        }



        // ********************************
        // Methods related to serialization
        // ********************************

        #region Protected

        /// <summary>
        /// Raises the <see cref="Saving"/> event.
        /// </summary>
        /// <param name="e">A <see cref="VintasoftImageMetadataSavingEventArgs"/>
        /// that contains the event data.</param>
        protected internal override void OnSaving(VintasoftImageMetadataSavingEventArgs e)
        {
            // Throws InvalidCastException if this page is saved with an encoder other than
            // PngEncoder.
            PngEncoder pngEncoderInfo = (PngEncoder)e.Encoder;

            // process the TextualInformation node
            PngTextualInformationMetadata sourceTextualInformationNode = e.SourceImageMetadata.MetadataTree.
                FindChildNode<PngTextualInformationMetadata>();
            // Textual information set on the encoder takes precedence. The source items are
            // carried over only when Settings.TextualInformation is null.
            if (sourceTextualInformationNode != null && pngEncoderInfo.Settings.TextualInformation == null)
            {
                CreateTextualInformation();
                // The items are taken as a dictionary so that one key can be removed before they
                // are written back.
                Dictionary<string, string> textualItems = sourceTextualInformationNode.GetAsDictionary();

                // if textual items contain the AnnotationLayerSettings item
                if (textualItems.ContainsKey(MetadataString.ANNOTATION_LAYER_SETTINGS) &&
                    !sourceTextualInformationNode.IsInternalItem(MetadataString.ANNOTATION_LAYER_SETTINGS))
                    // remove the AnnotationLayerSettings item
                    textualItems.Remove(MetadataString.ANNOTATION_LAYER_SETTINGS);

                // TextualInformation cannot be null here, because CreateTextualInformation ran
                // just above.
                TextualInformation.SetFromDictionary(textualItems);
            }

            // Runs after the textual node is filled, so the base save sees it.
            base.OnSaving(e);
        }

        #endregion


        #endregion

    }
}
