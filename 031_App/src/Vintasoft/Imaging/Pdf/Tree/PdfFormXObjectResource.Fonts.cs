using System;
using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public partial class PdfFormXObjectResource
    {
        /// <summary>
        /// The form reads its content and resources from its stream each time: nothing is kept to reset.
        /// </summary>
        internal void ResetLoadedFlag(bool includeResources)
        {
        }
    }
}
