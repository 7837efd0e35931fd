/*
 * Per-page data for print callbacks: handlers may edit PageSettings or suppress automatic
 * orientation.
 */
using System;
using System.Drawing.Printing;

namespace PrintServer.Core
{
    public class QueryPageEventArgs : EventArgs
    {
        public PageSettings PageSettings { get; set; }
        public bool SkipAutoOrientation { get; set; } = false;
        public int PageNumber { get; set; } = 0; 

    }
}
