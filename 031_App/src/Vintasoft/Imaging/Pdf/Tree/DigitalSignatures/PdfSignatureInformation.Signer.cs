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
            iqd().SetName("Filter", signature.Filter);
            iqd().SetName("SubFilter", signature.SubFilter);
        }

        /// <summary>
        /// Gets or sets the name of the signer (Name).
        /// </summary>
        public string SignerName
        {
            get { return iqd().GetString("Name"); }
            set { iqd().SetString("Name", value); }
        }

        /// <summary>
        /// Sets the time of signing (M).
        /// </summary>
        public DateTime SigningTime
        {
            set { iqd().SetString("M", "D:" + value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)); }
        }
    }
}
