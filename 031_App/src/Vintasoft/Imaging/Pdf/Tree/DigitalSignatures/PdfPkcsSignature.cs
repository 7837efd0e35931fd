using System;
using System.Security.Cryptography.X509Certificates;

namespace Vintasoft.Imaging.Pdf.Tree.DigitalSignatures
{
    /// <summary>
    /// The hash algorithm of a PKCS#7 signature.
    /// </summary>
    public enum PdfPkcsSignatureHashAlgorithm
    {
        SHA1,
        SHA256,
        SHA384,
        SHA512,
        RIPEMD160,
        MD5
    }

    /// <summary>
    /// The parameters a PKCS#7 signature is created with: the signing certificate, whether its
    /// chain goes into the signature, the hash algorithm and the time stamp authority.
    /// </summary>
    public class PdfPkcsSignatureCreationParams
    {
        public PdfPkcsSignatureCreationParams(X509Certificate2 certificate, bool includeCertificateChain)
        {
            Certificate = certificate;
            IncludeCertificateChain = includeCertificateChain;
        }

        public X509Certificate2 Certificate { get; }

        public bool IncludeCertificateChain { get; }

        public PdfPkcsSignatureHashAlgorithm HashAlgorithm { get; set; } = PdfPkcsSignatureHashAlgorithm.SHA256;

        public TimestampAuthorityWebClient TimestampAuthorityClient { get; set; }
    }

    /// <summary>
    /// A PKCS#7 (detached) signature of a PDF document, as the signature dictionary names it
    /// (ISO 32000-1, 12.8.3.3).
    /// </summary>
    public class PdfPkcsSignature
    {
        PdfPkcsSignature(PdfFormat format, PdfPkcsSignatureCreationParams creationParams)
        {
            Format = format;
            CreationParams = creationParams;
        }

        public PdfFormat Format { get; }

        public PdfPkcsSignatureCreationParams CreationParams { get; }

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
            if (creationParams == null)
                throw new ArgumentNullException("creationParams");
            return new PdfPkcsSignature(format, creationParams);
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
            Url = url;
            UserName = userName;
            Password = password;
        }

        public string Url { get; }

        public string UserName { get; }

        public string Password { get; }

        /// <summary>The name of the hash algorithm of the time stamp request.</summary>
        public string HashAlgorithmName { get; set; }
    }
}
