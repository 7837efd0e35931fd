using System;
using System.Windows.Forms;
using PrintServer.Core;

namespace Pdf2PrintServiceUI
{
    static class Program
    {
        /// <summary>
        /// The form reads and writes App.Settings, so App is initialized before it is created.
        /// </summary>
        [STAThread]
        static void Main()
        {
            App.Init();
            Application.Run(new MainForm());
            App.Done(false);
        }
    }
}
