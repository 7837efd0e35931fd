namespace App.Text
{
	/// <summary>
	/// Dependent PDF-resource.
	/// </summary>
	internal class PdfResourceNode : Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase
	{

		/// <summary>
		/// Resource set returned by GetResources. It is not taken from the wrapped resource.
		/// </summary>
		private Vintasoft.Imaging.Pdf.Tree.PdfResources dependentPdfResource;

		/// <summary>
		/// Node that receives SetParentResources calls and is returned by GetParentNode.
		/// </summary>
		private Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase dependentTreeNode;

		/// <summary>
		/// Wrapped resource. Name, bytes and ToString are all delegated to it.
		/// </summary>
		private Vintasoft.Imaging.Pdf.Tree.PdfResource pdfResource;


		/// <summary>
		/// Initializes a new instance of the <see cref="PdfResourceNode"/> class.
		/// </summary>
		internal PdfResourceNode(Vintasoft.Imaging.Pdf.Tree.PdfResources dependentPdfResource, Vintasoft.Imaging.Pdf.Tree.PdfResource pdfResource, Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase dependentTreeNode)
			: base(pdfResource.Document)
		{
			// pdfResource is dereferenced in the base call before this body runs, so a null
			// pdfResource throws before any field is stored. The other two arguments are stored
			// without a null check.
			this.dependentPdfResource = dependentPdfResource;
			this.pdfResource = pdfResource;
			this.dependentTreeNode = dependentTreeNode;
		}


		/// <summary>
		/// Returns dependent tree node.
		/// </summary>
		internal Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase GetParentNode()
		{
			// Returns the dependent node passed to the constructor, not a node derived from the
			// wrapped resource.
			return dependentTreeNode;
		}


		/// <summary>
		/// Returns pdf resource.
		/// </summary>
		internal Vintasoft.Imaging.Pdf.Tree.PdfResource GetResource()
		{
			return pdfResource;
		}


		/// <summary>
		/// Gets the name of the wrapped resource.
		/// </summary>
		internal override string GetResourceName()
		{
			// Delegates to the wrapped resource, so this node reports the resource's own name.
			return pdfResource.GetResourceName();
		}


		/// <summary>
		/// Reads the wrapped resource's bytes; this node keeps no copy of its own.
		/// </summary>
		internal override byte[] GetBytes()
		{
			return pdfResource.GetBytes();
		}


		/// <summary>
		/// Always a leaf: the wrapped resource is exposed only through this node and never gets
		/// child nodes here.
		/// </summary>
		internal override bool IsLeaf()
		{
			return true;
		}


		/// <summary>
		/// Returns the resource set that depends on the wrapped resource.
		/// </summary>
		internal override Vintasoft.Imaging.Pdf.Tree.PdfResources GetResources()
		{
			return dependentPdfResource;
		}


		/// <summary>
		/// Writes go to the wrapped resource, so every node wrapping the same resource sees the
		/// change.
		/// </summary>
		internal override void SetBytes(byte[] chars)
		{
			pdfResource.SetBytes(chars);
		}


		/// <summary>
		/// Forwarded to the dependent node rather than applied to the wrapped resource; this node
		/// stores no resources of its own.
		/// </summary>
		internal override void SetParentResources(Vintasoft.Imaging.Pdf.Tree.PdfResources value)
		{
			dependentTreeNode.SetParentResources(value);
		}

		/// <summary>
		/// Returns string that represents this PDF-resource.
		/// </summary>
		public override string ToString()
		{
			// Delegates to the wrapped resource, so the text shown for this node matches the
			// resource's own text.
			return pdfResource.ToString();
		}

	}
}
