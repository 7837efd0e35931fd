using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Collects the fonts that a page (its resources) and the appearances of annotations use,
    /// with the fonts of the form XObjects they draw.
    /// </summary>
    internal class AnnotationFontCollector
    {

        #region Fields

        /// <summary>
        /// The page whose resources are searched too (null: only the annotations).
        /// </summary>
        PdfPage _page;

        /// <summary>
        /// The annotations (null: none).
        /// </summary>
        IList<PdfAnnotation> _annotations;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a collector of the fonts of a page and of its annotations.
        /// </summary>
        internal AnnotationFontCollector(PdfPage page)
            : this(page.Annotations)
        {
            _page = page;
        }

        /// <summary>
        /// Initializes a collector of the fonts of annotation appearances.
        /// </summary>
        internal AnnotationFontCollector(IList<PdfAnnotation> annotations)
        {
            _annotations = annotations;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the fonts, each once.
        /// </summary>
        internal PdfFont[] GetFonts()
        {
            List<PdfFont> fonts = new List<PdfFont>();
            HashSet<PdfBasicObject> visited = new HashSet<PdfBasicObject>();
            if (_page != null)
                AddFonts(_page.Document, _page.GetDictionary().Get("Resources") as PdfDictionary, fonts, visited);
            if (_annotations != null)
            {
                foreach (PdfAnnotation annotation in _annotations)
                {
                    PdfDictionary appearances = annotation.GetDictionary().GetDictionary("AP");
                    if (appearances == null)
                        continue;
                    foreach (string key in appearances.Keys)
                    {
                        PdfBasicObject appearance = appearances.Get(key);
                        if (appearance is PdfStream)
                        {
                            AddFormFonts(annotation.Document, (PdfStream)appearance, fonts, visited);
                        }
                        else if (appearance is PdfDictionary)
                        {
                            // appearances by state
                            PdfDictionary states = (PdfDictionary)appearance;
                            foreach (string state in states.Keys)
                            {
                                PdfStream form = states.Get(state) as PdfStream;
                                if (form != null)
                                    AddFormFonts(annotation.Document, form, fonts, visited);
                            }
                        }
                    }
                }
            }
            return fonts.ToArray();
        }

        static void AddFormFonts(PdfDocument document, PdfStream form, List<PdfFont> fonts, HashSet<PdfBasicObject> visited)
        {
            if (visited.Add(form))
                AddFonts(document, form.GetDictionary("Resources"), fonts, visited);
        }

        /// <summary>
        /// Adds the fonts of resources, and of the form XObjects the resources hold.
        /// </summary>
        static void AddFonts(PdfDocument document, PdfDictionary resources, List<PdfFont> fonts, HashSet<PdfBasicObject> visited)
        {
            if (resources == null)
                return;
            PdfDictionary fontResources = resources.GetDictionary("Font");
            if (fontResources != null)
            {
                foreach (string name in fontResources.Keys)
                {
                    PdfFont font = PdfFont.Create(document, fontResources[name]);
                    if (font != null && !fonts.Contains(font))
                        fonts.Add(font);
                }
            }
            PdfDictionary xObjects = resources.GetDictionary("XObject");
            if (xObjects != null)
            {
                foreach (string name in xObjects.Keys)
                {
                    PdfStream xObject = xObjects.Get(name) as PdfStream;
                    if (xObject != null && xObject.GetName("Subtype") == "Form")
                        AddFormFonts(document, xObject, fonts, visited);
                }
            }
        }

        #endregion

    }
}
