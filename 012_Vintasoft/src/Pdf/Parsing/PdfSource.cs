/*
 * Defines a byte source that is read and written as PDF syntax. It keeps position, length, offset,
 * depth and label state; reads whitespace, tokens, keywords, whole objects and raw bytes; and
 * writes text, spaces, newlines and bytes. The node classes read and write through it.
 */
namespace Pdf.Parsing
{
    using System;
    using Pdf.Document;
    using Pdf.Objects;

	internal abstract class PdfSource : IDisposable
	{
        #region Methods

        #region IDisposable Members

        public abstract void Dispose();

        #endregion
        #endregion

        [System.Runtime.CompilerServices.SpecialName]
        internal abstract long GetPosition();
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract void SetPosition(long position);
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract long GetLength();
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract long GetOffset();
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract int GetDepth();
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract void SetDepth(int depth);
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract string GetLabel();
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract void SetLabel(string label);
        internal abstract void SkipWhitespace();
        /// <summary>
        /// PdfArray.Read treats a null result as the end of the items before the closing token.
        /// </summary>
        internal abstract PdfNode ReadObject();
        /// <summary>
        /// The node types compare the returned token with their expected strings; PdfBoolean
        /// lowercases it first.
        /// </summary>
        internal abstract string ReadToken();
        internal abstract string ReadKeyword();
        internal abstract byte[] ReadBytes(int count);
        internal abstract void WriteText(string text);
        internal abstract void WriteSpace();
        internal abstract void WriteNewline();
        /// <summary>
        /// PdfArray uses this for its delimiter and space bytes, and PdfInteger for its encoded
        /// value.
        /// </summary>
        internal abstract void WriteBytes(byte[] bytes);
        internal abstract void Flush();
    }
}
