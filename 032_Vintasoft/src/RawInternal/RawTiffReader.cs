/*
 * Reads a TIFF structure out of a byte buffer of raw data, starting at a given offset and using a
 * given TIFF format. Decompression starts inside the constructor itself. The memory stream and
 * TIFF file held in fields are released only by the finalizer.
 */
using System.IO;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace RawInternal
{
    /// <summary>
    /// Reader of the TIFF structure that is stored in raw data.
    /// </summary>
    internal partial class RawTiffReader
    {
        #region Fields

        private byte[] buffer;
        private TiffFileFormat fileFormat;

        MemoryStream memoryStream;
        TiffFile file;
        long offset;
        int frameInfoPrecision;

        #endregion

        #region Constructors

        internal RawTiffReader(byte[] data, long offset, TiffFileFormat fileFormat)
        {
            buffer = data;
            this.fileFormat = fileFormat;
            this.offset = offset;
            // Called last, once the buffer, format and offset fields are all set.
            Decompress();
        }
        #endregion

        #region Destruction

        ~RawTiffReader()
        {
            // Each null check lets the finalizer run even if the file or stream was never created;
            // the file is disposed before the stream.
            if (file != null)
            {
                file.Dispose();
                file = null;
            }

            if (memoryStream != null)
            {
                memoryStream.Close();
                memoryStream.Dispose();
                memoryStream = null;
            }
        }
        #endregion
	}
}
