using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.DigitalSignatures;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    public partial class PdfInteractiveFormSignatureField
    {
        /// <summary>
        /// Gets or sets the signature dictionary, the value of the field (V).
        /// </summary>
        public PdfSignatureInformation SignatureInfo
        {
            get
            {
                PdfBasicObject value = FieldValue;
                return value == null ? null : new PdfSignatureInformation(Document, value);
            }
            set { SetValue(value == null ? null : value.BasicObject); }
        }

        /// <summary>
        /// Creates a graphics that draws the normal appearance of the field's widget.
        /// </summary>
        public PdfGraphics CreateAppearanceGraphics()
        {
            return Annotation.CreateNormalAppearanceGraphics();
        }

        /// <summary>
        /// Removes the field from the interactive form and its widget from the page.
        /// </summary>
        public void Remove()
        {
            PdfWidgetAnnotation widget = Annotation;
            if (widget != null && widget.Page != null && widget.Page.Annotations != null)
            {
                PdfAnnotationList annotations = widget.Page.Annotations;
                for (int i = annotations.Count - 1; i >= 0; i--)
                {
                    if (PdfBasicObject.Extract(annotations[i].BasicObject) == PdfBasicObject.Extract(widget.BasicObject))
                        annotations.RemoveAt(i);
                }
            }
            PdfInteractiveFormFieldList fields = Document.InteractiveForm == null ? null : Document.InteractiveForm.Fields;
            if (fields != null)
            {
                for (int i = fields.Count - 1; i >= 0; i--)
                {
                    if (PdfBasicObject.Extract(fields[i].BasicObject) == PdfBasicObject.Extract(BasicObject))
                        fields.RemoveAt(i);
                }
            }
        }
    }
}
