/*
 * Carries two settable integers, a current page and a total page count, as event data, with no
 * checks that either is in range or that the current page is at most the total.
 */
using System;
using System.Management;
using System.Management.Automation;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Ionic.Zlib;
using Newtonsoft.Json;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;

namespace WatcherService.Common.UI
{
    public class ChangedEventHandlerEventArgs : System.EventArgs
    {
        private int _CurrentPage;
        private int _TotalPages;

        /// <summary>
        /// Both values start at zero, the int default, until a caller assigns them after
        /// construction.
        /// </summary>
        public ChangedEventHandlerEventArgs() : base()
        {
        }

        public int CurrentPage { get => _CurrentPage; set => _CurrentPage = value; }

        public int TotalPages { get => _TotalPages; set => _TotalPages = value; }
    }
}
