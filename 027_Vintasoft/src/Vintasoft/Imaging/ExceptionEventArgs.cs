using System;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Data of an event that reports an exception.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        Exception _exception;

        public ExceptionEventArgs(Exception exception)
        {
            _exception = exception;
        }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
        }
    }
}
