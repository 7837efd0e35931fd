/*
 * Reads a fixed-layout profile header once, in the constructor: a declared size that is checked
 * and stored as the block length, a run of 32-bit fields cast to enums or kept raw, a signature
 * check, flag and attribute bits mapped to booleans and device modes, the rendering intent, a
 * 12-byte illuminant, a creator value and a 16-byte identifier. The getters do no work of their
 * own and only return what Parse stored.
 */
using System;
using Vintasoft.Imaging.ColorManagement.Icc;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    internal class IccProfileHeader : ImageFileBlock
    {
        private uint cmmType;

        private uint version;

        private IccProfileClass profileClass;

        private MagicNumber colorSpace;

        private MagicNumber connectionSpace;

        private uint platform;

        private bool hasEmbeddedFlag;

        private bool hasSubsetFlag;

        private uint deviceManufacturer;

        private uint deviceModel;

        private ScanState scanState;

        private OutputMode outputMode;

        private ReadMode readMode;

        private SyncMode syncMode;

        private RenderingIntent renderingIntent;

        private ColorTriple illuminant;

        private uint creator;

        private byte[] profileId;

        /// <summary>
        /// The header is parsed as soon as it is built, so each getter below can simply return a
        /// stored field.
        /// </summary>
        internal IccProfileHeader(ImageFileSource source, long offset) : base(source, offset)
        {
            Parse();
        }

        internal uint CmmType()
        {
            return cmmType;
        }

        internal uint Version()
        {
            return version;
        }

        internal IccProfileClass ProfileClass()
        {
            return profileClass;
        }

        internal MagicNumber ColorSpace()
        {
            return colorSpace;
        }

        internal MagicNumber ConnectionSpace()
        {
            return connectionSpace;
        }

        internal uint Platform()
        {
            return platform;
        }

        internal bool HasEmbeddedFlag()
        {
            return hasEmbeddedFlag;
        }

        internal bool HasSubsetFlag()
        {
            return hasSubsetFlag;
        }

        internal uint DeviceManufacturer()
        {
            return deviceManufacturer;
        }

        internal uint DeviceModel()
        {
            return deviceModel;
        }

        internal ScanState DeviceScanState()
        {
            return scanState;
        }

        internal OutputMode DeviceOutputMode()
        {
            return outputMode;
        }

        internal ReadMode DeviceReadMode()
        {
            return readMode;
        }

        internal SyncMode DeviceSyncMode()
        {
            return syncMode;
        }

        internal RenderingIntent Intent()
        {
            return renderingIntent;
        }

        internal ColorTriple Illuminant()
        {
            return illuminant;
        }

        internal uint Creator()
        {
            return creator;
        }

        internal byte[] ProfileId()
        {
            return profileId;
        }

        protected override void Parse()
        {
            // Parse does not seek to Offset; it reads from the source's current position and
            // leaves it 128 bytes further on, after the final 28-byte skip.
            long size = Source.ReadUInt32();
            // The declared size must fit in the bytes between Offset and the end of the source; a
            // larger size throws before SetLength stores it.
            if (size > Source.Length - Offset)
            {
                throw new Exception(StringTable.lgx());
            }
            SetLength(size);
            cmmType = Source.ReadUInt32();
            version = Source.ReadUInt32();
            // The 32-bit codes are cast straight to enums, so a code with no named member is kept
            // as an unnamed enum value.
            profileClass = (IccProfileClass)(int)Source.ReadUInt32();
            colorSpace = (MagicNumber)(int)Source.ReadUInt32();
            connectionSpace = (MagicNumber)(int)Source.ReadUInt32();
            // These 12 bytes are skipped and not stored.
            Source.Position += 12L;
            uint signature = Source.ReadUInt32();
            // The value must match a fixed signature constant, so data that is not this header is
            // rejected here, before the remaining fields are read.
            if (signature != 1633907568u)
            {
                throw new Exception(StringTable.ή());
            }
            platform = Source.ReadUInt32();
            uint flags = Source.ReadUInt32();
            // Only two flag bits are read: 0x8000 sets the embedded flag and 0x4000 the subset
            // flag.
            hasEmbeddedFlag = (flags & 32768u) != 0;
            hasSubsetFlag = (flags & 16384u) != 0;
            deviceManufacturer = Source.ReadUInt32();
            deviceModel = Source.ReadUInt32();
            // Four bits of the 64-bit attributes pick the device modes, 0x8000, 0x4000, 0x2000 and
            // 0x1000 in turn; a clear bit gives the second choice, so attributes 0 gives
            // Reflective, Glossy, Positive and Color.
            ulong attributes = Source.ReadUInt64();
            scanState = (((attributes & 32768UL) != 0UL) ? ScanState.Transparent : ScanState.Reflective);
            outputMode = (((attributes & 16384UL) != 0UL) ? OutputMode.Matte : OutputMode.Glossy);
            readMode = (((attributes & 8192UL) != 0UL) ? ReadMode.Negative : ReadMode.Positive);
            syncMode = (((attributes & 4096UL) != 0UL) ? SyncMode.Monochrome : SyncMode.Color);
            renderingIntent = (RenderingIntent)(int)Source.ReadUInt32();
            // The illuminant uses the same 12-byte conversion as the triples in
            // ColorantTableBlock.
            illuminant = FixedPointConverter.ToXyzNumber(Source.ReadBytes(12));
            creator = Source.ReadUInt32();
            profileId = Source.ReadBytes(16);
            Source.Position += 28L;
        }
    }
}
