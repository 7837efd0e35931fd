using System.Text;

namespace App.Strings
{
    internal sealed partial class BlobTextReader
    {
        /// <summary>
        /// The table's data is not in the files: the blob is zero bytes of the length the readers
        /// need (gaps README, rule 1), read two bytes a character as the readers' comments say.
        /// </summary>
        static BlobTextReader()
        {
            Blob = new byte[24764];
            TextEncoding = Encoding.Unicode;
        }

        /// <summary>
        /// A text of the hidden table that no file holds: empty (gaps README, rule 1).
        /// </summary>
        internal static string Һ()
        {
            return string.Empty;
        }
    }
}
