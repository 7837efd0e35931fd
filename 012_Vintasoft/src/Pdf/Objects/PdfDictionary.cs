/*
 * Represents a PDF dictionary as a map from key strings to nodes. It builds on PdfContainer for
 * owner and dirty tracking, and ToString renders the entries into one text.
 */
namespace Pdf.Objects
{
	using System.Collections.Generic;
    using System.Reflection;
	using System.Text;
    using EncodedStrings;
    using Pdf.Encoding;
    using Pdf.Parsing;
    using Pdf.Document;

    [DefaultMember("Item")]
    internal partial class PdfDictionary : PdfContainer
    {
        #region Fields

        Dictionary<string, PdfNode> entries;
        #endregion

        #region Constructors

        /// <summary>
        /// A standalone dictionary has no owner, gets an empty map, and starts dirty.
        /// </summary>
        internal PdfDictionary()
            : base(null)
        {
            kind = PdfKind.Dictonary;
            entries = new Dictionary<string, PdfNode>();
            isDirty = true;
        }

        /// <summary>
        /// Dictionaries tied to a document start without a map here.
        /// </summary>
        internal PdfDictionary(PdfDocument document)
            : base(document)
        {
            kind = PdfKind.Dictonary;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds text from an opening string, then for each entry a prefix, the key, a separator
        /// and the value's own ToString, then a closing string. Entries appear in the map's
        /// enumeration order.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(EncodedStringTable.DecodeAt10340Len4());

            foreach (string key in this.entries.Keys)
            {
                builder.Append(EncodedStringTable.ш());
                builder.Append(key);
                builder.Append(EncodedStringTable.ά());

                builder.Append(this.entries[key]);
            }

            builder.Append(EncodedStringTable.DecodeAt18320Len4());

            return builder.ToString();
        }

        /// <summary>
        /// Raw delimiter bytes: "&lt;&lt;" and "&gt;&gt;" around the dictionary, a space, and '/'
        /// before each key.
        /// </summary>
        private static byte[] openBytes = new byte[] { (byte)'<', (byte)'<' };
        private static byte[] closeBytes = new byte[] { (byte)'>', (byte)'>' };
        private static byte[] spaceBytes = new byte[] { (byte)' ' };
        private static byte[] slashBytes = new byte[] { (byte)'/' };

        #endregion
    }
}
