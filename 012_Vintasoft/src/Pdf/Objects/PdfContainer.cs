namespace Pdf.Objects
{
	/// <summary>
	/// A PDF object that can hold children, can belong to a document and keeps a dirty flag.
	/// </summary>
	internal abstract class PdfContainer : PdfNode
	{
        #region Fields

        protected Pdf.Document.PdfDocument owner;

		protected bool isDirty;

        #endregion

        #region Constructors

        internal PdfContainer(Pdf.Document.PdfDocument document)
		{
			owner = document;
		}

        #endregion

        #region Methods

        [System.Runtime.CompilerServices.SpecialName]
        internal Pdf.Document.PdfDocument GetOwner()
		{
			return owner;
		}

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsDirty()
		{
			return isDirty;
		}

        /// <summary>
        /// With an owner, clearing the flag only takes effect when owner.CanClearDirtyFlag() is true; setting it
        /// always takes effect. Without an owner the value is stored as given.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetDirty(bool dirty)
		{
			if (owner != null)
			{
				if (owner.CanClearDirtyFlag())
				{
					isDirty = dirty;
					return;
				}
				if (dirty)
				{
					isDirty = dirty;
					return;
				}
			}
			else
			{
				isDirty = dirty;
			}
		}

		/// <summary>
		/// Propagates only on the first change; once dirty, later changes stop here, so the flag
		/// must be cleared (for example by Write) before parents are notified again.
		/// </summary>
		internal override void NotifyChanged()
		{
			if (!isDirty)
			{
				isDirty = true;
				if (parent != null)
				{
					parent.NotifyChanged();
				}
			}
		}

        #endregion
    }
}
