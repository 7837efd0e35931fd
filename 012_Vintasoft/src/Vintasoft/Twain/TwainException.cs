namespace Vintasoft.Twain
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Error of the TWAIN session.
    /// </summary>
    [Serializable]
    public class TwainException : Exception
    {
        public TwainException()
            : base()
        {
        }

        public TwainException(string message)
            : base(message)
        {
        }

        protected TwainException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public TwainException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
