/*
 * Holds per-page metadata: a settable resolution plus virtual size, bit-depth and
 * resolution-presence properties that return fixed defaults here and can be overridden by derived
 * classes. CopyTo copies the resolution to another page node, then creates empty annotation nodes
 * (binary, XMP, Wang) on the target for each kind the source has and the target lacks, when both
 * pages implement the matching interface. OnSaving first refreshes the resolution when the page is
 * saved into a different metadata tree, then adds or removes each annotation node to match the
 * encoder's annotation format flags, and only then calls the base. Changes are reported through
 * the base OnChanged and then the Changed event, whose handler list is updated with a lock-free
 * compare-exchange loop.
 */
using System;
using System.ComponentModel;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Metadata for image page.
    /// </summary>
    public class PageMetadata : MetadataNode
    {
        /// <summary>
        /// Resolution, in pixels per inch.
        /// </summary>
        private Resolution resolution = Resolution.Empty;

        /// <summary>
        /// Occurs after metadata node is changed.
        /// </summary>
        private EventHandler<MetadataNodeChangedEventArgs> changed;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageMetadata"/> class.
        /// </summary>
        /// <param name="name">The name of metadata.</param>
        public PageMetadata(string name)
            : base(name)
        {
        }



        #region Properties

        /// <summary>
        /// Gets the width of image, in pixels.
        /// </summary>
        [Description("Imag width, in pixels.")]
        public virtual int ImageWidth
        {
            get
            {
                // The base value is 0; a derived class overrides this to report the real width.
                return 0;
            }
        }

        /// <summary>
        /// Gets the height of image, in pixels.
        /// </summary>
        [Description("Image height, in pixels.")]
        public virtual int ImageHeight
        {
            get
            {
                // The base value is 0, like ImageWidth.
                return 0;
            }
        }

        /// <summary>
        /// Gets the bit depth of image returned by decoder.
        /// </summary>
        [Description("Bit depth of image returned by decoder.")]
        public virtual int BitsPerPixel
        {
            get
            {
                // The base value is 0; SourceBitsPerPixel falls back to this property.
                return 0;
            }
        }

        /// <summary>
        /// Gets the source image bit depth.
        /// </summary>
        [Description("Source image bit depth.")]
        public virtual int SourceBitsPerPixel
        {
            get
            {
                // Defaults to BitsPerPixel, so a derived class that overrides only BitsPerPixel
                // gets the same value here.
                return this.BitsPerPixel;
            }
        }

        /// <summary>
        /// Gets or sets the resolution, in pixels per inch.
        /// </summary>
        [Description("Resolution, in pixels per inch.")]
        public virtual Resolution Resolution
        {
            get
            {
                return this.resolution;
            }
            set
            {
                // The value is stored without calling OnChanged, so Changed handlers are not told
                // about resolution changes made here.
                this.resolution = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the information about image resolution is stored in an image page.
        /// </summary>
        [Description("Indicates whether the information about image resolution is stored in an image page.")]
        public virtual bool HasResolution
        {
            get
            {
                // Returns false whatever the resolution field holds; a derived class overrides it
                // to report stored resolution.
                return false;
            }
        }
        #endregion



        #region Methods
   
        /// <summary>
        /// Copies the content of this metadata to the specified metadata.
        /// </summary>
        /// <param name="node">The metadata to which the metadata should be copied.</param>
        /// <returns>The specified metadata after copying.</returns>
        public override bool CopyTo(MetadataNode node)
        {
            // The base copy runs first and its result is ignored; this method returns false at the
            // end in every case.
            base.CopyTo(node);
            // Assigning only when the values differ means an overriding Resolution setter on the
            // destination runs only for a real change.
            if (((PageMetadata)node).Resolution != Resolution)
                ((PageMetadata)node).Resolution = Resolution;

            ISupportsVintasoftBinaryAnnotationsMetadata sourcePageWithVintasoftBinaryAnnotationsAbstractionMetadata =
                this as ISupportsVintasoftBinaryAnnotationsMetadata;

            ISupportsVintasoftBinaryAnnotationsMetadata destinationPageWithVintasoftBinaryAnnotationsAbstractionMetadata =
                node as ISupportsVintasoftBinaryAnnotationsMetadata;

            // An empty binary annotations node is created on the destination only when both pages
            // support it, the source has one and the destination has none; an existing destination
            // node is left untouched.
            if (sourcePageWithVintasoftBinaryAnnotationsAbstractionMetadata != null &&
                destinationPageWithVintasoftBinaryAnnotationsAbstractionMetadata != null &&
                sourcePageWithVintasoftBinaryAnnotationsAbstractionMetadata.VintasoftBinaryAnnotations != null &&
                destinationPageWithVintasoftBinaryAnnotationsAbstractionMetadata.VintasoftBinaryAnnotations == null)
            {
                destinationPageWithVintasoftBinaryAnnotationsAbstractionMetadata.CreateVintasoftBinaryAnnotations();
            }

            ISupportsVintasoftXmpAnnotationsMetadata sourceImageWithMetadataPageXmpAbstractionMetadata =
                    this as ISupportsVintasoftXmpAnnotationsMetadata;

            ISupportsVintasoftXmpAnnotationsMetadata destinationImageWithMetadataPageXmpAbstractionMetadata =
                    node as ISupportsVintasoftXmpAnnotationsMetadata;

            // The same rule is applied to XMP annotations.
            if (sourceImageWithMetadataPageXmpAbstractionMetadata != null &&
                destinationImageWithMetadataPageXmpAbstractionMetadata != null &&
                sourceImageWithMetadataPageXmpAbstractionMetadata.VintasoftXmpAnnotations != null &&
                destinationImageWithMetadataPageXmpAbstractionMetadata.VintasoftXmpAnnotations == null)
            {
                destinationImageWithMetadataPageXmpAbstractionMetadata.CreateVintasoftXmpAnnotations();
            }

            ISupportsWangAnnotationsMetadata sourceImageWithMetadataPageWangAbstractionMetadata =
                 this as ISupportsWangAnnotationsMetadata;
            
            ISupportsWangAnnotationsMetadata destinationImageWithMetadataPageWangAbstractionMetadata =
                node as ISupportsWangAnnotationsMetadata;

            // The same rule is applied to Wang annotations.
            if (sourceImageWithMetadataPageWangAbstractionMetadata != null &&
                destinationImageWithMetadataPageWangAbstractionMetadata != null &&
                sourceImageWithMetadataPageWangAbstractionMetadata.WangAnnotations != null &&
                destinationImageWithMetadataPageWangAbstractionMetadata.WangAnnotations == null)
            {
                destinationImageWithMetadataPageWangAbstractionMetadata.CreateWangAnnotations();
            }

            return false;
        }

        /// <summary>
        /// Called before is encoded in specified format.
        /// </summary>
        /// <param name="e">A <see cref="VintasoftImageMetadataSavingEventArgs"/> instance that contains event data.</param>
        protected internal override void OnSaving(VintasoftImageMetadataSavingEventArgs e)
        {
            Codecs.Encoders.EncoderBase encoder = e.Encoder;

            // When the target tree differs from the source image's own tree, the resolution is
            // taken from the source: from its image if one is attached, otherwise from its
            // metadata tree.
            if (e.SourceImageMetadata.MetadataTree != e.DestinationMetadata)
            {
                if (e.SourceImageMetadata.Image != null)
                    this.Resolution = e.SourceImageMetadata.Image.Resolution;
                else
                    this.Resolution = e.SourceImageMetadata.MetadataTree.Resolution;
            }

            ISupportsVintasoftBinaryAnnotationsMetadata pageWithVintasoftBinaryAnnotationsAbstractionMetadata =
                this as ISupportsVintasoftBinaryAnnotationsMetadata;
            if (pageWithVintasoftBinaryAnnotationsAbstractionMetadata != null)
            {
                // AnnotationsFormat is tested as a bit flag. For example, an encoder whose format
                // has only the VintasoftXmp bit set makes this page drop its binary and Wang nodes
                // and create an XMP node if it has none.
                if ((encoder.AnnotationsFormat & AnnotationsFormat.VintasoftBinary) != 0)
                {
                    if (pageWithVintasoftBinaryAnnotationsAbstractionMetadata.VintasoftBinaryAnnotations == null)
                        pageWithVintasoftBinaryAnnotationsAbstractionMetadata.CreateVintasoftBinaryAnnotations();
                }
                else if (pageWithVintasoftBinaryAnnotationsAbstractionMetadata.VintasoftBinaryAnnotations != null)
                {
                    // The binary annotations node is removed as a child because the encoder cannot
                    // write this format.
                    RemoveChild(pageWithVintasoftBinaryAnnotationsAbstractionMetadata.VintasoftBinaryAnnotations);
                }
            }

            ISupportsVintasoftXmpAnnotationsMetadata imageWithMetadataPageXmpAbstractionMetadata =
                this as ISupportsVintasoftXmpAnnotationsMetadata;
            if (imageWithMetadataPageXmpAbstractionMetadata != null)
            {
                if ((encoder.AnnotationsFormat & AnnotationsFormat.VintasoftXmp) != 0)
                {
                    if (imageWithMetadataPageXmpAbstractionMetadata.VintasoftXmpAnnotations == null)
                        imageWithMetadataPageXmpAbstractionMetadata.CreateVintasoftXmpAnnotations();
                }
                else if (imageWithMetadataPageXmpAbstractionMetadata.VintasoftXmpAnnotations != null)
                {
                    // The XMP node is removed for the same reason when the XMP flag is absent.
                    RemoveChild(imageWithMetadataPageXmpAbstractionMetadata.VintasoftXmpAnnotations);
                }
            }

            ISupportsWangAnnotationsMetadata imageWithMetadataPageWangAbstractionMetadata =
                this as ISupportsWangAnnotationsMetadata;
            if (imageWithMetadataPageWangAbstractionMetadata != null)
            {
                if ((encoder.AnnotationsFormat & AnnotationsFormat.Wang) != 0)
                {
                    if (imageWithMetadataPageWangAbstractionMetadata.WangAnnotations == null)
                        imageWithMetadataPageWangAbstractionMetadata.CreateWangAnnotations();
                }
                else if (imageWithMetadataPageWangAbstractionMetadata.WangAnnotations != null)
                {
                    // The Wang node is removed when the encoder's format lacks the Wang flag.
                    RemoveChild(imageWithMetadataPageWangAbstractionMetadata.WangAnnotations);
                }
            }

            // The base call comes last, so it sees the tree after annotation nodes have been added
            // or removed.
            base.OnSaving(e);
        }


		/// <summary>
        /// Called when node is changed.
        /// </summary>
        /// <param name="e">A <see cref="MetadataNodeChangedEventArgs"/> instance that contains event data.</param>
        protected internal override void OnChanged(MetadataNodeChangedEventArgs e)
        {
            // Base handling runs before local Changed subscribers are invoked.
            base.OnChanged(e);

            // if connection to event changed exists
            if (changed != null)
            {
                // invoke event of metadata node changed
                changed(this, e);
            }
        }
        #endregion



        #region Events

        /// <summary>
        /// Occurs after metadata node is changed.
        /// </summary>
        public event EventHandler<MetadataNodeChangedEventArgs> Changed
        {
            // Adds a handler without a lock: it reads the current delegate, builds a new combined
            // delegate and publishes it only if the field still holds the value read; if another
            // thread changed it meanwhile, the loop retries with the new value.
            add
            {
                EventHandler<MetadataNodeChangedEventArgs> old;
                EventHandler<MetadataNodeChangedEventArgs> comb;
                do
                {
                    old = this.changed;
                    // Delegates are immutable, so Combine returns a new list and the old one stays
                    // valid for any thread reading it.
                    comb = (EventHandler<MetadataNodeChangedEventArgs>)Delegate.Combine(old, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.changed, comb, old) != old);
            }
            // Removal uses the same compare-exchange retry loop as add.
            remove
            {
                EventHandler<MetadataNodeChangedEventArgs> old;
                EventHandler<MetadataNodeChangedEventArgs> comb;
                do
                {
                    old = this.changed;
                    // Removing a handler that is not subscribed returns the list unchanged, and
                    // the loop then exits on the first pass.
                    comb = (EventHandler<MetadataNodeChangedEventArgs>)Delegate.Remove(old, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.changed, comb, old) != old);
            }
        }
        #endregion
    }
}
