/*
 * Base for PDF nodes: holds the node kind and a parent link, and passes change notices up the
 * parent chain.
 */
namespace Pdf.Objects
{
	/// <summary>
	/// Every PDF object implements this class, including PdfDictionary and PdfArray.
	/// </summary>
	internal abstract partial class PdfNode
	{
        /// <summary>
        /// Set by containers when a node is added or read into them. Change notices travel along
        /// this link.
        /// </summary>
        protected PdfNode parent;

		internal PdfKind kind;
        internal abstract bool Read(Pdf.Parsing.PdfSource source);

        #region Methods

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetParent(PdfNode node)
        {
            parent = node;
        }

		/// <summary>
		/// Nodes that are not containers only forward the notice. PdfContainer overrides this to
		/// set its dirty flag first.
		/// </summary>
		internal virtual void NotifyChanged()
		{
			if (parent != null)
			{
				parent.NotifyChanged();
			}
		}

        #endregion

        #region Properties

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool IsLeaf()
        {
            // False by default; PdfBoolean and PdfInteger return true.
            return false;
        }

        #endregion
    }
}
