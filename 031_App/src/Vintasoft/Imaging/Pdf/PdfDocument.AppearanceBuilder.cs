using App.Text;

namespace Vintasoft.Imaging.Pdf
{
    public partial class PdfDocument
    {
        AnnotationAppearanceBuilder _annotationAppearanceBuilder;

        /// <summary>
        /// Returns the appearance builder of the document's annotations (one a document; also the
        /// object that guards the creation of file specification nodes).
        /// </summary>
        internal AnnotationAppearanceBuilder GetAppearanceBuilder()
        {
            lock (SyncRoot)
            {
                if (_annotationAppearanceBuilder == null)
                    _annotationAppearanceBuilder = new AnnotationAppearanceBuilder(this);
                return _annotationAppearanceBuilder;
            }
        }
    }
}
