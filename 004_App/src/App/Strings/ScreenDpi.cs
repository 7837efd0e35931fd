/*
 * Caches the screen DPI in static fields, read once from a Graphics for the desktop window handle;
 * if that fails, both axes fall back to 96.
 */
using System;
using System.Drawing;

namespace App.Strings
{
    internal class ScreenDpi
    {
        private static double _dpiX;
        private static double _dpiY;

        static ScreenDpi()
        {

            try
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    _dpiX = graphics.DpiX;
                    _dpiY = graphics.DpiY;
                }
            }
            catch
            {
                _dpiX = 96f;
                _dpiY = 96f;
            }
        }
    }
}
