using System.Collections.Generic;
using System.Text;

namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// Contains information about text region, that was recognized by Optical Character Recognition (OCR).
    /// </summary>
    public class OcrTextRegion : OcrRegion, IOcrTextObject
    {

        #region Fields

        string _text = null;
        List<OcrParagraph> _paragraphs = null;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrTextRegion"/> class.
        /// </summary>
        /// <param name="location">Location of OCR object.</param>
        /// <param name="orientation">Orientation of OCR object.</param>
        /// <param name="writingDirection">Writing direction of OCR object.</param>
        /// <param name="confidence">Confidence of OCR object.</param>
        /// <param name="text">Text.</param>
        public OcrTextRegion(OcrObjectLocation location, OcrObjectOrientation orientation, OcrObjectWritingDirection writingDirection, float confidence, string text)
            : base(OcrObjectType.TextRegion, OcrRegionType.Text, location, orientation, writingDirection, confidence)
        {
            _text = text;
            _paragraphs = new List<OcrParagraph>();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
        }

        /// <summary>
        /// Gets the paragraphs, that are inside this text region.
        /// </summary>
        public List<OcrParagraph> Paragraphs
        {
            get
            {
                return _paragraphs;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Finishes the region once its paragraphs are filled in: drops paragraphs with no text
        /// lines, then derives the bounding box and text from what remains. With no paragraphs at
        /// all, the box and the text passed to the constructor stay as they were.
        /// </summary>
        internal override void FinalizeObject()
        {
            if (_paragraphs.Count > 0)
            {
                // remove empty paragraphs
                for (int i = 0; i < _paragraphs.Count; )
                {
                    // The index only moves on when nothing is removed, because RemoveAt shifts the
                    // next paragraph down into slot i. Example: with lines [0, 2, 0], removal runs
                    // at i=0 and again at i=1, leaving one paragraph.
                    if (_paragraphs[i].TextLines.Count == 0)
                    {
                        _paragraphs.RemoveAt(i);
                        continue;
                    }
                    i++;
                }

                // Runs after the removal, so empty paragraphs have no effect on the region's box.
                UnionBoundingBox(_paragraphs);

                StringBuilder sb = new StringBuilder();
                // Paragraph texts are joined as they are, with no separator, so the region text
                // depends on the separators each paragraph's own text already carries.
                foreach (OcrTextObject paragraph in _paragraphs)
                {
                    sb.Append(paragraph.Text);
                }
                // Replaces the text given to the constructor.
                _text = sb.ToString();
            }
        }

        #endregion

    }
}
