/*
 * Writes a message to the console after a local day, month and time stamp; lvl is not used.
 */
using System;

namespace BceLib
{
    public static class LOG
    {
        public static void Log(string msg, int lvl = 0)
        {
            Console.WriteLine("[" + DateTime.Now.ToString("dd.MM HH:mm:ss.fff") + "] " + msg);
        }
    }
}
