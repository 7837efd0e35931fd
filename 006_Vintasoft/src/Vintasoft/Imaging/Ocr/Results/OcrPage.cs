using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using OcrResultsHelpers;
using Vintasoft.Imaging.VintasoftResources;

namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// The result of OCR page analyzing.
    /// </summary>
    public class OcrPage
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OcrPage"/> class.
        /// </summary>
        /// <param name="regions">The regions.</param>
        public OcrPage(List<OcrRegion> regions)
        {
            // A null list is rejected, so Regions is never null.
            if (regions == null)
                throw new ArgumentNullException(OcrResources.RegionListIsEmpty);

            // The list is stored, not copied, so later additions by the results editor show
            // through Regions.
            this.regions = regions;
        }
        #endregion

        #region Properties
        List<OcrRegion> regions;
        /// <summary>
        /// Gets the regions.
        /// </summary>
        /// <value>
        /// The regions.
        /// </value>
        public List<OcrRegion> Regions
        {
            // The live list is returned, so callers and the editor change the page directly.
            get{return regions;}
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the text from the specified OCR results.
        /// </summary>
        /// <returns>
        /// The text from the specified OCR results.
        /// </returns>
        public string GetText()
        {
            // Only text regions add text, with no separator between regions.
            StringBuilder builder = new StringBuilder();
            foreach (OcrRegion region in regions)
            {
                // Regions that are not OcrTextRegion, for example non-text regions, are skipped.
                if (region is OcrTextRegion)
                    builder.Append(((OcrTextRegion) region).Text);
                
            }
            return builder.ToString();
        }

        /// <summary>
        /// Gets the word objects with specified confidence level.
        /// </summary>
        /// <param name="wordMaxConfidence">The max confidence level of word object. Word objects with higher confidence level will not be selected.</param>
        /// <param name="dictionaryWordMaxConfidence">The max confidence level of word object which text is in dictionary (see <see cref="Vintasoft.Imaging.Ocr.Results.OcrWord.IsFromDictionary"/> property of <see cref="OcrWord"/> class).</param>
        /// <returns>
        /// Collection of <see cref="Vintasoft.Imaging.Ocr.Results.OcrWord"/>.
        /// </returns>
        public OcrObject[] GetWords(float wordMaxConfidence, float dictionaryWordMaxConfidence)
        {
            // Rectangle.Empty is passed, meaning no area filter is applied.
            return OcrResultFilter.GetObjects(this, OcrObjectType.Word, Rectangle.Empty, wordMaxConfidence, dictionaryWordMaxConfidence);
        }
        /// <summary>
        /// Gets the OCR objects with specified confidence level.
        /// </summary>
        /// <param name="type">OCR object type.</param>
        /// <param name="maxConfidence">The max confidence level of word object. Word objects with higher confidence level will not be selected.</param>
        /// <returns>
        /// Collection of OCR objects.
        /// </returns>
        public OcrObject[] GetObjects(OcrObjectType type, float maxConfidence)
        {
            // The same limit is used for dictionary and non-dictionary objects.
            return OcrResultFilter.GetObjects(this, type, Rectangle.Empty, maxConfidence, maxConfidence);
        }
        /// <summary>
        /// Gets the OCR objects with specified confidence level.
        /// </summary>
        /// <param name="type">OCR object type.</param>
        /// <returns>
        /// Collection of OCR objects.
        /// </returns>
        public OcrObject[] GetObjects(OcrObjectType type)
        {
            // With no area and a 100 limit, every object of the type is returned.
            return GetObjects(type, Rectangle.Empty);
        }
        /// <summary>
        /// Gets the OCR objects with specified confidence level.
        /// </summary>
        /// <param name="type">OCR object type.</param>
        /// <param name="region">The image region, to which OCR object should intersect.</param>
        /// <returns>
        /// Collection of OCR objects.
        /// </returns>
        public OcrObject[] GetObjects(OcrObjectType type, Rectangle region)
        {
            // 100 is passed as both confidence limits, so confidence does not filter here.
            return OcrResultFilter.GetObjects(this, type, region, 100f, 100f);
        }
        #endregion
    }
}
