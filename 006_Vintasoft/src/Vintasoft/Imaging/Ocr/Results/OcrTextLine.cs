using System.Collections.Generic;
using System.Text;
using Vintasoft.Imaging.VintasoftResources;

namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// The OCR object that stores information about some recognized text line in OCR page.
    /// </summary>
    public class OcrTextLine : OcrTextObject
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OcrTextLine"/> class.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="orientation">The orientation.</param>
        /// <param name="writingDirection">The writing direction.</param>
        /// <param name="confidence">The confidence.</param>
        /// <param name="text">The text.</param>
        public OcrTextLine(
            OcrObjectLocation location,
            OcrObjectOrientation orientation,
            OcrObjectWritingDirection writingDirection,
            float confidence,
            string text)
            : base(OcrObjectType.TextLine, location, orientation, writingDirection, confidence, text)
        {
            // Starts empty; words are added by whoever builds the line.
            wordList = new List<OcrWord>();
        }
        #endregion



        #region Properties
        /// <summary>
        /// Words without symbols are removed on refresh unless their text was overridden.
        /// </summary>
        List<OcrWord> wordList;
        /// <summary>
        /// Gets the words that belong this text line.
        /// </summary>
        /// <value>
        /// The words.
        /// </value>
        public List<OcrWord> Words
        {
            // The live list is returned.
            get { return wordList; }
        }
        #endregion



        #region Method

        #region INTERNAL
        /// <summary>
        /// Drops empty words, then rebuilds the box and text from the rest.
        /// </summary>
        internal override void ReloadLocation()
        {
            // if words collection contains objects
            if (wordList.Count > 0)
            {
                // remove empty words
                int index = 0;
                // The index moves on only when nothing was removed.
                while (index < wordList.Count)
                {
                    // if word is not modified and word is empty
                    if (!wordList[index].TextOverridden && wordList[index].Symbols.Count == 0)
                        wordList.RemoveAt(index);
                    else
                        index++;
                }

                // if words collection contains objects
                if (wordList.Count > 0)
                {
                    // update bounding box
                    UnionBoundingBox<OcrWord>(wordList);

                    // create the string builder for building new text
                    StringBuilder textBuilder = new StringBuilder();

                    // for each word
                    for (index = 0; index < wordList.Count - 1; index++)
                    {
                        // add string to string builder
                        textBuilder.Append(wordList[index].Text);
                        // add space to string builder
                        textBuilder.Append(OcrResources.SpaceText);
                    }
                    // add string to string builder
                    textBuilder.Append(wordList[wordList.Count - 1].Text);

                    // Words are joined by the resource space text, with no separator after the
                    // last; example: "a", "b" give "a" + space + "b". If every word was removed
                    // the text is not changed.
                    SetText(textBuilder.ToString());
                }
            }
        }
        #endregion

        #endregion

    }
}
