/*
 * Declares an empty TreeNodeFactory subclass that PdfPageTreeNode supplies when it builds its kids
 * list.
 */
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    class PageTreeNodeFactory : TreeNodeFactory
    {
    }
}
