using System;
using System.Security.Cryptography;
using System.Text;

using App.Text;

namespace Vintasoft.Imaging.Pdf.Security
{
    /// <summary>
    /// Encryption system of PDF document: the standard security handler of the PDF specification
    /// (ISO 32000-1, 7.6.3; ISO 32000-2, 7.6.4 for AES-256) with RC4 40..128 bit and AES 128/256 bit.
    /// </summary>
    public partial class EncryptionSystem
    {

        #region Constants

        /// <summary>
        /// The padding string of the standard security handler (ISO 32000-1, 7.6.3.3, algorithm 2, step a).
        /// </summary>
        static readonly byte[] PasswordPadding = new byte[] {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
            0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };

        #endregion



        #region Fields

        static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

        EncryptionAlgorithm _algorithm;
        /// <summary>
        /// Length of the file key in bits.
        /// </summary>
        int _keyLength;

        /// <summary>
        /// Passwords given to the constructor; null when the system was read from a document.
        /// </summary>
        string _userPassword;
        string _ownerPassword;

        /// <summary>
        /// Values of the encryption dictionary.
        /// </summary>
        int _version;
        int _revision;
        byte[] _ownerKey;
        byte[] _userKey;
        byte[] _ownerEncryptionKey;
        byte[] _userEncryptionKey;
        byte[] _perms;
        int _permissionFlags;
        bool _encryptMetadata = true;

        /// <summary>
        /// The first element of the document identifier (the file key of revisions 2..4 depends on it).
        /// </summary>
        byte[] _documentId;

        /// <summary>
        /// The file encryption key; null until a password is authenticated (or the values for writing are made).
        /// </summary>
        byte[] _fileKey;
        bool _isOwnerAuthorized;

