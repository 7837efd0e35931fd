/*
 * Makes a NumericUpDown select its whole text when it gains focus or is clicked, so typing
 * replaces the value instead of inserting into it. Both handlers are lambdas, so they cannot be
 * detached later.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace NETCommon
{
    public class UpdownExtensions
    {
        public static void EnableSelectAllOnFocus(NumericUpDown upd)
        {
            upd.GotFocus += new EventHandler((sender, e) =>
                {
                    try
                    {
                        NumericUpDown current = (sender as NumericUpDown);
                        string text = current.Text;
                        current.Select(0, text.Length);
                    }
                    catch { 
                    }
                });

            // The click handler also covers a click on a control that already has focus, where
            // GotFocus does not fire again.
            upd.MouseClick += new MouseEventHandler((sender, e) =>
            {
                try
                {
                    NumericUpDown current = (sender as NumericUpDown);
                    string text = current.Text;
                    current.Select(0, text.Length);
                }
                catch { 
                }
            });
        }
    }
}
