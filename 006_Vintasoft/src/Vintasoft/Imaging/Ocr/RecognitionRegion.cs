using System;
using System.Drawing;
using Vintasoft.Imaging.VintasoftResources;

namespace Vintasoft.Imaging.Ocr
{
    /// <summary>
    /// Holds the information about recognition region.
    /// </summary>
	public class RecognitionRegion : IBoundedObject
    {

        #region Constructors
        
        /// <summary>
		/// Initializes a new instance of the <see cref="RecognitionRegion"/> class.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <param name="language">The language.</param>
        public RecognitionRegion(RegionOfInterest region, OcrLanguage language)
        {
            // Region is not checked here; a negative region throws only when the engine receives
            // it.
            this.region = region;
            // Regions with different languages make OcrEngineManager shut down and re-initialize
            // the engine between them.
            this.language = language;
        }

        #endregion



        #region Properties

        RegionOfInterest region;
        /// <summary>
        /// Gets or sets the region.
        /// </summary>
        /// <value>
        /// The region.
        /// </value>
        public RegionOfInterest Region
        {
            get { return region; }
            set { region = value; }
        }

        OcrLanguage language;
        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        public OcrLanguage Language
        {
            get { return language; }
            set { language = value; }
        }
        #endregion



        #region Methods

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Throws if region is null, since its coordinates are read.
            return String.Format(OcrResources.RecognitionRegionInfo, language, region.X, region.Y, region.Width, region.Height);
        }

        #region IBoundedObject Members
        /// <summary>
        /// Gets the bounding box of object.
        /// </summary>
        /// <returns>
        /// Bounding box of object.
        /// </returns>
        public Rectangle GetBoundingBox()
        {
            // Throws if Region is null.
            return Region.GetBoundingBox();
        }

        #endregion

        #endregion

      
    }
}
