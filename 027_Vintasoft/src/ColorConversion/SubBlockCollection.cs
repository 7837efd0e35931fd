/*
 * Reads, holds and writes a GIF data sub-block chain, in which each sub-block is led by its length
 * byte and a zero byte ends the chain. Parse makes one DataSubBlock per length byte. GetAllData
 * and GetDataRange join the payloads into one buffer. Write saves each sub-block in order, then
 * the terminator.
 */
using System.Collections.Generic;

namespace ColorConversion
{
    internal partial class SubBlockCollection: ImageFileBlockBase
    {
        /// <summary>
        /// Label value of a data sub block terminator.
        /// </summary>
        internal const byte TerminatorByte = 0x00;
        
        /// <summary>
        /// Each block's Length counts its leading length byte, so its payload is Length - 1 bytes.
        /// </summary>
        private DataSubBlock[]  _blocks;
        /// <summary>
        /// When set, GetAllData returns this buffer instead of joining the blocks.
        /// </summary>
        private byte[] _rawData;
        
        
        internal SubBlockCollection(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source): base(  source )
        {
            Parse();
        }
        
        internal SubBlockCollection(byte[] data) : this( Split( data ))
        {
        }
        
        internal SubBlockCollection( DataSubBlock[]  blocks )
        {
            _blocks = blocks;
            UpdateLength();
        }
        
    
        
        /// <summary>
        /// Gets contents of contained blocks.
        /// </summary>
        internal byte[] GetAllData()
        {
            if (_rawData != null)
                return  _rawData;

            return  GetDataRange( 0, _blocks.Length );
        }
        
        /// <summary>
        /// Gets contents of contained blocks in the specific range.
        /// </summary>
        internal byte[] GetDataRange( int  startIndex, int  count )
        {
            // The first pass sums the payload sizes to size the buffer, and the second copies each
            // payload at a running offset. Example: blocks of Length 256 and 11 give 255 + 10 =
            // 265 bytes. A count of zero gives an empty array.
            long  totalLength = 0;
            int  i;
            for (i = startIndex; i < startIndex + count; i++)
            {
                totalLength += _blocks[ i ].Length - 1;
            }
            byte[]  buf = new byte[ totalLength ];
            long  offset = 0;

            for (int j = startIndex; j < startIndex + count; j++)
            {
                long  blockLength = _blocks[ j ].Length - 1;
                System.Array.Copy( _blocks[ j ].GetData(), 0, buf, offset, blockLength );
                offset += blockLength;
            }
            return  buf;
        }

        
        
        /// <summary>
        /// Parses data.
        /// </summary>
        protected override void Parse()
        {
            List<DataSubBlock>  tmp = new List<DataSubBlock>();
            while (true)
            {
                // A zero byte ends the chain and is consumed here. Any other value is the payload
                // size of the next sub-block, whose constructor moves the position past that
                // payload.
                byte b = Source.ReadByte();
                if (b == TerminatorByte) // data sub block terminator
                    break;
                tmp.Add( new DataSubBlock(Source, b) );
            }
            _blocks = tmp.ToArray();
            UpdateLength();
        }
        
        /// <summary>
        /// Writes data sub blocks to a ImageFile destination.
        /// </summary>
        protected override void Write( Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource  source )
        {
            for(int i = 0; i < _blocks.Length; i++)
                _blocks[ i ].Save( source );
            
            // The terminator is what makes a reader's Parse stop.
            source.WriteByte( TerminatorByte );
        }
    }
}
