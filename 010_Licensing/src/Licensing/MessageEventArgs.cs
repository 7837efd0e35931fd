/*
 * Carries one text message with an event, and the message is set after creation because the
 * constructor takes no arguments.
 */
using System;

namespace Licensing
{
    internal class MessageEventArgs : EventArgs
    {
        private string message;
        #region Constructor
        public MessageEventArgs()
        {
        }
        #endregion

        #region Properties

        internal string Message { get => message; set => message = value; }

        #endregion Properties
    }
}
