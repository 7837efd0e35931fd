using System.Collections.Generic;


namespace App
{
    /// <summary>
    /// Represents a PLT (packet length, tile-part header) marker segment.
    /// </summary>
    internal class PacketLengthSegment : Segment
    {
        #region Fields

        ushort _segmentIndex;
        List<int> _packetLengths;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PacketLengthSegment"/> class.
        /// </summary>
        /// <param name="source">File source.</param>
        /// <param name="offset">Marker offset.</param>
        /// <param name="jp2File">The JPEG2000 file.</param>
        internal PacketLengthSegment(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, ParseContext jp2File)
            : base(source, offset, NavigationKey.PacketLengthTilePart, jp2File)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the packet lengths.
        /// </summary>
        internal List<int> GetPacketLengths()
        {
            return _packetLengths;
        }

        protected override void Parse()
        {
            // The segment index byte precedes the length values.
            _segmentIndex = base.Source.ReadByte();

            _packetLengths = new List<int>();

            // Lengths are read until the segment's end; a value cut off at that boundary keeps
            // reading past it.
            while (Source.Position < Offset + Length)
            {
                int n = 0;
                byte data;
                do
                {
                    data = base.Source.ReadByte();
                    // Each length is stored in 7-bit groups, most significant first, and a set top
                    // bit means another byte follows; 0x81 0x05 decodes to 133.
                    n = n << 7;
                    n += data & 0x7F;
                } while ((data & 0x80) != 0);

                _packetLengths.Add(n);
            }
        }

        #endregion

    }
}
