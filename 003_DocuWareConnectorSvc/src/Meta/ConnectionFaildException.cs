/*
 * Exception that carries a caller-chosen text: Message is overridden to return the constructor's
 * argument instead of the base exception's message.
 */
using System;

namespace DocuWareConnectorSvc.Meta
{
    public class ConnectionFaildException : Exception
    {
        string cFailMassag = "unknown";
        public ConnectionFaildException(String msg)
        {
            cFailMassag = msg;
        }
        public override String Message
        {
            get
            {
                return cFailMassag;
            }
        }
    }
}
