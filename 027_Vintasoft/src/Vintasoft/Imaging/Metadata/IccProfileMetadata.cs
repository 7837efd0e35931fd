using System.ComponentModel;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents metadata of image ICC profile.
    /// </summary>
    public class IccProfileMetadata : MetadataNode
    {
        /// <summary>
        /// ICC profile.
        /// </summary>
        private byte[] iccProfile;

        /// <summary>
        /// Initializes a new instance of the <see cref="IccProfileMetadata"/> class.
        /// </summary>
        /// <param name="iccProfile">The ICC profile.</param>
        public IccProfileMetadata(byte[] iccProfile)
            : this("IccProfile", iccProfile)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IccProfileMetadata"/> class.
        /// </summary>
        /// <param name="name">The name of metadata.</param>
        /// <param name="iccProfile">The ICC profile.</param>
        public IccProfileMetadata(string name, byte[] iccProfile)
            : base(name)
        {
            // The array is stored by reference, so later changes to the caller's array are visible
            // through this node.
            this.iccProfile = iccProfile;
        }


        #region Properties

        /// <summary>
        /// Gets or sets the byte array with copy of ICC color profile data.
        /// </summary>
        [Description("Byte array with copy of ICC profile data.")]
        public virtual byte[] IccProfile
        {
            get
            {
                return iccProfile;
            }
            set
            {
                // Every assignment raises a change notification, even if the same array is
                // assigned again.
                iccProfile = value;

                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        /// <summary>
        /// Gets or sets the value of metadata node (ICC profile).
        /// </summary>
        public override object Value
        {
            get
            {
                return IccProfile;
            }
            set
            {
                // A non-byte[] value throws InvalidCastException, and null clears the profile.
                IccProfile = (byte[])value;
            }
        }
        #endregion



        #region Methods

        /// <summary>
        /// Copies the content of this metadata to the specified metadata.
        /// </summary>
        /// <param name="node">The metadata to which the metadata should be copied.</param>
        /// <returns>
        /// The specified metadata after copying.
        /// </returns>
        public override bool CopyTo(MetadataNode node)
        {
            // The node must be an IccProfileMetadata, otherwise the cast throws. The destination
            // shares the same array and raises its own change notification.
            var metadata = (IccProfileMetadata)node;
            metadata.IccProfile = this.iccProfile;
            return true;
        }

        /// <summary>
        /// Called when metadata must be removed from a list of metadata.
        /// </summary>
        protected override void OnRemoved()
        {
            // Clearing on removal goes through the setter, so removal also raises a change
            // notification.
            IccProfile = null;
        }
        #endregion

    }
}
