using System;
using System.Globalization;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.DigitalSignatures
{
    public partial class PdfSignatureInformation
    {
        /// <summary>
        /// Initializes a new signature dictionary for a signature.
        /// </summary>
        public PdfSignatureInformation(PdfDocument document, PdfPkcsSignature signature)
            : base(document, null, "Sig", new PdfDictionary(document))
        {
            GetDictionary().SetName("Filter", signature.Filter);
            GetDictionary().SetName("SubFilter", signature.SubFilter);
        }

        /// <summary>
        /// Gets or sets the name of the signer (Name).
        /// </summary>
        public string SignerName
        {
            get { return GetDictionary().GetString("Name"); }
            set { GetDictionary().SetString("Name", value); }
        }

        /// <summary>
        /// Sets the time of signing (M).
        /// </summary>
        public DateTime SigningTime
        {
            set { GetDictionary().SetString("M", "D:" + value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)); }
        }
    }
}
