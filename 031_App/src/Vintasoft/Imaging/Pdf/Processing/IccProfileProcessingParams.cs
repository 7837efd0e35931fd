using System.Text;

using Vintasoft.Imaging.ColorManagement;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// The data of an ICC profile with the fields of its header (ICC.1, 7.2).
    /// </summary>
    public class IccProfileProcessingParams
    {
        byte[] data;

        public IccProfileProcessingParams(byte[] data)
        {
            this.data = data;
        }

        /// <summary>
        /// Gets the profile data.
        /// </summary>
        public byte[] Data { get { return data; } }

        /// <summary>
        /// Gets whether the header is valid: the size field equals the data length and the signature is "acsp".
        /// </summary>
        internal bool IsValid
        {
            get { return data != null && data.Length >= 128 && ReadInt(0) == data.Length && ReadText(36) == "acsp" && ColorSpace != ColorSpaceType.Unknown; }
        }

        /// <summary>
        /// Gets the major version of the profile (byte 8).
        /// </summary>
        internal int MajorVersion { get { return data == null || data.Length < 9 ? 0 : data[8]; } }

        /// <summary>
        /// Gets the profile class (bytes 12-15: scnr, mntr, prtr ...).
        /// </summary>
        internal string ProfileClass { get { return ReadText(12); } }

        /// <summary>
        /// Gets the data colour space (bytes 16-19).
        /// </summary>
        internal ColorSpaceType ColorSpace
        {
            get
            {
                switch (ReadText(16))
                {
                    case "GRAY": return ColorSpaceType.Gray;
                    case "RGB ": return ColorSpaceType.RGB;
                    case "CMYK": return ColorSpaceType.CMYK;
                    default: return ColorSpaceType.Unknown;
                }
            }
        }

        int ReadInt(int offset) { return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3]; }

        string ReadText(int offset) { return data == null || data.Length < offset + 4 ? null : Encoding.ASCII.GetString(data, offset, 4); }
    }
}
