/*
 * Wraps the user32 message functions so that calling code can pump one Windows message by hand.
 * GetMessage waits until a message arrives for the calling thread. PeekMessage returns at once.
 * When either call takes a message, it is translated and then dispatched.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace NETCommon.UI
{
    public class MQ    
    {
        /// <summary>
        /// Field order and types follow the native layout that user32 fills in, so they must not be
        /// reordered.
        /// </summary>
        public struct POINT
        {
            public int X;
            public int Y;
        }
        public struct MSG
        {
            public IntPtr hwnd;
            public uint message;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public POINT pt;
        }

        [DllImport("user32.dll", EntryPoint = "GetMessage")]
        private static extern int GetMessage(out MSG msg, IntPtr hwnd, uint min, uint max);
        [DllImport("user32.dll", EntryPoint = "DispatchMessage")]
        private static extern int DispatchMessage(ref MSG msg);
        [DllImport("user32.dll", EntryPoint = "TranslateMessage")]
        private static extern int TranslateMessage(ref MSG msg);
        [DllImport("user32.dll", EntryPoint = "PeekMessage")]
        private static extern int PeekMessage(out MSG msg, IntPtr hwnd, uint min, uint max, uint remove);
        
        public static void GetMessage()
        {
            MSG msg;
            msg = new MSG();
            // A zero window handle and a 0–0 range take any message of this thread. A result of 0
            // (quit message) or -1 (error) fails the m > 0 test, so nothing is dispatched.
            int m = GetMessage(out msg, IntPtr.Zero, 0, 0);
            if (m > 0)
            {
                TranslateMessage(ref msg);
                DispatchMessage(ref msg);
            }
        }
        public static void PeekMessage()
        {
            MSG msg;
            msg = new MSG();
            // The last argument 1 removes the message from the queue. An empty queue returns 0
            // without waiting.
            int m = PeekMessage(out msg, IntPtr.Zero, 0, 0, 1);
            if (m > 0)
            {
                TranslateMessage(ref msg);
                DispatchMessage(ref msg);
            }
        }



    }



}
