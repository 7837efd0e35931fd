using System;
using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public partial class PdfPage
    {
        byte[] _pendingContent;

        /// <summary>
        /// Sets content that replaces the content of the page at the next Flush.
        /// </summary>
        internal void SetPendingContent(byte[] content)
        {
            _pendingContent = content;
        }

        /// <summary>
        /// Writes pending content as the only content stream of the page.
        /// </summary>
        internal void Flush()
        {
            if (_pendingContent == null)
                return;
            GetDictionary().Remove("Contents");
            AddContentData(_pendingContent);
            _pendingContent = null;
        }

        /// <summary>
        /// Forgets content not yet written; the page reads its content and resources from its dictionary each time.
        /// </summary>
        internal void ResetLoadedFlag(bool includeResources)
        {
            _pendingContent = null;
        }
    }
}
