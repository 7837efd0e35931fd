namespace App.Text
{
    /// <summary>
    /// The method of a crypt filter (the CFM entry of a crypt filter dictionary, ISO 32000-1, table 25).
    /// Revision1..Revision4 are the names EncryptionDictionary reads and writes, in the order of the
    /// methods None, V2, AESV2, AESV3.
    /// </summary>
    internal enum SecurityRevision
    {
        /// <summary>
        /// The method is not known (or not read yet).
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// No encryption.
        /// </summary>
        None = 1,
        /// <summary>
        /// RC4.
        /// </summary>
        V2 = 2,
        /// <summary>
        /// AES-128.
        /// </summary>
        AESV2 = 3,
        /// <summary>
        /// AES-256.
        /// </summary>
        AESV3 = 4,
        Revision1 = None,
        Revision2 = V2,
        Revision3 = AESV2,
        Revision4 = AESV3
    }
}
