using System;
using Vintasoft.Imaging.VintasoftResources;

namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// The object for storing information about regions of OCR page.
    /// </summary>
    public class OcrRegion : OcrObject
    {
        #region Constructor

        /// <summary>
        /// Internal, so regions are built only inside this assembly.
        /// </summary>
        internal OcrRegion(
            OcrObjectType objectType,
            OcrRegionType regionType,
            OcrObjectLocation location,
            OcrObjectOrientation orientation,
            OcrObjectWritingDirection writingDirection,
            float confidence)
            : base(objectType, location, orientation, writingDirection, confidence)
        {
            // Region type is fixed at construction and read-only.
            this.regionType = regionType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The type of the region given at construction.
        /// </summary>
        OcrRegionType regionType;
        /// <summary>
        /// Gets the region type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public OcrRegionType Type
        {
            get { return regionType; }
        }

        #endregion
    }
}
