using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A form XObject (ISO 32000-1, 8.10): a content stream with its own resources, drawn by "Do".
    /// </summary>
    public partial class PdfFormXObjectResource : PdfResource
    {
        /// <summary>
        /// Initializes a form XObject of a stream object.
        /// </summary>
        public PdfFormXObjectResource(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Initializes a new empty form XObject with a bounding box.
        /// </summary>
        public PdfFormXObjectResource(PdfDocument document, RectangleF boundingBox)
            : base(document, new byte[0], PdfCompression.Zip)
        {
            PdfStream stream = StreamObject;
            stream["Type"] = new PdfName("XObject");
            stream["Subtype"] = new PdfName("Form");
            stream["BBox"] = PdfArray.Create(boundingBox);
        }

        /// <summary>
        /// Gets the type of this resource.
        /// </summary>
        public override PdfResourceType ResourceType
        {
            get { return PdfResourceType.Form; }
        }

        /// <summary>
        /// Gets or sets the bounding box (form space).
        /// </summary>
        public RectangleF BoundingBox
        {
            get
            {
                PdfArray box = StreamObject.GetArray("BBox");
                return box == null ? RectangleF.Empty : box.ToRectangle();
            }
            set { StreamObject["BBox"] = PdfArray.Create(value); }
        }

        /// <summary>
        /// Gets or sets the matrix from form space to user space (a b c d e f).
        /// </summary>
        public float[] Matrix
        {
            get
            {
                PdfArray matrix = StreamObject.GetArray("Matrix");
                return matrix == null ? new float[] { 1, 0, 0, 1, 0, 0 } : matrix.GetFloats();
            }
            set { StreamObject["Matrix"] = value == null ? null : PdfArray.GetPdfArray(value); }
        }

        /// <summary>
        /// Removes the named resources that the content of the form does not name.
        /// </summary>
        /// <param name="inNestedForms">Whether the forms the resources hold are cleaned as well.</param>
        /// <returns>True when a resource was removed.</returns>
        public bool RemoveUnusedNamedResources(bool inNestedForms)
        {
            PdfResources resources = GetResources();
            if (resources == null)
                return false;
            bool removed = resources.RemoveNamesNotUsed(PdfResources.GetNamesUsedInContent(GetBytes()));
            if (inNestedForms)
                removed |= PdfResources.RemoveUnusedInForms(Document, resources, new System.Collections.Generic.HashSet<PdfStream>() { StreamObject });
            return removed;
        }

        /// <summary>
        /// Gets or sets the resources of the form (made when missing).
        /// </summary>
        public PdfResources Resources
        {
            get { return GetOrCreateResources(); }
            set { SetParentResources(value); }
        }
    }
}
