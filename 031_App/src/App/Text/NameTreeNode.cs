using System;
using System.Collections.Generic;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
	/// <summary>
	/// Represents a node of a name tree.
	/// </summary>
	internal partial class NameTreeNode : PdfTreeNodeBase
	{
		#region Fields

		bool isLeaf;
		PdfTreeNodeList<NameTreeNode> kids;
		string lowerLimit;
		string upperLimit;
		Dictionary<string, PdfBasicObject> names;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NameTreeNode"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		internal NameTreeNode(PdfDocument document)
			: base(document, null, null, new PdfDictionary(document))
		{
			Get()[PdfNameConstants.CachedPdfString191] = new PdfArray(document);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NameTreeNode"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="basicObject">The basic object.</param>
		/// <param name="parent">The parent tree node.</param>
		internal NameTreeNode(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parent)
			: base(document, parent, basicObject)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether this node is a leaf node.
		/// </summary>
		internal bool IsLeaf
		{
			get
			{
				return isLeaf;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Finds the object with the specified name.
		/// </summary>
		/// <param name="name">The name of object.</param>
		/// <returns>The found object or null.</returns>
		internal PdfBasicObject FindObject(string name)
		{
			// A node with Names is treated as a leaf and its kids are not searched.
			if (Names != null)
			{
				if (Names.ContainsKey(name))
					return Names[name];
				return null;
			}

			if (Kids != null)
			{
				for (int i = 0; i < Kids.Count; i++)
				{
					// Limits are compared ordinally and inclusively; the first kid whose range
					// contains the name is searched, and no other kid is tried.
					if (string.Compare(name, Kids[i].LowerLimit, StringComparison.Ordinal) >= 0 &&
						string.Compare(name, Kids[i].UpperLimit, StringComparison.Ordinal) <= 0)
						return Kids[i].FindObject(name);
				}
			}

			return null;
		}
		#endregion
	}
}
