namespace Vintasoft.Imaging
{
    using System;
    using System.Threading;

    using Codecs;
    using Codecs.Encoders;
    using Metadata;

    using ColorConversion;

    /// <summary>
    /// Metadata of the VintasoftImage, loaded from the source image file.
    /// </summary>
    public sealed class VintasoftImageMetadata
    {
        #region Fields

        /// <summary>
        /// Image that owns this metadata instance.
        /// </summary>
        VintasoftImage _image;

        /// <summary>
        /// The metadata tree of the image.
        /// </summary>
        PageMetadata _metadataTree;

        /// <summary>
        /// A shared instance with no image, created lazily by GetEmpty.
        /// </summary>
        static VintasoftImageMetadata _empty;

        /// <summary>
        /// The metadata tree helper for easy manipulation with metadata tree.
        /// </summary>
        MetadataTreeHelper _metadataTreeHelper = null;



        // the events

        EventHandler<VintasoftImageMetadataSavingEventArgs> _saving;
        /// <summary>
        /// The Changed delegate list, updated without locks by the event accessors below.
        /// </summary>
        EventHandler<MetadataNodeChangedEventArgs> _changed;

        #endregion




        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImageMetadata"/> class.
        /// </summary>
        /// <param name="image">Image that owns this metadata instance.</param>
        internal VintasoftImageMetadata(VintasoftImage image)
        {
            _image = image;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the image that owns this metadata instance.
        /// </summary>
        /// <value>The image that owns this metadata instance.</value>
        public VintasoftImage Image
        {
            get
            {
                return _image;
            }
        }

        /// <summary>
        /// Gets or sets the metadata tree.
        /// </summary>
        /// <value>The metadata tree.</value>
        /// <remarks>
        /// When you set a new value of property, a new instance of metadata tree should have same structure
        /// and same nodes as in current metadata tree.
        /// </remarks>
        public PageMetadata MetadataTree
        {
            get
            {
                // Double-checked lazy load: the first check skips the lock on later reads, and the
                // second check inside the lock stops two threads from each building and
                // subscribing to a tree.
                if (_metadataTree == null)
                {
                    // Set only after Monitor.Enter succeeds, so the finally block never exits a
                    // lock that was not taken.
                    bool lockWasTakenHere = false;
                    try
                    {
                        Monitor.Enter(this);
                        lockWasTakenHere = true;

                        if (_metadataTree == null)
                        {
                            // An instance with no image gets an empty named tree, so callers never
                            // receive null.
                            if (_image == null || _image.GetSourceHandle() == null)
                                _metadataTree = new PageMetadata(StringTable.GetEmptyMetadataTreeName());
                            else
                            {
                                // Otherwise the tree comes from the source decoder for this
                                // image's page; this assumes the image has a source handle.
                                _metadataTree = _image.GetSourceHandle().GetDecoder().GetPageMetadata(_image.SourceInfo.PageIndex);
                            }

                            // Forwards node changes to this object's Changed event; ResetCache and
                            // the setter unsubscribe it again.
                            _metadataTree.Changed += _metadataTree_Changed;
                        }
                    }
                    finally
                    {
                        if (lockWasTakenHere)
                            Monitor.Exit(this);
                    }                    
                }
                
                return _metadataTree;
            }
            set
            {
                // Assignments are silently ignored on the shared empty instance.
                if (_image == null)
                    return;

                if (value == null)
                    throw new ArgumentNullException();

                // Only images backed by bitmap data accept a replacement tree; trees from file
                // decoders stay fixed.
                if (!(_image.SourceInfo.Decoder is BitmapImageDecoder))
                    throw new InvalidOperationException(StringTable.GetUnchangeableMetadataTree());

                // Reading MetadataTree forces the current tree to load so it can be compared and
                // unsubscribed.
                PageMetadata oldTree = MetadataTree;

                // The new tree must describe the same pixels: bit depth, width and height must all
                // match, otherwise it is rejected before anything changes.
                if (oldTree.BitsPerPixel != value.BitsPerPixel)
                    throw new ArgumentOutOfRangeException(StringTable.GetBpcValueDiffer());
                if (oldTree.ImageWidth != value.ImageWidth)
                    throw new ArgumentOutOfRangeException(StringTable.GetWidthValueDiffer());
                if (oldTree.ImageHeight != value.ImageHeight)
                    throw new ArgumentOutOfRangeException(StringTable.GetHeightValueDiffer());


                // Resolution may differ; the change is reported in the event raised below.
                bool isResolutionChanged = oldTree.Resolution != value.Resolution;


                // Unsubscribing the old tree stops a discarded tree from raising change events.
                oldTree.Changed -= _metadataTree_Changed;

                _metadataTree = value;
                _metadataTreeHelper = null;

                _metadataTree.Changed += _metadataTree_Changed;

                // Raised once for the whole replacement, with this tree as the changed node.
                OnChanged(new MetadataNodeChangedEventArgs(_metadataTree, isResolutionChanged));

            }
        }

        /// <summary>
        /// Gets a value indicating whether MetadataTree is changed.
        /// </summary>
        /// <value>
        /// If <b>true</b> then the metadata tree is changed.
        /// </value>
        public bool IsChanged
        {
            get
            {
                if (_image == null)
                    return false;

                // A tree that was never loaded cannot have changed, and this check avoids loading
                // it just to find that out.
                if (_metadataTree == null)
                    return false;

                return MetadataTree.IsChanged;
            }
        }

        /// <summary>
        /// Gets annotation format of the image.
        /// </summary>
        /// <value>
        /// A bit-combination of values that represents annotation format of the image.
        /// </value>
        public AnnotationsFormat AnnotationsFormat
        {
            get
            {
                AnnotationsFormat formats = AnnotationsFormat.None;
                // Reading this may load the metadata tree and build the helper.
                MetadataTreeHelper _mth = MetadataTreeHelper;
                if (_mth.HasVintasoftBinaryAnnotations)
                    formats |= AnnotationsFormat.VintasoftBinary;
                if (_mth.HasVintasoftXmpAnnotations)
                    formats |= AnnotationsFormat.VintasoftXmp;
                if (_mth.HasWangAnnotations)
                    formats |= AnnotationsFormat.Wang;

                return formats;
            }
        }

        /// <summary>
        /// Gets or sets binary annotations of the image.
        /// </summary>
        /// <value>
        /// An array of bytes - binary annotations of the image.
        /// </value>
        /// <remarks>
        /// Image should be saved with <see cref="VintasoftImage.SaveMetadata(Encoders.EncoderBase)"/>
        /// or <see cref="VintasoftImage.SaveAsync(System.String,Encoders.EncoderBase,Utils.IAsyncProcess)" />
        /// for flushing annotations to metadata tree of source image.
        /// </remarks>
        public byte[] VintasoftBinaryAnnotations
        {
            get
            {
                return MetadataTreeHelper.VintasoftBinaryAnnotations;
            }
            set
            {
                MetadataTreeHelper.VintasoftBinaryAnnotations = value;
            }
        }

        /// <summary>
        /// Gets or sets XMP annotations of the image.
        /// </summary>
        /// <value>
        /// An array of bytes - XMP annotations of the image.
        /// </value>
        /// <remarks>
        /// Image should be saved with <see cref="VintasoftImage.SaveMetadata(Encoders.EncoderBase)"/>
        /// or <see cref="VintasoftImage.SaveAsync(System.String,Encoders.EncoderBase,Utils.IAsyncProcess)" />
        /// for flushing annotations to metadata tree of source image.
        /// </remarks>
        public byte[] VintasoftXmpAnnotations
        {
            get
            {
                return MetadataTreeHelper.VintasoftXmpAnnotations;
            }
            set
            {
                MetadataTreeHelper.VintasoftXmpAnnotations = value;
            }
        }

        /// <summary>
        /// Gets or sets Wang annotations of the image.
        /// </summary>
        /// <value>
        /// An array of bytes - Wang annotations of the image.
        /// </value>
        /// <remarks>
        /// Image should be saved with <see cref="VintasoftImage.SaveMetadata(Encoders.EncoderBase)"/>
        /// or <see cref="VintasoftImage.SaveAsync(System.String,Encoders.EncoderBase,Utils.IAsyncProcess)" />
        /// for flushing annotations to metadata tree of source image.
        /// </remarks>
        public byte[] WangAnnotations
        {
            get
            {
                return MetadataTreeHelper.WangAnnotations;
            }
            set
            {
                MetadataTreeHelper.WangAnnotations = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// The unsynchronized check may, under a race, create more than one empty instance; each
        /// has no image and behaves the same.
        /// </summary>
        internal static VintasoftImageMetadata GetEmpty()
        {
            if (_empty == null)
                // instantiate a new empty Vintasoft image metadata object 
                _empty = new VintasoftImageMetadata(null);

            return _empty; 
        }

        /// <summary>
        /// Gets an object for easy manipulation with metadata tree.
        /// </summary>
        /// <returns>An object for easy manipulation with metadata tree.</returns>
        MetadataTreeHelper MetadataTreeHelper
        {
            get
            {
                // The helper is built once per tree; ResetCache drops it together with the tree so
                // it never wraps a stale tree.
                if (_metadataTreeHelper == null)
                    _metadataTreeHelper = new MetadataTreeHelper(MetadataTree);

                return _metadataTreeHelper;
            }
        }

        /// <summary>
        /// Saves metadata of the image to the specified metadata tree with specified encoder.
        /// </summary>
        /// <param name="metadataTree">
        /// A node in metadata tree to which image metadata will be written.
        /// </param>
        /// <param name="encoder">An encoder that saves metadata to metadata tree.</param>
        public void SaveTo(MetadataNode metadataTree, EncoderBase encoder)
        {
            // The shared empty instance saves nothing.
            if (_image == null)
                return;

            // Only a detached root node may be written to; a node still in another tree is
            // rejected.
            if (metadataTree.Parent != null)
                throw new MetadataException(StringTable.GetDetachNodeBeforeSave());

            VintasoftImageMetadataSavingEventArgs args = new VintasoftImageMetadataSavingEventArgs(this, metadataTree, encoder);
            // The tree's own handlers run before this object's Saving subscribers, and both
            // receive the same args.
            metadataTree.OnSaving(args);
            OnSaving(args);
        }

        /// <summary>
        /// Removes metadata tree.
        /// </summary>
        internal void ResetCache()
        {
            bool lockWasTakenHere = false;
            try
            {
                Monitor.Enter(this);
                lockWasTakenHere = true;
                // Unsubscribe before dropping the tree so the old tree no longer forwards changes
                // here.
                if (_metadataTree != null)
                {
                    _metadataTree.Changed -= _metadataTree_Changed;
                    _metadataTree = null;
                }

                _metadataTreeHelper = null;
            }
            finally
            {
                if (lockWasTakenHere)
                    Monitor.Exit(this);
            }            
        }

        #endregion




        #region Event handling

        /// <summary>
        /// Handles the Changed event of the _metadataTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.Metadata.MetadataNodeChangedEventArgs"/> instance containing the event data.</param>
        void _metadataTree_Changed(object sender, MetadataNodeChangedEventArgs e)
        {
            OnChanged(e);
        }

        #endregion



        #region Events

        /// <summary>
        /// Occurs when the image is saving to image file.
        /// </summary>
        public event EventHandler<VintasoftImageMetadataSavingEventArgs> Saving
        {
            add
            {
                // Lock-free add: a new combined delegate is built and stored only if the field
                // still holds the value it was built from; otherwise it retries with the new
                // value, so concurrent subscribers are never lost.
                EventHandler<VintasoftImageMetadataSavingEventArgs> eventHandler = _saving;

                EventHandler<VintasoftImageMetadataSavingEventArgs> prev;

                do
                {
                    prev = eventHandler;
                    EventHandler<VintasoftImageMetadataSavingEventArgs> next =
                        (EventHandler<VintasoftImageMetadataSavingEventArgs>)Delegate.Combine(prev, value);
                    eventHandler =
                        Interlocked.CompareExchange<EventHandler<VintasoftImageMetadataSavingEventArgs>>(ref _saving, next, prev);
                }
                    while (eventHandler != prev);
            }
            remove
            {
                // Lock-free remove using the same compare-and-retry loop as add.
                EventHandler<VintasoftImageMetadataSavingEventArgs> eventHandler = _saving;
                EventHandler<VintasoftImageMetadataSavingEventArgs> prev;

                do
                {
                    prev = eventHandler;
                    EventHandler<VintasoftImageMetadataSavingEventArgs> next =
                        (EventHandler<VintasoftImageMetadataSavingEventArgs>)Delegate.Remove(prev, value);
                    eventHandler =
                        Interlocked.CompareExchange<EventHandler<VintasoftImageMetadataSavingEventArgs>>(ref _saving, next, prev);

                }
                while (eventHandler != prev);
            }
        }

        /// <summary>
        /// Occurs when the metadata tree is changed.
        /// </summary>
        public event EventHandler<MetadataNodeChangedEventArgs> Changed
        {
            add
            {
                // Same compare-and-retry pattern as Saving, so concurrent subscriptions to Changed
                // are not lost.
                EventHandler<MetadataNodeChangedEventArgs> eventHandler = _changed;

                EventHandler<MetadataNodeChangedEventArgs> prev;

                do
                {
                    prev = eventHandler;
                    EventHandler<MetadataNodeChangedEventArgs> next =
                        (EventHandler<MetadataNodeChangedEventArgs>)Delegate.Combine(prev, value);
                    eventHandler =
                        Interlocked.CompareExchange<EventHandler<MetadataNodeChangedEventArgs>>(ref _changed, next, prev);
                }
                while (eventHandler != prev);
            }
            remove
            {
                EventHandler<MetadataNodeChangedEventArgs> eventHandler = _changed;
                EventHandler<MetadataNodeChangedEventArgs> prev;

                do
                {
                    prev = eventHandler;
                    EventHandler<MetadataNodeChangedEventArgs> next =
                        (EventHandler<MetadataNodeChangedEventArgs>)Delegate.Remove(prev, value);
                    eventHandler =
                        Interlocked.CompareExchange<EventHandler<MetadataNodeChangedEventArgs>>(ref _changed, next, prev);

                }
                while (eventHandler != prev);
            }
        }


        void OnSaving(VintasoftImageMetadataSavingEventArgs e)
        {
            // The field is read twice, so a handler removed between the check and the call can
            // make this call null; a local copy would avoid that.
            if (_saving != null)
                _saving(this, e);
        }

        void OnChanged(MetadataNodeChangedEventArgs e)
        {
            // With no subscribers the change is dropped, including changes forwarded from the
            // tree.
            if (_changed != null)
                _changed(this, e);
        }

        #endregion

    }
}
