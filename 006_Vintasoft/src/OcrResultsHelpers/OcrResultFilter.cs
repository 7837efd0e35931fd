using System;
using System.Collections.Generic;
using System.Drawing;
using Vintasoft.Imaging.Ocr;
using Vintasoft.Imaging.Ocr.Results;

namespace OcrResultsHelpers
{
    /// <summary>
    /// Implements the visitor pattern for a graph of OCR engine result objects.
    /// Returns a list of OCR text objects with a low confidence, that are located in the specified area.
    /// </summary>
    class OcrResultFilter : OcrResultsVisitor
    {

        #region Fields

        /// <summary>
        /// Detected objects, that are located in the specified area, and have a low confidence level.
        /// </summary>
        List<OcrObject> _detectedObjects = new List<OcrObject>();

        /// <summary>
        /// Type of the objects, that should be returned.
        /// </summary>
        OcrObjectType _objType;

        /// <summary>
        /// The OCR confidence level threshold for symbols.
        /// </summary>
        float _minimalSymbolConfidence;

        /// <summary>
        /// The OCR confidence level threshold for words, that was recognized using dictionaries.
        /// </summary>
        float _minimalDictionaryWordConfidence;

        /// <summary>
        /// A value indicating whether current settings of confidence thresholds are valid definition of
        /// a low confidence area.
        /// </summary>
        bool _confidenceThresholdsAreValid;

        /// <summary>
        /// Rectangle, that is used as search criteria.
        /// </summary>
        Rectangle _rectangle;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrResultFilter"/> class.
        /// </summary>
        private OcrResultFilter(OcrObjectType objType, Rectangle rectangle, float minimalSymbolConfidence, float minimalDictionaryWordConfidence)
        {
            _objType = objType;
            _rectangle = rectangle;
            _minimalSymbolConfidence = minimalSymbolConfidence;
            _minimalDictionaryWordConfidence = minimalDictionaryWordConfidence;
            // Thresholds count as invalid only when both are at least 100. In that case every
            // object in the area is returned, whatever its confidence. Example: 100 and 100 turns
            // filtering off, while 100 and 60 still filters.
            _confidenceThresholdsAreValid = !(minimalSymbolConfidence >= 100.0f && minimalDictionaryWordConfidence >= 100.0f);
        }

        #endregion



        #region Methods

        #region Visit methods

        /// <summary>
        /// At the requested level the object is registered and its children are skipped, so only
        /// objects of one level are collected.
        /// </summary>
        protected override void Visit(OcrParagraph paragraph)
        {
            if (_objType == OcrObjectType.Paragraph)
            {
                RegisterObject(paragraph);
                return;
            }
            base.Visit(paragraph);
        }

        protected override void Visit(OcrTextRegion region)
        {
            if (_objType == OcrObjectType.TextRegion)
            {
                RegisterObject(region);
                return;
            }
            base.Visit(region);
        }

        protected override void Visit(OcrTextLine line)
        {
            if (_objType == OcrObjectType.TextLine)
            {
                RegisterObject(line);
                return;
            }
            base.Visit(line);
        }

        protected override void Visit(OcrWord word)
        {
            if (_objType == OcrObjectType.Word)
            {
                RegisterObject(word);
                return;
            }
            base.Visit(word);
        }

        /// <summary>
        /// Symbols have no children, so there is nothing to skip here.
        /// </summary>
        protected override void Visit(OcrSymbol symbol)
        {
            if (_objType == OcrObjectType.Symbol)
                RegisterObject(symbol);
        }

        #endregion

        /// <summary>
        /// Returns the objects of the specified type, in the area, with a low confidence.
        /// </summary>
        internal static OcrObject[] GetObjects(OcrPage page, OcrObjectType type, Rectangle area, float symbolConf, float dictWordConf)
        {
            OcrResultFilter filter = new OcrResultFilter(type, area, symbolConf, dictWordConf);
            filter.Visit(page);
            return filter._detectedObjects.ToArray();
        }

        /// <summary>
        /// Registers the OCR result object.
        /// </summary>
        /// <param name="obj">The OCR result object.</param>
        private void RegisterObject(OcrObject obj)
        {
            // An empty rectangle means the whole page, so no area test is done.
            if (!_rectangle.IsEmpty)
            {
                // Any overlap counts, so an object partly inside the rectangle is still kept.
                if (!obj.GetBoundingBox().IntersectsWith(_rectangle))
                    return;
            }

            if (!_confidenceThresholdsAreValid)
            {
                _detectedObjects.Add(obj);
                return;
            }

            // Only words found in the dictionary use the dictionary threshold. All other words and
            // all other levels are compared with the symbol threshold.
            OcrWord word = obj as OcrWord;
            if (word != null)
            {
                if (word.IsFromDictionary)
                {
                    // The test is inclusive: a confidence exactly equal to the threshold counts as
                    // low.
                    if (obj.Confidence <= _minimalDictionaryWordConfidence)
                        _detectedObjects.Add(obj);
                }
                else
                {
                    if (obj.Confidence <= _minimalSymbolConfidence)
                        _detectedObjects.Add(obj);
                }
            }
            else
            {
                if (obj.Confidence <= _minimalSymbolConfidence)
                    _detectedObjects.Add(obj);
            }
        }

        #endregion

    }
}
