using System.Collections.Generic;

namespace App.Text
{
    /// <summary>
    /// Record holding a list of integer lists, shared by the table records below.
    /// </summary>
    internal class IntListTable : CffRecord
    {
        private System.Collections.Generic.List<System.Collections.Generic.List<int>> lists;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntListTable"/> class.
        /// </summary>
        internal IntListTable(ContentStreamSource source, uint code) : base(source, code)
		{
		}
    }
}
