using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree.DigitalSignatures;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;

namespace Vintasoft.Imaging.Pdf
{
    public partial class PdfDocument
    {
        /// <summary>
        /// Returns the signature dictionaries of the signed signature fields of the document.
        /// </summary>
        public PdfSignatureInformation[] GetSignatureInformation()
        {
            List<PdfSignatureInformation> signatures = new List<PdfSignatureInformation>();
            // A document without an interactive form has no signatures and gets an empty array.
            if (InteractiveForm != null)
            {
                foreach (PdfInteractiveFormSignatureField field in InteractiveForm.GetSignatureFields())
                {
                    PdfSignatureInformation signature = field.SignatureInfo;
                    // A signature field that has not been signed has no signature dictionary and
                    // is left out.
                    if (signature != null)
                        signatures.Add(signature);
                }
            }
            return signatures.ToArray();
        }
    }
}
