using System;
using System.IO;

namespace DocuWareConnectorSvc.DWC
{
    static class StreamConverter
    {
        /// <summary>
        /// Copies from the stream's current position to its end; the stream is left at its end and
        /// is not closed here.
        /// </summary>
        public static byte[] ReadToEnd(Stream stream)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
