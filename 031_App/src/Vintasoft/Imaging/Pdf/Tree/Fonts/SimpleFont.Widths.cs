using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    public partial class SimpleFont
    {
        /// <summary>
        /// Gets the last character code of the Widths array.
        /// </summary>
        internal int LastChar
        {
            get { return GetDictionary().GetInt("LastChar"); }
        }

        internal override void ResetCachedData()
        {
            base.ResetCachedData();
            _encoding = null;
            _widths = null;
        }
    }
}
