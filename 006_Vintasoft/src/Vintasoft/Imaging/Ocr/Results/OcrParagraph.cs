using System.Collections.Generic;
using System.Text;
using Vintasoft.Imaging.VintasoftResources;

namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// The OCR object that stores information about some recognized paragraph in OCR page.
    /// </summary>
    public class OcrParagraph : OcrTextObject
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OcrParagraph"/> class.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="orientation">The orientation.</param>
        /// <param name="writingDirection">The writing direction.</param>
        /// <param name="confidence">The confidence.</param>
        /// <param name="text">The text.</param>
        public OcrParagraph(
            OcrObjectLocation location,
            OcrObjectOrientation orientation,
            OcrObjectWritingDirection writingDirection,
            float confidence,
            string text)
            : base(OcrObjectType.Paragraph, location, orientation, writingDirection, confidence, text)
        {
            // Starts empty; lines are added by whoever builds the paragraph.
            textLines = new List<OcrTextLine>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Lines with no words are removed on refresh.
        /// </summary>
        List<OcrTextLine> textLines;
        /// <summary>
        /// Gets the text lines.
        /// </summary>
        /// <value>
        /// The text lines.
        /// </value>
        public List<OcrTextLine> TextLines
        {
            // The live list is returned.
            get { return textLines; }
        }
        #endregion


        #region Method

        #region INTERNAL
        /// <summary>
        /// Drops lines with no words, then rebuilds the box and text from the rest.
        /// </summary>
        internal override void ReloadLocation()
        {
            // With no lines, the box and text stay as they are.
            if (textLines.Count > 0)
            {
                // remove empty text lines
                int index = 0;
                // The index moves on only when nothing was removed, so neighbours are not skipped.
                while (index < textLines.Count)
                {
                    // A line whose words were all removed counts as empty.
                    if (textLines[index].Words.Count == 0)
                        textLines.RemoveAt(index);
                    else
                        index++;
                }

                // if lines contains more then 0 objects
                if (textLines.Count > 0)
                {
                    // update bounding box
                    UnionBoundingBox<OcrTextLine>(textLines);
                }

                // create the string builder for building new text
                StringBuilder textBuilder = new StringBuilder();

                // for each part of region
                foreach (OcrTextObject textObject in textLines)
                {
                    // add string to string builder
                    textBuilder.AppendLine(textObject.Text);
                }

                // Every line ends with a line break, including the last; if all lines were removed
                // the text is empty but the box is not changed.
                SetText(textBuilder.ToString());
            }
        }
        #endregion

        #endregion

    }
}
