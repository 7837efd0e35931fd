using System;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace ColorConversion
{
    // The rest of DirectoryBlock (TiffValueBlocks.cs): its data type and its link to the directory's changes.
    internal sealed partial class DirectoryBlock
    {
        internal override TiffTagDataType GetDataType()
        {
            return _ifdType;
        }

        /// <summary>
        /// A directory pointer takes one offset field (4 bytes in TIFF, 8 in BigTIFF).
        /// </summary>
        internal override int GetValueSize()
        {
            return offsetSize;
        }

        /// <summary>
        /// Passes the changes of the directory on as changes of this value.
        /// </summary>
        void SubscribeToIfdChanged()
        {
            _ifd.Changed += ifd_Changed;
        }
    }

    // The rest of FloatBlock (TiffValueBlocks.cs): its data type and the raw bits of a value.
    internal partial class FloatBlock
    {
        internal override TiffTagDataType GetDataType()
        {
            return TiffTagDataType.Float;
        }

        static long GetFloatBits(float value)
        {
            return (uint)BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        }
    }
}
