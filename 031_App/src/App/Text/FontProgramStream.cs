using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    class FontProgramStream : FontProgramSettings
    {
        #region Fields

        byte[] data;

        int length;

        int height;

        int depth;

        #endregion

        #region Constructors
        
        /// <summary>
        /// The array is kept by reference, not copied; the length argument is stored but Length
        /// reports the array size instead.
        /// </summary>
        private FontProgramStream(int length, int height, int depth, byte[] bytes)
        {
            this.data = bytes;
            this.length = length;
            this.height = height;
            this.depth = depth;
        }
        
        #endregion
        
        #region  Methods
        
        /// <summary>
        /// Returns the size of bytes array.
        /// </summary>
        public override int Length
        {
            get
            {
                // Taken from the array itself, not from the length field.
                return this.data.Length;
            }
        }

        /// <summary>
        /// Returns a new byte array filled with the bytes of this stream.
        /// </summary>
        /// <returns>
        /// A new byte array filled with the bytes of this stream.
        /// </returns>
        public override byte[] GetBytes()
        {
            // Returns a copy so callers cannot change the stored data.
            byte[] result = new byte[this.data.Length];
            this.data.CopyTo(result, 0);
            return result;
        }
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Returns the stream compression type.
        /// </summary>
        public override PdfCompression Compression
        {
            get
            {
                // Always uncompressed; the setter discards its value.
                return PdfCompression.None;
            }
            set
            {
            }
        }
        
        /// <summary>
        /// Gets type of PDF resource that represented by this object.
        /// </summary>
        public override PdfResourceType ResourceType
        {
            // Marks this as a virtual font program rather than one read from a file stream.
            get { return PdfResourceType.VirtualFontProgram; }
        }
        #endregion
    }
}
