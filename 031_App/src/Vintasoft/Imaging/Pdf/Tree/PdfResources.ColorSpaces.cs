using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public partial class PdfResources
    {
        /// <summary>
        /// Adds a resource under the given name, in the category of its kind (fonts, colour spaces,
        /// graphics states, else external objects).
        /// </summary>
        internal void AddResource(string name, PdfTreeNodeBase resource)
        {
            string category;
            if (resource is PdfFont)
                category = "Font";
            else if (resource is PdfColorSpace)
                category = "ColorSpace";
            else if (resource is PdfGraphicsStateParameters)
                category = "ExtGState";
            else
                category = "XObject";
            GetCategory(category, true)[name] = resource.BasicObject;
        }

        /// <summary>
        /// Gets the default gray colour space (DefaultGray), or null.
        /// </summary>
        internal PdfColorSpace GrayColorSpace
        {
            get { return PdfColorSpace.Create(Document, GetResource("ColorSpace", "DefaultGray")); }
        }

        /// <summary>
        /// Gets the default CMYK colour space (DefaultCMYK), or null.
        /// </summary>
        internal PdfColorSpace CmykColorSpace
        {
            get { return PdfColorSpace.Create(Document, GetResource("ColorSpace", "DefaultCMYK")); }
        }

        /// <summary>
        /// Sets the default gray colour space (DefaultGray).
        /// </summary>
        internal void SetGrayColorSpace(PdfColorSpace colorSpace)
        {
            GetCategory("ColorSpace", true)["DefaultGray"] = colorSpace.BasicObject;
        }

        /// <summary>
        /// Sets the default CMYK colour space (DefaultCMYK).
        /// </summary>
        internal void SetCmykColorSpace(PdfColorSpace colorSpace)
        {
            GetCategory("ColorSpace", true)["DefaultCMYK"] = colorSpace.BasicObject;
        }
    }
}
