using System;
using System.Collections.Generic;
using System.ComponentModel;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Metadata node that handles a TIFF ICC Profile (TIFF tag ICCProfile).
    /// </summary>
    public class TiffPageIccProfileMetadata : IccProfileMetadata
    {
        #region Fields
        
        /// <summary>
        /// TIFF tags.
        /// </summary>
        readonly TiffTagCollection _tiffTags;

        /// <summary>
        /// Identifier of a TIFF tag, that contains ICC profile data.
        /// </summary>
        readonly TiffTagId _tagIccProfileId = TiffTagId.ICCProfile;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffPageIccProfileMetadata"/> class.
        /// </summary>
        /// <param name="tiffTags">TIFF tags.</param>
        internal TiffPageIccProfileMetadata(TiffTagCollection tiffTags)
            : base(null)
        {
            // The node reads and writes the tag collection directly, so the collection is
            // required.
            if (tiffTags == null)
                throw new ArgumentNullException();

            _tiffTags = tiffTags;
        }

        #endregion



        #region Properties


        /// <summary>
        /// Gets a value indicating whether this metadata node can be removed from metadata document.
        /// </summary>
        /// <value>
        /// <b>True</b> - if metadata node can be removed from metadata document;
        /// <b>false</b> - if metadata node cannot be removed from metadata document.
        /// </value>
        public override bool CanRemove
        {
            get
            {
                // The node can be removed whenever it is not read-only; removing it means setting
                // IccProfile to null.
                return !IsReadOnly;
            }
        }


        /// <summary>
        /// Gets or sets the ICC profile.
        /// </summary>
        /// <value>
        /// The ICC profile.
        /// </value>
        public override byte[] IccProfile
        {
            get
            {
                // find ICC profile TIFF tag
                TiffTag iccProfileTag = _tiffTags.Find(_tagIccProfileId);
                // if tag is exists
                if (iccProfileTag != null)
                    // return ICC profile data of tag
                    return (byte[])iccProfileTag.Data;
                else
                    return null;
            }
            // A null value removes the tag, and a non-null value updates the tag or adds one.
            // Changed is raised in every case, even when nothing was found and nothing changed.
            set
            {
                // find ICC profile TIFF tag
                TiffTag iccProfileTag = _tiffTags.Find(_tagIccProfileId);

                // if ICC profile TIFF tag is found
                if (iccProfileTag != null)
                {
                    // if data for ICC profile is not null
                    if (value != null)
                        // set ICC profile data for found tag
                        iccProfileTag.Data = value;
                    else
                        // remove TIFF tag
                        _tiffTags.Remove(iccProfileTag);
                }
                // if ICC profile TIFF tag not found and data for ICC profile is not null
                else if (value != null)
                {
                    // create TIFF tag
                    iccProfileTag = new TiffTag(_tagIccProfileId, value);
                    // add created TIFF tag
                    _tiffTags.Add(iccProfileTag);
                }

                // raise the Changed event
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }


        /// <summary>
        /// Gets a value indicating whether this node has value.
        /// </summary>
        /// <value>
        /// <b>True</b> if this node has value; otherwise, <b>false</b>. 
        /// </value>
        [Category("Metadata node")]
        [Description("Indicates whether the node has value.")]
        public override bool HasValue
        {
            get
            {
                // return True if TIFF tag with ID _tagIccProfileId is found.
                return _tiffTags.Find(_tagIccProfileId) != null;
            }
        }

        #endregion
    }
}
