using System.Security.Cryptography.X509Certificates;

namespace Vintasoft.Imaging.Pdf.Tree.DigitalSignatures
{
    /// <summary>
    /// The hash algorithm of a PKCS#7 signature (callers cast it from configured numbers; no
    /// values are named).
    /// </summary>
    public enum PdfPkcsSignatureHashAlgorithm
    {
    }

    /// <summary>
    /// The parameters a PKCS#7 signature is created with: the signing certificate, whether its
    /// chain goes into the signature, the hash algorithm and the time stamp authority.
    /// </summary>
    public class PdfPkcsSignatureCreationParams
    {
        public PdfPkcsSignatureCreationParams(X509Certificate2 certificate, bool includeCertificateChain)
        {
        }

        public PdfPkcsSignatureHashAlgorithm HashAlgorithm { get; set; }

        public TimestampAuthorityWebClient TimestampAuthorityClient { get; set; }
    }

    /// <summary>
    /// A PKCS#7 (detached) signature of a PDF document, as the signature dictionary names it
    /// (ISO 32000-1, 12.8.3.3).
    /// </summary>
    public class PdfPkcsSignature
    {
        PdfPkcsSignature()
        {
        }

        /// <summary>The signature handler (Filter).</summary>
        internal string Filter
        {
            get { return "Adobe.PPKLite"; }
        }

        /// <summary>The encoding of the signature value (SubFilter).</summary>
        internal string SubFilter
        {
            get { return "adbe.pkcs7.detached"; }
        }

        public static PdfPkcsSignature CreatePkcs7Signature(PdfFormat format, PdfPkcsSignatureCreationParams creationParams)
        {
            return new PdfPkcsSignature();
        }
    }

    /// <summary>
    /// A time stamp authority reached over HTTP (RFC 3161), with optional basic authentication.
    /// </summary>
    public class TimestampAuthorityWebClient
    {
        public TimestampAuthorityWebClient(string url)
            : this(url, null, null)
        {
        }

        public TimestampAuthorityWebClient(string url, string userName, string password)
        {
        }

        /// <summary>The name of the hash algorithm of the time stamp request.</summary>
        public string HashAlgorithmName { get; set; }
    }
}
