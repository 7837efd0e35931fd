using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
	/// <summary>
	/// The entries of a name tree node (ISO 32000-1, 7.9.6): Names (key/value pairs of a leaf),
	/// Kids (intermediate nodes) and Limits (the least and greatest key below the node).
	/// </summary>
	internal partial class NameTreeNode
	{
		#region Nested types

		/// <summary>
		/// Makes the name tree nodes of the Kids array.
		/// </summary>
		sealed class KidsFactory : TreeNodeFactory
		{
			internal override PdfTreeNodeBase CreateNode(PdfDocument document, PdfBasicObject basicObject, PdfTreeNodeBase parent)
			{
				return new NameTreeNode(document, basicObject, parent);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the key/value pairs of a leaf node, or null.
		/// </summary>
		internal Dictionary<string, PdfBasicObject> Names
		{
			get
			{
				if (names == null)
				{
					PdfArray array = Get().GetArray("Names");
					if (array == null)
						return null;
					names = new Dictionary<string, PdfBasicObject>();
					for (int i = 0; i + 1 < array.Count; i += 2)
					{
						PdfString key = array.Get(i) as PdfString;
						if (key != null && !names.ContainsKey(key.ValueAsTextString))
							names.Add(key.ValueAsTextString, array[i + 1]);
					}
					isLeaf = true;
				}
				return names;
			}
		}

		/// <summary>
		/// Gets the child nodes, or null.
		/// </summary>
		internal PdfTreeNodeList<NameTreeNode> Kids
		{
			get
			{
				if (kids == null && Get().ContainsKey("Kids"))
					kids = new PdfTreeNodeList<NameTreeNode>(Document, Get()["Kids"], this, new KidsFactory());
				return kids;
			}
		}

		/// <summary>
		/// Gets the least key below this node (null for the root).
		/// </summary>
		internal string LowerLimit
		{
			get
			{
				if (lowerLimit == null)
					lowerLimit = GetLimit(0);
				return lowerLimit;
			}
		}

		/// <summary>
		/// Gets the greatest key below this node (null for the root).
		/// </summary>
		internal string UpperLimit
		{
			get
			{
				if (upperLimit == null)
					upperLimit = GetLimit(1);
				return upperLimit;
			}
		}

		#endregion

		#region Methods

		string GetLimit(int index)
		{
			PdfArray limits = Get().GetArray("Limits");
			PdfString limit = limits == null || limits.Count <= index ? null : limits.Get(index) as PdfString;
			return limit == null ? null : limit.ValueAsTextString;
		}

		/// <summary>
		/// Finds the object with the specified name (same as <see cref="FindObject"/>).
		/// </summary>
		internal PdfBasicObject FindObjectByName(string name)
		{
			return FindObject(name);
		}

		#endregion
	}
}
