using System;
using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    public partial class PdfDocumentInteractiveForm
    {
        /// <summary>
        /// Returns the default resources of the form (DR), or null.
        /// </summary>
        internal PdfResources GetDefaultResources()
        {
            PdfBasicObject resources = iqd()["DR"];
            return resources == null || !(PdfBasicObject.Extract(resources) is PdfDictionary) ? null : new PdfResources(Document, resources);
        }
    }
}