        EncryptionSettings _streamSettings;
        EncryptionSettings _stringSettings;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptionSystem"/> class.
        /// </summary>
        /// <param name="algorithm">Encryption algorithm.</param>
        /// <param name="keyLength">Length of the encryption key in bits: 40..128 (a multiple of 8) for RC4, 128 or 256 for AES.</param>
        /// <param name="userPassword">User password (opens the document); null or empty for none.</param>
        /// <param name="ownerPassword">Owner password (gives full access); null or empty for none.</param>
        /// <param name="permissions">What the user may do.</param>
        /// <exception cref="ArgumentException">Algorithm or key length is not supported.</exception>
        public EncryptionSystem(
            EncryptionAlgorithm algorithm,
            int keyLength,
            string userPassword,
            string ownerPassword,
            UserAccessPermissions permissions)
        {
            if (algorithm == EncryptionAlgorithm.RC4)
            {
                if (keyLength < 40 || keyLength > 128 || keyLength % 8 != 0)
                    throw new ArgumentOutOfRangeException("keyLength");
                _version = keyLength == 40 ? 1 : 2;
                _revision = keyLength == 40 ? 2 : 3;
            }
            else if (algorithm == EncryptionAlgorithm.AES)
            {
                if (keyLength != 128 && keyLength != 256)
                    throw new ArgumentOutOfRangeException("keyLength");
                _version = keyLength == 128 ? 4 : 5;
                _revision = keyLength == 128 ? 4 : 6;
            }
            else
            {
                throw new ArgumentException(null, "algorithm");
            }
            _algorithm = algorithm;
            _keyLength = keyLength;
            _userPassword = userPassword == null ? string.Empty : userPassword;
            _ownerPassword = ownerPassword == null ? string.Empty : ownerPassword;
            // bits 1, 2 are 0; bits 7, 8 and 13..32 are 1 (ISO 32000-1, table 22)
            _permissionFlags = ((int)permissions & (int)UserAccessPermissions.AllowAll) | unchecked((int)0xFFFFF0C0);
            CreateSettings(algorithm, keyLength, algorithm, keyLength);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptionSystem"/> class from the values of
        /// an encryption dictionary of the standard security handler.
        /// </summary>
        internal EncryptionSystem(
            int version,
            int revision,
            byte[] ownerKey,
            byte[] userKey,
            byte[] ownerEncryptionKey,
            byte[] userEncryptionKey,
            byte[] perms,
            int permissionFlags,
            bool encryptMetadata,
            byte[] documentId,
            EncryptionAlgorithm streamAlgorithm,
            int streamKeyLength,
            EncryptionAlgorithm stringAlgorithm,
            int stringKeyLength)
        {
            _version = version;
            _revision = revision;
            _ownerKey = ownerKey;
            _userKey = userKey;
            _ownerEncryptionKey = ownerEncryptionKey;
            _userEncryptionKey = userEncryptionKey;
            _perms = perms;
            _permissionFlags = permissionFlags;
            _encryptMetadata = encryptMetadata;
            _documentId = documentId == null ? new byte[0] : documentId;
            if (streamAlgorithm != EncryptionAlgorithm.None)
            {
                _algorithm = streamAlgorithm;
                _keyLength = streamKeyLength;
            }
            else
            {
                _algorithm = stringAlgorithm;
                _keyLength = stringKeyLength;
            }
            if (_revision >= 5)
                _keyLength = 256;
            CreateSettings(streamAlgorithm, streamKeyLength, stringAlgorithm, stringKeyLength);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether the document can be opened only with a user password.
        /// </summary>
        public bool ContainsUserPassword
        {
            get
            {
                if (_userPassword != null)
                    return _userPassword.Length > 0;
                return ComputeFileKeyFromUserPassword(string.Empty) == null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the owner password differs from an empty password.
        /// </summary>
        public bool ContainsOwnerPassword
        {
            get
            {
                if (_ownerPassword != null)
                    return _ownerPassword.Length > 0 || _userPassword.Length > 0;
                return ComputeFileKeyFromOwnerPassword(string.Empty) == null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the owner password was authenticated.
        /// </summary>
        internal bool IsOwnerAuthorized
        {
            get
            {
                return _isOwnerAuthorized;
            }
        }

        /// <summary>
        /// Gets a value indicating whether metadata streams are encrypted.
        /// </summary>
        internal bool EncryptMetadata
        {
            get
            {
                return _encryptMetadata;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Returns the string that represents current object.
        /// </summary>
        public override string ToString()
        {
            return _streamSettings.ToString();
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Authenticates the password: first as owner password, then as user password.
        /// </summary>
        /// <returns><b>true</b> if the password is accepted and the file key is known.</returns>
        internal bool Authenticate(string password)
        {
            if (password == null)
                password = string.Empty;
            byte[] key = ComputeFileKeyFromOwnerPassword(password);
            if (key != null)
            {
                _isOwnerAuthorized = true;
            }
            else
            {
                key = ComputeFileKeyFromUserPassword(password);
                if (key == null)
                    return false;
            }
            SetFileKey(key);
            return true;
        }

        /// <summary>
        /// Decrypts a string of the specified indirect object.
        /// </summary>
        /// <exception cref="PdfException">No valid password is given.</exception>
        internal byte[] DecryptString(byte[] data, int objectNumber, int generation)
        {
            CheckAuthorized();
            return _stringSettings.Decrypt(data, objectNumber, generation);
        }

        /// <summary>
        /// Decrypts the data of a stream of the specified indirect object.
        /// </summary>
        /// <exception cref="PdfException">No valid password is given.</exception>
        internal byte[] DecryptStream(byte[] data, int objectNumber, int generation)
        {
            CheckAuthorized();
            return _streamSettings.Decrypt(data, objectNumber, generation);
        }

        /// <summary>
        /// Encrypts a string of the specified indirect object.
        /// </summary>
        internal byte[] EncryptString(byte[] data, int objectNumber, int generation)
        {
            CheckAuthorized();
            return _stringSettings.Encrypt(data, objectNumber, generation);
        }

        /// <summary>
        /// Encrypts the data of a stream of the specified indirect object.
        /// </summary>
        internal byte[] EncryptStream(byte[] data, int objectNumber, int generation)
        {
            CheckAuthorized();
            return _streamSettings.Encrypt(data, objectNumber, generation);
        }

        /// <summary>
        /// Makes the values of the encryption dictionary for a document being written.
        /// </summary>
        /// <param name="documentId">The first element of the ID of the document being written.</param>
        /// <returns>
        /// The first element of the ID the written document must have: a system read from a document
        /// keeps the ID its keys depend on.
        /// </returns>
        internal byte[] PrepareToWrite(byte[] documentId)
        {
            // a system read from a document keeps its values
            if (_userPassword == null)
            {
                CheckAuthorized();
                return _documentId;
            }
            if (_fileKey != null && _documentId != null && AreEqual(_documentId, documentId, documentId.Length))
                return _documentId;

            _documentId = documentId;
            if (_revision >= 5)
            {
                byte[] fileKey = RandomBytes(32);
                MakeAes256Keys(fileKey);
                SetFileKey(fileKey);
            }
            else
            {
                _ownerKey = ComputeOwnerKey(_ownerPassword.Length > 0 ? _ownerPassword : _userPassword, _userPassword);
                byte[] fileKey = ComputeFileKey(PadPassword(_userPassword));
                _userKey = ComputeUserKey(fileKey);
                SetFileKey(fileKey);
            }
            return _documentId;
        }

        #endregion


        #region PRIVATE

        /// <summary>
        /// Creates the ciphers of streams and strings.
        /// </summary>
        void CreateSettings(EncryptionAlgorithm streamAlgorithm, int streamKeyLength,
            EncryptionAlgorithm stringAlgorithm, int stringKeyLength)
        {
            _streamSettings = new EncryptionSettings(streamAlgorithm, streamKeyLength);
            _stringSettings = new EncryptionSettings(stringAlgorithm, stringKeyLength);
        }

        void SetFileKey(byte[] fileKey)
        {
            _fileKey = fileKey;
            _streamSettings.SetEncryptKey(fileKey);
            _stringSettings.SetEncryptKey(fileKey);
        }

        void CheckAuthorized()
        {
            if (_fileKey == null)
                throw new PdfException("The document is encrypted: a valid password is needed.");
        }

        /// <summary>
        /// Returns the length of the file key in bytes for revisions 2..4.
        /// </summary>
        int GetKeyLengthInBytes()
        {
            if (_revision == 2)
                return 5;
            return _keyLength / 8;
        }

        /// <summary>
        /// Returns the file key if the password is the user password; otherwise null.
        /// </summary>
        byte[] ComputeFileKeyFromUserPassword(string password)
        {
            if (_userKey == null)
                return null;
            if (_revision >= 5)
                return ComputeAes256FileKey(password, false);
            byte[] fileKey = ComputeFileKey(PadPassword(password));
            byte[] userKey = ComputeUserKey(fileKey);
            // revisions 3, 4 compare the first 16 bytes only (algorithm 6)
            int length = _revision == 2 ? 32 : 16;
            if (_userKey.Length < length || !AreEqual(userKey, _userKey, length))
                return null;
            return fileKey;
        }

        /// <summary>
        /// Returns the file key if the password is the owner password; otherwise null (ISO 32000-1, algorithm 7).
        /// </summary>
        byte[] ComputeFileKeyFromOwnerPassword(string password)
        {
            if (_ownerKey == null)
                return null;
            if (_revision >= 5)
                return ComputeAes256FileKey(password, true);
            byte[] rc4Key = ComputeOwnerRc4Key(password);
            byte[] userPassword = (byte[])_ownerKey.Clone();
            Rc4Cipher rc4 = new Rc4Cipher();
            if (_revision == 2)
            {
                rc4.Transform(userPassword, rc4Key);
            }
            else
            {
                byte[] key = new byte[rc4Key.Length];
                for (int i = 19; i >= 0; i--)
                {
                    for (int j = 0; j < key.Length; j++)
                        key[j] = (byte)(rc4Key[j] ^ i);
                    rc4.Transform(userPassword, key);
                }
            }
            return ComputeFileKeyFromPaddedUserPassword(userPassword);
        }

        /// <summary>
        /// Authenticates the padded user password (algorithm 6) and returns the file key, or null.
        /// </summary>
        byte[] ComputeFileKeyFromPaddedUserPassword(byte[] paddedPassword)
        {
            byte[] padded = new byte[32];
            Array.Copy(paddedPassword, padded, Math.Min(32, paddedPassword.Length));
            byte[] fileKey = ComputeFileKey(padded);
            byte[] userKey = ComputeUserKey(fileKey);
            int length = _revision == 2 ? 32 : 16;
            if (_userKey == null || _userKey.Length < length || !AreEqual(userKey, _userKey, length))
                return null;
            return fileKey;
        }

        /// <summary>
        /// Pads or truncates a password to 32 bytes (algorithm 2, step a).
        /// </summary>
        static byte[] PadPassword(string password)
        {
            byte[] bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(password);
            byte[] result = new byte[32];
            int length = Math.Min(32, bytes.Length);
            Array.Copy(bytes, result, length);
            Array.Copy(PasswordPadding, 0, result, length, 32 - length);
            return result;
        }

        /// <summary>
        /// Computes the file key from the padded user password (ISO 32000-1, algorithm 2).
        /// </summary>
        byte[] ComputeFileKey(byte[] paddedPassword)
        {
            int n = GetKeyLengthInBytes();
            using (MD5 md5 = MD5.Create())
            {
                byte[] ownerKey = new byte[32];
                Array.Copy(_ownerKey, ownerKey, Math.Min(32, _ownerKey.Length));
                int length = 32 + 32 + 4 + _documentId.Length;
                bool noMetadata = _revision >= 4 && !_encryptMetadata;
                if (noMetadata)
                    length += 4;
                byte[] buffer = new byte[length];
                Array.Copy(paddedPassword, buffer, 32);
                Array.Copy(ownerKey, 0, buffer, 32, 32);
                buffer[64] = (byte)_permissionFlags;
                buffer[65] = (byte)(_permissionFlags >> 8);
                buffer[66] = (byte)(_permissionFlags >> 16);
                buffer[67] = (byte)(_permissionFlags >> 24);
                Array.Copy(_documentId, 0, buffer, 68, _documentId.Length);
                if (noMetadata)
                {
                    for (int i = length - 4; i < length; i++)
                        buffer[i] = 0xFF;
                }
                byte[] hash = md5.ComputeHash(buffer);
                if (_revision >= 3)
                {
                    for (int i = 0; i < 50; i++)
                        hash = md5.ComputeHash(hash, 0, n);
                }
                byte[] key = new byte[n];
                Array.Copy(hash, key, n);
                return key;
            }
        }

        /// <summary>
        /// Computes the RC4 key of the O entry from the owner password (algorithm 3, steps a..d).
        /// </summary>
        byte[] ComputeOwnerRc4Key(string ownerPassword)
        {
            int n = GetKeyLengthInBytes();
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(PadPassword(ownerPassword));
                if (_revision >= 3)
                {
                    for (int i = 0; i < 50; i++)
                        hash = md5.ComputeHash(hash);
                }
                byte[] key = new byte[n];
                Array.Copy(hash, key, n);
                return key;
            }
        }

        /// <summary>
        /// Computes the O entry (ISO 32000-1, algorithm 3).
        /// </summary>
        byte[] ComputeOwnerKey(string ownerPassword, string userPassword)
        {
            byte[] rc4Key = ComputeOwnerRc4Key(ownerPassword);
            byte[] result = PadPassword(userPassword);
            Rc4Cipher rc4 = new Rc4Cipher();
            rc4.Transform(result, rc4Key);
            if (_revision >= 3)
            {
                byte[] key = new byte[rc4Key.Length];
                for (int i = 1; i <= 19; i++)
                {
                    for (int j = 0; j < key.Length; j++)
                        key[j] = (byte)(rc4Key[j] ^ i);
                    rc4.Transform(result, key);
                }
            }
            return result;
        }

        /// <summary>
        /// Computes the U entry (ISO 32000-1, algorithms 4 and 5).
        /// </summary>
        byte[] ComputeUserKey(byte[] fileKey)
        {
            Rc4Cipher rc4 = new Rc4Cipher();
            if (_revision == 2)
            {
                byte[] result = (byte[])PasswordPadding.Clone();
                rc4.Transform(result, fileKey);
                return result;
            }
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                byte[] buffer = new byte[32 + _documentId.Length];
                Array.Copy(PasswordPadding, buffer, 32);
                Array.Copy(_documentId, 0, buffer, 32, _documentId.Length);
                hash = md5.ComputeHash(buffer);
            }
            rc4.Transform(hash, fileKey);
            byte[] key = new byte[fileKey.Length];
            for (int i = 1; i <= 19; i++)
            {
                for (int j = 0; j < key.Length; j++)
                    key[j] = (byte)(fileKey[j] ^ i);
                rc4.Transform(hash, key);
            }
            // 16 arbitrary bytes complete the 32 bytes of the entry
            byte[] userKey = new byte[32];
            Array.Copy(hash, userKey, 16);
            return userKey;
        }

        /// <summary>
        /// Prepares a password of revisions 5, 6: normalized (NFKC, the normalization step of SASLprep),
        /// UTF-8, at most 127 bytes (ISO 32000-2, 7.6.4.3.3).
        /// </summary>
        static byte[] PreparePassword(string password)
        {
            string prepared = new NormalizationTransform(NormalizationForm.FormKC).Apply(password);
            byte[] bytes = Encoding.UTF8.GetBytes(prepared);
            if (bytes.Length <= 127)
                return bytes;
            byte[] result = new byte[127];
            Array.Copy(bytes, result, 127);
            return result;
        }

        /// <summary>
        /// Returns the file key if the password is the owner (or user) password of revisions 5, 6;
        /// otherwise null (ISO 32000-2, algorithms 2.A, 11, 12).
        /// </summary>
        byte[] ComputeAes256FileKey(string password, bool owner)
        {
            byte[] entry = owner ? _ownerKey : _userKey;
            byte[] encryptedKey = owner ? _ownerEncryptionKey : _userEncryptionKey;
            if (entry == null || entry.Length < 48 || encryptedKey == null || encryptedKey.Length < 32)
                return null;
            byte[] userData = null;
            if (owner)
            {
                if (_userKey == null || _userKey.Length < 48)
                    return null;
                userData = new byte[48];
                Array.Copy(_userKey, userData, 48);
            }
            byte[] pwd = PreparePassword(password);
            byte[] hash = ComputeAes256Hash(pwd, entry, 32, userData);
            if (!AreEqual(hash, entry, 32))
                return null;
            byte[] intermediateKey = ComputeAes256Hash(pwd, entry, 40, userData);
            return AesNoPadding(intermediateKey, encryptedKey, 32, false, CipherMode.CBC);
        }

        /// <summary>
        /// Makes U, UE, O, OE and Perms for a new file key (ISO 32000-2, algorithms 8, 9, 10).
        /// </summary>
        void MakeAes256Keys(byte[] fileKey)
        {
            byte[] userPwd = PreparePassword(_userPassword);
            byte[] ownerPwd = PreparePassword(_ownerPassword.Length > 0 ? _ownerPassword : _userPassword);

            byte[] salts = RandomBytes(16);
            _userKey = new byte[48];
            Array.Copy(salts, 0, _userKey, 32, 16);
            Array.Copy(ComputeAes256Hash(userPwd, _userKey, 32, null), _userKey, 32);
            _userEncryptionKey = AesNoPadding(ComputeAes256Hash(userPwd, _userKey, 40, null), fileKey, 32, true, CipherMode.CBC);

            salts = RandomBytes(16);
            _ownerKey = new byte[48];
            Array.Copy(salts, 0, _ownerKey, 32, 16);
            Array.Copy(ComputeAes256Hash(ownerPwd, _ownerKey, 32, _userKey), _ownerKey, 32);
            _ownerEncryptionKey = AesNoPadding(ComputeAes256Hash(ownerPwd, _ownerKey, 40, _userKey), fileKey, 32, true, CipherMode.CBC);

            byte[] perms = RandomBytes(16);
            perms[0] = (byte)_permissionFlags;
            perms[1] = (byte)(_permissionFlags >> 8);
            perms[2] = (byte)(_permissionFlags >> 16);
            perms[3] = (byte)(_permissionFlags >> 24);
            perms[4] = perms[5] = perms[6] = perms[7] = 0xFF;
            perms[8] = (byte)(_encryptMetadata ? 'T' : 'F');
            perms[9] = (byte)'a';
            perms[10] = (byte)'d';
            perms[11] = (byte)'b';
            _perms = AesNoPadding(fileKey, perms, 16, true, CipherMode.ECB);
        }

        /// <summary>
        /// Computes the hash of revisions 5 (SHA-256) and 6 (ISO 32000-2, algorithm 2.B) of the
        /// password, the 8-byte salt at <paramref name="saltOffset"/> of <paramref name="entry"/> and the user data.
        /// </summary>
        byte[] ComputeAes256Hash(byte[] password, byte[] entry, int saltOffset, byte[] userData)
        {
            int userDataLength = userData == null ? 0 : userData.Length;
            byte[] input = new byte[password.Length + 8 + userDataLength];
            Array.Copy(password, input, password.Length);
            Array.Copy(entry, saltOffset, input, password.Length, 8);
            if (userData != null)
                Array.Copy(userData, 0, input, password.Length + 8, userDataLength);
            byte[] k;
            using (SHA256 sha256 = SHA256.Create())
                k = sha256.ComputeHash(input);
            if (_revision < 6)
                return k;

            using (SHA256 sha256 = SHA256.Create())
            using (SHA384 sha384 = SHA384.Create())
            using (SHA512 sha512 = SHA512.Create())
            {
                for (int round = 0; ; round++)
                {
                    int sequenceLength = password.Length + k.Length + userDataLength;
                    byte[] k1 = new byte[sequenceLength * 64];
                    for (int i = 0; i < 64; i++)
                    {
                        int offset = i * sequenceLength;
                        Array.Copy(password, 0, k1, offset, password.Length);
                        Array.Copy(k, 0, k1, offset + password.Length, k.Length);
                        if (userData != null)
                            Array.Copy(userData, 0, k1, offset + password.Length + k.Length, userDataLength);
                    }
                    byte[] key = new byte[16];
                    byte[] iv = new byte[16];
                    Array.Copy(k, key, 16);
                    Array.Copy(k, 16, iv, 0, 16);
                    byte[] e = AesNoPadding(key, k1, k1.Length, true, CipherMode.CBC, iv);
                    int sum = 0;
                    for (int i = 0; i < 16; i++)
                        sum += e[i];
                    switch (sum % 3)
                    {
                        case 0:
                            k = sha256.ComputeHash(e);
                            break;
                        case 1:
                            k = sha384.ComputeHash(e);
                            break;
                        default:
                            k = sha512.ComputeHash(e);
                            break;
                    }
                    if (round >= 63 && e[e.Length - 1] <= round - 31)
                        break;
                }
            }
            byte[] result = new byte[32];
            Array.Copy(k, result, 32);
            return result;
        }

        /// <summary>
        /// Encrypts or decrypts whole blocks with AES, no padding (zero initialization vector if none is given).
        /// </summary>
        static byte[] AesNoPadding(byte[] key, byte[] data, int length, bool encrypt, CipherMode mode, byte[] iv = null)
        {
            using (Rijndael aes = Rijndael.Create())
            {
                aes.BlockSize = 128;
                aes.KeySize = key.Length * 8;
                aes.Mode = mode;
                aes.Padding = PaddingMode.None;
                if (iv == null)
                    iv = new byte[16];
                using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv))
                    return transform.TransformFinalBlock(data, 0, length);
            }
        }

        static byte[] RandomBytes(int count)
        {
            byte[] result = new byte[count];
            random.GetBytes(result);
            return result;
        }

        static bool AreEqual(byte[] a, byte[] b, int length)
        {
            if (a.Length < length || b.Length < length)
                return false;
            for (int i = 0; i < length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }

        #endregion

        #endregion

    }
}
