using System;
using System.Threading;

namespace WatcherService
{
    /// <summary>
    /// Starts the barcode splitting service: the licence check, the configurations and the folder
    /// watchers, then keeps the process alive until it is ended.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            Licensing.Bootstrapper.Start();
            if (!Licensing.LicenceManager.IsValid)
            {
                Console.WriteLine("WatcherService: the licence was refused; no folders are watched.");
                return;
            }
            Console.WriteLine("WatcherService started.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
