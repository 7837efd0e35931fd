using Vintasoft.Imaging.Pdf.Tree;

namespace AnnotationAppearances
{
    internal partial class HighlightAnnotationWrapper
    {
        /// <summary>Gets or sets the blend mode the highlight is filled with.</summary>
        internal GraphicsStateBlendMode BlendingMode
        {
            get { return blendingMode; }
            set { blendingMode = value; }
        }
    }
}
