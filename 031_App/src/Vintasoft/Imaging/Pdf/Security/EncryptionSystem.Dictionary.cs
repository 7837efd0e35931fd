using System;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Security
{
    public partial class EncryptionSystem
    {

        #region Methods

        /// <summary>
        /// Creates the encryption system of an encryption dictionary of the standard security handler
        /// (ISO 32000-1, tables 20, 21, 25; ISO 32000-2, table 21) and authenticates the empty password.
        /// </summary>
        /// <returns>The encryption system; null if the security handler or its version is not supported.</returns>
        internal static EncryptionSystem FromDictionary(PdfDictionary encrypt, byte[] documentId)
        {
            // Any security handler other than Standard gives null, the same as an unsupported
            // version.
            if (encrypt.GetName("Filter") != "Standard")
                return null;
            int version = GetInt(encrypt, "V", 0);
            int revision = GetInt(encrypt, "R", 0);
            // Length is in bits and defaults to 40 when absent. V and R default to 0, which the
            // checks below reject.
            int length = GetInt(encrypt, "Length", 40);
            EncryptionAlgorithm streamAlgorithm;
            EncryptionAlgorithm stringAlgorithm;
            int streamKeyLength;
            int stringKeyLength;
            switch (version)
            {
                // Version 1 always uses 40-bit RC4 and ignores Length.
                case 1:
                    streamAlgorithm = stringAlgorithm = EncryptionAlgorithm.RC4;
                    streamKeyLength = stringKeyLength = 40;
                    break;
                case 2:
                    streamAlgorithm = stringAlgorithm = EncryptionAlgorithm.RC4;
                    streamKeyLength = stringKeyLength = length;
                    break;
                // Versions 4 and 5 name separate crypt filters for streams and strings, so each is
                // read on its own. If either filter is unsupported, the whole dictionary is
                // rejected.
                case 4:
                case 5:
                    PdfDictionary cryptFilters = encrypt.GetDictionary("CF");
                    if (!GetCryptFilter(cryptFilters, encrypt.GetName("StmF"), length, out streamAlgorithm, out streamKeyLength) ||
                        !GetCryptFilter(cryptFilters, encrypt.GetName("StrF"), length, out stringAlgorithm, out stringKeyLength))
                        return null;
                    break;
                default:
                    return null;
            }
            // Revision is checked only after the version switch, so a supported V with R outside 2
            // to 6 still gives null.
            if (revision < 2 || revision > 6)
                return null;
            // EncryptMetadata counts as true when it is absent or is not a boolean.
            PdfBoolean encryptMetadata = encrypt.Get("EncryptMetadata") as PdfBoolean;
            EncryptionSystem result = new EncryptionSystem(
                version,
                revision,
                GetBytes(encrypt, "O"),
                GetBytes(encrypt, "U"),
                GetBytes(encrypt, "OE"),
                GetBytes(encrypt, "UE"),
                GetBytes(encrypt, "Perms"),
                GetInt(encrypt, "P", 0),
                encryptMetadata == null || encryptMetadata.Value,
                documentId,
                streamAlgorithm,
                streamKeyLength,
                stringAlgorithm,
                stringKeyLength);
            // Only the empty password is tried here. The system is returned whatever the outcome.
            result.Authenticate(string.Empty);
            return result;
        }

        /// <summary>
        /// Creates the encryption dictionary of this encryption system (after <see cref="PrepareToWrite"/>).
        /// </summary>
        internal PdfDictionary ToDictionary(PdfDocument document)
        {
            PdfDictionary result = new PdfDictionary(document);
            result["Filter"] = new PdfName("Standard");
            result["V"] = new PdfIntegerNumber(_version);
            result["R"] = new PdfIntegerNumber(_revision);
            result["Length"] = new PdfIntegerNumber(_keyLength);
            result["P"] = new PdfIntegerNumber(_permissionFlags);
            result["O"] = CreateHexString(_ownerKey);
            result["U"] = CreateHexString(_userKey);
            // OE, UE and Perms are written only for revisions 5 and 6.
            if (_revision >= 5)
            {
                result["OE"] = CreateHexString(_ownerEncryptionKey);
                result["UE"] = CreateHexString(_userEncryptionKey);
                result["Perms"] = CreateHexString(_perms);
            }
            // One filter, StdCF, serves both streams and strings, so a read-back always gets the
            // same algorithm for both.
            if (_version >= 4)
            {
                PdfDictionary cryptFilter = new PdfDictionary(document);
                cryptFilter["Type"] = new PdfName("CryptFilter");
                // RC4 maps to V2. AES with a 256-bit key maps to AESV3, and AES with any other key
                // length maps to AESV2.
                cryptFilter["CFM"] = new PdfName(_algorithm == EncryptionAlgorithm.RC4 ? "V2" : (_keyLength == 256 ? "AESV3" : "AESV2"));
                cryptFilter["AuthEvent"] = new PdfName("DocOpen");
                // This Length is in bytes, e.g. 128 bits gives 16. GetCryptFilter turns values up
                // to 16 back into bits.
                cryptFilter["Length"] = new PdfIntegerNumber(_keyLength / 8);
                PdfDictionary cryptFilters = new PdfDictionary(document);
                cryptFilters["StdCF"] = cryptFilter;
                result["CF"] = cryptFilters;
                result["StmF"] = new PdfName("StdCF");
                result["StrF"] = new PdfName("StdCF");
                // EncryptMetadata is written only when false, because true is the default.
                if (!_encryptMetadata)
                    result["EncryptMetadata"] = new PdfBoolean(false);
            }
            return result;
        }

        /// <summary>
        /// Gets the algorithm and key length of a crypt filter (ISO 32000-1, 7.6.5).
        /// </summary>
        /// <returns><b>false</b> if the crypt filter is not supported.</returns>
        static bool GetCryptFilter(PdfDictionary cryptFilters, string name, int defaultLength,
            out EncryptionAlgorithm algorithm, out int keyLength)
        {
            algorithm = EncryptionAlgorithm.None;
            keyLength = 0;
            // A missing filter name or Identity means that kind of data is not encrypted (None,
            // length 0), not an error.
            if (name == null || name == "Identity")
                return true;
            PdfDictionary cryptFilter = cryptFilters == null ? null : cryptFilters.GetDictionary(name);
            // A filter name that CF does not define rejects the dictionary.
            if (cryptFilter == null)
                return false;
            switch (cryptFilter.GetName("CFM"))
            {
                case null:
                case "None":
                    return true;
                case "V2":
                    algorithm = EncryptionAlgorithm.RC4;
                    // When the filter has no Length, the encryption dictionary's Length is used.
                    // Either way, 5 becomes 40 and 16 becomes 128, while 40 or 128 stay unchanged.
                    keyLength = GetInt(cryptFilter, "Length", defaultLength);
                    // the length is given in bytes by some writers
                    if (keyLength <= 16)
                        keyLength *= 8;
                    return true;
                case "AESV2":
                    algorithm = EncryptionAlgorithm.AES;
                    // AESV2 and AESV3 have fixed key lengths, so the filter Length is not read.
                    keyLength = 128;
                    return true;
                case "AESV3":
                    algorithm = EncryptionAlgorithm.AES;
                    keyLength = 256;
                    return true;
            }
            // Any other CFM value rejects the filter.
            return false;
        }

        /// <summary>
        /// An integer is returned as it is and a real number is converted by ValueAsInt. An absent
        /// or non-numeric entry gives the default.
        /// </summary>
        static int GetInt(PdfDictionary dictionary, string key, int defaultValue)
        {
            PdfIntegerNumber number = dictionary.Get(key) as PdfIntegerNumber;
            if (number != null)
                return unchecked(number.Value);
            PdfNumber realNumber = dictionary.Get(key) as PdfNumber;
            return realNumber == null ? defaultValue : realNumber.ValueAsInt;
        }

        /// <summary>
        /// Returns null when the entry is absent or is not a string.
        /// </summary>
        static byte[] GetBytes(PdfDictionary dictionary, string key)
        {
            PdfString text = dictionary.Get(key) as PdfString;
            return text == null ? null : text.ValueAsBytes;
        }

        /// <summary>
        /// Keys are arbitrary bytes and are written in hexadecimal form.
        /// </summary>
        static PdfString CreateHexString(byte[] bytes)
        {
            PdfString result = new PdfString(bytes);
            result.IsHexadecimal = true;
            return result;
        }

        #endregion

    }
}
