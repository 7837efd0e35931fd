/*
 * Wraps a PDF font dictionary as a font whose name and completeness come from a separate
 * font-program object when one is set, and from dictionary entries otherwise. Width and first and
 * last character values are read from and written straight to the underlying dictionary under
 * fixed name keys.
 */
using System;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    internal partial class CompositeFont : Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFont
    {

		#region Fields
		
		private FontObject fontObject;
		
		private FontEncoding fontEncoding;
		
		private ToUnicodeCMap toUnicodeCMap;
        #endregion

        #region Constructors

        /// <summary>
        /// Wraps an existing object from the target document; all setup is left to the base
        /// constructor.
        /// </summary>
        internal CompositeFont(Vintasoft.Imaging.Pdf.PdfDocument targetDocument, Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject basicObject):base(targetDocument, basicObject)
		{
		}

        /// <summary>
        /// Creates a new font of the given type in the target document.
        /// </summary>
        internal CompositeFont(Vintasoft.Imaging.Pdf.PdfDocument targetDocument,Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFontType fontType)
            : base(targetDocument,fontType)
        {
        }
        #endregion

        #region Properties

        #region PdfFont class

        public override bool IsFullyDefined
        {
            get
            {
                // Always false while _fontObject is null.
                return this._fontObject != null && this._fontObject.HasEmbeddedProgram();
            }
        }
        
        public override string FontName
        {
            get
            {
                // A set _fontObject takes precedence; the dictionary name is read only when _fontObject is
                // null.
                if (this._fontObject != null)
                    return this._fontObject.GetFontName();
                return this.ReadBaseFontName();
            }
        }

		#endregion

        /// <summary>
        /// Reads the dictionary entry that FontName falls back to.
        /// </summary>
        internal string ReadBaseFontName()
        {
            return this.GetDictionary().GetName(PdfNameConstants.CachedPdfString192);
        }


        /// <summary>
        /// Virtual, so a derived type can override how this value is stored.
        /// </summary>
        internal virtual void SetFirstChar(int value)
        {
            this.GetDictionary().SetInteger(PdfNameConstants.CachedPdfString141, value);
        }


        internal virtual void SetLastChar(int value)
        {
            this.GetDictionary().SetInteger(PdfNameConstants.CachedPdfString142, value);
        }

        internal virtual float[] GetWidths()
        {
            try
            {
                // A missing key returns null with no error recorded. A value that is not an array
                // throws at the cast and is caught. The error is logged against the font type, and
                // null is returned.
                if (this.GetDictionary().ContainsKey(PdfNameConstants.CachedPdfString143))
					return ((Vintasoft.Imaging.Pdf.BasicTypes.PdfArray)this.GetDictionary().Get(PdfNameConstants.CachedPdfString143)).GetFloats();
            }
            catch (System.Exception intex)
            {
                Document.AddProcessingError(System.String.Format(StringTable.GetEncodedText117(), this.FontType), intex);
            }
            return null;
        }

        //widths array access
        internal virtual void SetWidths(float[] value)
        {
            // Converts the floats to a PDF array under the key GetWidths reads; null is assigned
            // unchanged.
            this.GetDictionary()[PdfNameConstants.CachedPdfString143] = value != null ? Vintasoft.Imaging.Pdf.BasicTypes.PdfArray.GetPdfArray(value) : null;
        }
        #endregion
    }
}
