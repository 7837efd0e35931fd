using System;
using System.ComponentModel;

using Vintasoft.Imaging.ColorManagement;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Defines image decoding settings that is used in the image decoding algorithm.
    /// </summary>
    public class DecodingSettings : ICloneable
    {

        #region Fields

        /// <summary>
        /// Null means no colour management settings are given.
        /// </summary>
        ColorManagementDecodeSettings _colorManagement;
        
        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DecodingSettings"/> class.
        /// </summary>
        public DecodingSettings()
        {
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets a color management decoding settings that are used in the image decoding algorithm.
        /// </summary>
        [DefaultValue(null)]
        [Description("Color management decoding settings that are used in the image decoding algorithm.")]
        public ColorManagementDecodeSettings ColorManagement
        {
            get
            {
                return _colorManagement;
            }
            set
            {
                _colorManagement = value;
            }
        }
        #endregion


        #region Methods

        #region PUBLIC

        /// <summary>
        /// Copies all current instance properties to the specified instance.
        /// </summary>
        /// <param name="settings">The decoding settings object which properties will be changed.</param>
        public virtual void CopyTo(DecodingSettings settings)
        {
            // Copies the colour management settings into a new object, so later changes to the
            // copy do not affect this instance.
            if (this.ColorManagement == null)
                settings.ColorManagement = null;
            else
                settings.ColorManagement = new ColorManagementDecodeSettings(this.ColorManagement);
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        public virtual object Clone()
        {
            // Always creates the base type; subclasses that do not override Clone return a plain
            // DecodingSettings.
            DecodingSettings clone = new DecodingSettings();
            CopyTo(clone);
            return clone;
        }

        #endregion

        #endregion
    }
}
