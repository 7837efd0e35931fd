using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// The images of the document.
    /// </summary>
    public partial class PdfDocument
    {
        /// <summary>
        /// Returns the image XObjects the pages use (directly or through form XObjects), each once.
        /// </summary>
        public PdfImageResource[] GetImages()
        {
            // Each found image appears once, in the order the pages and their forms are walked.
            List<PdfImageResource> images = new List<PdfImageResource>();
            HashSet<PdfBasicObject> seen = new HashSet<PdfBasicObject>();
            for (int i = 0; i < Pages.Count; i++)
            {
                // A page without resources adds nothing; its inherited resources come from
                // GetResources.
                PdfResources resources = Pages[i].GetResources();
                if (resources != null)
                    CollectImages(resources.GetCategory("XObject", false), images, seen);
            }
            return images.ToArray();
        }

        /// <summary>
        /// Walks one XObject dictionary and descends into the resources of each form XObject it
        /// holds.
        /// </summary>
        void CollectImages(PdfDictionary xObjects, List<PdfImageResource> images, HashSet<PdfBasicObject> seen)
        {
            if (xObjects == null)
                return;
            foreach (string name in xObjects.Keys)
            {
                PdfStream stream = xObjects.Get(name) as PdfStream;
                // A stream met before (shared by pages or by forms) is skipped; this also ends the
                // descent through forms that use each other.
                if (stream == null || !seen.Add(stream))
                    continue;
                string subtype = stream.GetName("Subtype");
                if (subtype == "Image")
                {
                    // The image resource is made from the entry as stored, so it keeps the
                    // indirect reference and not just the resolved stream.
                    images.Add(new PdfImageResource(this, xObjects[name]));
                }
                else if (subtype == "Form")
                {
                    PdfDictionary resources = stream.GetDictionary("Resources");
                    if (resources != null)
                        CollectImages(resources.GetDictionary("XObject"), images, seen);
                }
            }
        }
    }
}
