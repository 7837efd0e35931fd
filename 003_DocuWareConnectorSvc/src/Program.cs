/*
 * Console entry point that hosts the service on a port, keeps it running until Enter is pressed,
 * and then stops it.
 */
using System;
using DocuWareConnectorSvc.Logging;

namespace DocuWareConnectorSvc
{
    class Program
    {
        static void Main(string[] args)
        {
            Logger.Log("Starting DocuWareConnectorSvc");
            int port = 24000;

            if (args.Length > 0)
            {
                try
                {
                    // A non-numeric or out-of-range argument throws here; the error is logged and
                    // the default port 24000 stays in use.
                    port = Convert.ToInt32(args[0]);
                }
                catch
                {
                    Logger.LogError("Invalid Portnumber");
                }

            }
            SVC.Core.HostService(port, true);
            Console.ReadLine();
            SVC.Core.StopService();


        }


    }
}
