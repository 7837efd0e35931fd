using System.IO;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Security;

namespace Vintasoft.Imaging.Pdf
{
    public partial class PdfDocument
    {
        EncryptionSystem _encryptionSystem;

        /// <summary>
        /// The encryption of the source the objects are read from (the encryption to write may differ).
        /// </summary>
        EncryptionSystem _sourceEncryption;

        /// <summary>
        /// Gets or sets the encryption system: the one read from the file, or the one a full save
        /// writes (null: not encrypted).
        /// </summary>
        public EncryptionSystem EncryptionSystem
        {
            get { return _encryptionSystem; }
            set
            {
                _encryptionSystem = value;
                _isEncrypted = value != null;
            }
        }

        /// <summary>
        /// Writes the document anew into its source in the specified format and encryption.
        /// </summary>
        public void Pack(PdfFormat format, EncryptionSystem encryptionSystem)
        {
            EncryptionSystem = encryptionSystem;
            Pack(format);
        }

        /// <summary>
        /// Writes the document anew into a stream in the specified format and encryption; the
        /// stream becomes the source of the document.
        /// </summary>
        public void Pack(Stream stream, PdfFormat format, EncryptionSystem encryptionSystem)
        {
            EncryptionSystem = encryptionSystem;
            Pack(stream, format);
        }

        /// <summary>
        /// Writes the document anew into a file in the specified format and encryption.
        /// </summary>
        public void Pack(string filename, PdfFormat format, EncryptionSystem encryptionSystem)
        {
            EncryptionSystem oldEncryption = _encryptionSystem;
            EncryptionSystem = encryptionSystem;
            try
            {
                Pack(filename, format);
            }
            finally
            {
                EncryptionSystem = oldEncryption;
            }
        }

        partial void ReadEncryptionSystem(PdfDictionary encryptDictionary, byte[] documentId)
        {
            EncryptionSystem system = null;
            CreateEncryptionSystem(encryptDictionary, documentId, ref system);
            EncryptionSystem = system;
            _sourceEncryption = system;
        }

        /// <summary>
        /// Makes the encryption system of an encryption dictionary (the security handlers).
        /// </summary>
        partial void CreateEncryptionSystem(PdfDictionary encryptDictionary, byte[] documentId, ref EncryptionSystem encryptionSystem);

        /// <summary>
        /// Makes the encryption dictionary an encryption system writes.
        /// </summary>
        partial void CreateEncryptionDictionary(EncryptionSystem encryptionSystem, byte[] documentId, ref PdfDictionary encryptDictionary);

        partial void PrepareEncryption(ref byte[] documentId, ref PdfDictionary encryptDictionary)
        {
            if (_encryptionSystem == null)
                return;
            documentId = _encryptionSystem.PrepareToWrite(documentId);
            CreateEncryptionDictionary(_encryptionSystem, documentId, ref encryptDictionary);
            if (encryptDictionary == null)
                throw new PdfException("The encryption of the document cannot be written.");
        }

        partial void OnSourceWritten()
        {
            _sourceEncryption = _encryptionSystem;
        }

        partial void SetWriterEncryption(PdfObjectWriter writer, int number)
        {
            EncryptionSystem encryption = _encryptionSystem;
            if (encryption == null)
                return;
            writer.StringEncryptor = delegate (byte[] data) { return encryption.EncryptString(data, number, 0); };
            writer.StreamEncryptor = delegate (byte[] data, PdfStream stream)
            {
                string type = stream.GetName("Type");
                if (type == "XRef" || (type == "Metadata" && !encryption.EncryptMetadata))
                    return data;
                return encryption.EncryptStream(data, number, 0);
            };
        }

        partial void DecryptObject(ref PdfBasicObject value, int number, int generation)
        {
            if (_sourceEncryption != null)
                Decrypt(value, number, generation);
        }

        void Decrypt(PdfBasicObject value, int number, int generation)
        {
            PdfString text = value as PdfString;
            if (text != null)
            {
                text.ValueAsBytes = _sourceEncryption.DecryptString(text.ValueAsBytes, number, generation);
                return;
            }
            PdfStream stream = value as PdfStream;
            if (stream != null)
            {
                string type = stream.GetName("Type");
                if (type != "XRef" && !(type == "Metadata" && !_sourceEncryption.EncryptMetadata))
                    stream.EncodedData = _sourceEncryption.DecryptStream(stream.EncodedData, number, generation);
            }
            PdfDictionary dictionary = value as PdfDictionary;
            if (dictionary != null)
            {
                foreach (string key in dictionary.Keys)
                    Decrypt(dictionary[key], number, generation);
                return;
            }
            PdfArray array = value as PdfArray;
            if (array != null)
                for (int i = 0; i < array.Count; i++)
                    Decrypt(array[i], number, generation);
        }
    }
}
