using System;

namespace Vintasoft.Imaging.Ocr
{
    /// <summary>
    /// Specifies the type of the OCR object.
    /// </summary>
    public enum OcrObjectType
    {
        // nested elements

        /// <summary>
        /// Object, that is recognized text region.
        /// </summary>
        TextRegion,

        /// <summary>
        /// Object, that is a paragraph.
        /// </summary>
        Paragraph,

        /// <summary>
        /// Object, that is a text line.
        /// </summary>
        TextLine,
        
        /// <summary>
        /// Object, that is a word.
        /// </summary>
        Word,

        /// <summary>
        /// Object, that is recognized character.
        /// </summary>
        Symbol
    }
}
