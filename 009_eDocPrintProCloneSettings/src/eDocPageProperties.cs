/*
 * Holds the selection tree's data: each eDocPage groups eDocProp items, and both carry a name, a
 * display title returned by ToString for tree node text, and a Selected flag that the tree dialog
 * sets when confirmed.
 */
namespace eDocPrintProCloneSettings
{
	using System.Collections.Generic;

	public class eDocProp
	{
		private string name = "";
		private string title = "";
		private bool selected = false;

		public eDocProp(string name, string title)
		{
			this.name = name;
			this.title = title;
		}

		public string Name
		{
			get { return name; }
		}

		public string Title
		{
			get { return title; }
		}

		public bool Selected
		{
			get { return selected; }
			set { selected = value; }
		}

		public override string ToString()
		{
			return title;
		}
	}

	public class eDocPage
	{
		private string name = "";
		private string title = "";
		private bool selected = false;
		List<eDocProp> props = new List<eDocProp>();

		public eDocPage(string name, string title)
		{
			this.name = name;
			this.title = title;
		}

		public string Name
		{
			get { return name; }
		}

		public string Title
		{
			get { return title; }
		}
	
		public bool Selected
		{
			get { return selected; }
			set { selected = value; }
		}

		public override string ToString()
		{
			return title;
		}

		public void AddProp(eDocProp prop)
		{
			props.Add(prop);
		}

		public void ClearProps()
		{
			props.Clear();
		}

		/// <summary>
		/// Returns a new array, so changing the array leaves the list alone, but its items are the
		/// same objects, so setting Selected on them updates this page's props.
		/// </summary>
		public eDocProp[] GetProps()
		{
			return props.ToArray();
		}

		/// <summary>
		/// Resets the page flag and every property flag, leaving the property list intact.
		/// </summary>
		public void ClearSelection()
		{
			selected = false;
			foreach (eDocProp prop in props)
			{
				prop.Selected = false;
			}
		}
	}
}
