namespace Vintasoft.Twain
{
    /// <summary>
    /// The exception that is thrown when a device or the device manager is in a wrong state for the call.
    /// </summary>
    public class TwainInvalidStateException : TwainException
    {
        public TwainInvalidStateException(string message)
            : base(message)
        {
        }
    }
}
