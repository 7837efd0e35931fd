/*
 * Writes log lines to the console, and prefixes errors with an ERROR marker so they stand out.
 */
using System;

namespace DocuWareConnectorSvc.Logging
{
    class Logger
    {
        public static void Log(string msg)
        {
            Console.WriteLine(msg);
        }

        public static void LogError(string msg)
        {
            Console.WriteLine("ERROR :" + msg);
        }
    }
}
