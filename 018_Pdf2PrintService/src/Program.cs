using System.ServiceProcess;

namespace Pdf2PrintService
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        static void Main()
        {
            // This call blocks until the service control manager stops the service.
            ServiceBase.Run(new PrintService());
        }
    }
}
