using System.IO;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Security;

namespace Vintasoft.Imaging.Pdf
{
    public partial class PdfDocument
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class from an encrypted stream
        /// and its password (user or owner password).
        /// </summary>
        /// <exception cref="PdfException">The password is not valid.</exception>
        public PdfDocument(Stream stream, string password)
            : this(stream)
        {
            if (_encryptionSystem != null && !_encryptionSystem.IsOwnerAuthorized && !_encryptionSystem.Authenticate(password))
                throw new PdfException("The password is not valid.");
        }

        #endregion



        #region Methods

        partial void CreateEncryptionSystem(PdfDictionary encryptDictionary, byte[] documentId, ref EncryptionSystem encryptionSystem)
        {
            encryptionSystem = EncryptionSystem.FromDictionary(encryptDictionary, documentId);
        }

        partial void CreateEncryptionDictionary(EncryptionSystem encryptionSystem, byte[] documentId, ref PdfDictionary encryptDictionary)
        {
            encryptDictionary = encryptionSystem.ToDictionary(this);
        }

        #endregion

    }
}
