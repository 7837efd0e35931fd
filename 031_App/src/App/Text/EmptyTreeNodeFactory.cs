using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace App.Text
{
    internal partial class EmptyTreeNodeFactory : TreeNodeFactory
    {
    }
}
