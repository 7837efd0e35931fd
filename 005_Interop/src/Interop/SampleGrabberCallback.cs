using System;
using System.Runtime.InteropServices;

namespace Interop
{
    /// <summary>
    /// Receives the samples of the sample grabber and hands each buffer to a method.
    /// </summary>
    [ComVisible(true)]
    internal class SampleGrabberCallback : ISampleCallback
    {
        readonly Action<IntPtr, int> _bufferReceived;

        /// <summary>
        /// Initializes a new instance of the <see cref="SampleGrabberCallback"/> class.
        /// </summary>
        /// <param name="bufferReceived">Called with the buffer and its length in bytes.</param>
        internal SampleGrabberCallback(Action<IntPtr, int> bufferReceived)
        {
            _bufferReceived = bufferReceived;
        }

        /// <summary>
        /// Not used: the grabber is set to call <see cref="BufferCB"/>.
        /// </summary>
        public int SampleCB(double SampleTime, IMediaSample pSample)
        {
            return 0;
        }

        /// <summary>
        /// Hands the buffer, valid only during this call, to the method.
        /// </summary>
        public int BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen)
        {
            _bufferReceived(pBuffer, BufferLen);
            return 0;
        }
    }
}
