using System;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace RawInternal
{
    /// <summary>
    /// Reads the Nikon maker note: "Nikon\0", two version bytes, two bytes, then a TIFF file of its own.
    /// </summary>
    internal class MakerNoteReader
    {
        TiffTagCollection tags = new TiffTagCollection();

        /// <summary>
        /// Byte order of the maker note's own TIFF structure.
        /// </summary>
        internal TiffFileFormat Format;

        internal MakerNoteReader(byte[] data, TiffFileFormat format)
        {
            Format = format;
            int start = 0;
            if (data != null && data.Length > 10 && Encoding.ASCII.GetString(data, 0, 5) == "Nikon")
                start = 10;
            if (data == null || data.Length - start < 8)
                return;
            using (MemoryStream stream = new MemoryStream(data, start, data.Length - start))
            using (TiffFile file = new TiffFile(stream))
            {
                Format = file.Format;
                if (file.Pages.Count > 0)
                    foreach (TiffTag tag in file.Pages[0].IFD.Tags)
                        tags.Add(tag.Id, tag.Data);
            }
        }

        internal TiffTagCollection GetTags()
        {
            return tags;
        }

        /// <summary>
        /// NEF compression tag (0x0093) value 3 means lossless.
        /// </summary>
        internal bool IsLossless()
        {
            TiffTag tag = tags.Find(0x0093);
            return tag != null && Convert.ToInt32(tag.Data is Array ? ((Array)tag.Data).GetValue(0) : tag.Data) == 3;
        }
    }
}
