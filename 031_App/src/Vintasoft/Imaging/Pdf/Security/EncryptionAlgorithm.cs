namespace Vintasoft.Imaging.Pdf.Security
{
    /// <summary>
    /// Specifies available algorithms of the PDF encryption.
    /// </summary>
    public enum EncryptionAlgorithm : int
    {
        /// <summary>
        /// No encryption.
        /// </summary>
        None = 0,
        /// <summary>
        /// RC4 algorithm.
        /// </summary>
        RC4 = 1,
        /// <summary>
        /// AES algorithm.
        /// </summary>
        AES = 2
    }
}
