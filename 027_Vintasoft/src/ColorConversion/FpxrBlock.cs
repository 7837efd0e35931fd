using System.IO;

using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    class FpxrBlock : ApplicationSegment
    {
        byte version;
        static byte[] fpxrCode = { (byte)'F', (byte)'P', (byte)'X', 0x52, 0x00 };
        internal FpxrBlock(ImageFileSource source)
            : base(source, JpegMarker.App2)
        { }

        internal override int GetLength()
        {
            // Length is 2 bytes of the length field, 5 code bytes, 1 version byte and then the
            // payload.
            return 3 + fpxrCode.Length + data.Length;
        }
        internal override string GetIdentifier()
        {
            return StringTable.GetFpxrIdentifier();
        }

        internal static byte[] GetHeader()
        {
            return fpxrCode;
        }

        internal byte GetVersion()
        {
            return version;
        }

        internal void SetVersion(byte value)
        {
            version = value;
        }



        // check if data contains "FPXR" marker
        internal static bool IsFpxrHeader(Stream stream)
        {
            // if buffer is empty
            if (stream == null || !stream.CanRead)
                return false;
            // if EOF
            if (stream.Position + 2 + fpxrCode.Length >= stream.Length)
                return false;
            // get prev. possition
            long oldPossition = stream.Position;
            // 2 is length of segment
            stream.Position += 2;
            byte[] tempFpxrCode = new byte[fpxrCode.Length];
            // read code
            stream.Read(tempFpxrCode, 0, tempFpxrCode.Length);
            stream.Position = oldPossition;
            return tempFpxrCode[0] == fpxrCode[0]
                && tempFpxrCode[1] == fpxrCode[1] 
                && tempFpxrCode[2] == fpxrCode[2] 
                && tempFpxrCode[3] == fpxrCode[3] 
                && tempFpxrCode[4] == fpxrCode[4]; 
        }

        internal override void ReadContent()
        {
            // if FPXR code not exist
            if (!IsFpxrHeader(source.Stream))
                return;

            // The identifier comes right after the length field and the version byte after it, so
            // the read order matches what Write writes.
            length = source.ReadUInt16();
            source.Position += fpxrCode.Length; // skip identifier code
            version = source.ReadByte();
            dataOffset = source.Position;
            // A declared length of 50 gives 50 - 2 - 5 - 1 = 42 data bytes.
            dataLength = length - 2 - fpxrCode.Length - 1;
            source.Position += dataLength;
        }

        internal override bool IsWritable()
        {
            return true;
        }

        internal override void Write(ImageFileSource source)
        {
            if (!isDataLoaded)
                LoadData();

            base.Write(source);
            // write "FPXR" data
            source.WriteBytes(fpxrCode, 0, fpxrCode.Length);
            // write version
            source.WriteByte(version);
            // write data
            source.WriteBytes(data, 0, data.Length);
        }
    }
}
