/*
 * Static helpers that show standard message boxes. Each one passes through the four-argument
 * DisplayMessage, which hands its arguments to MessageBox.Show with text and title swapped into
 * that call's order. All helpers except that overload use the shared Caption as the title.
 */
using System;
using System.Windows.Forms;

namespace NETCommon.UI.Utils
{
    public static class AppMessageBox
    {

        /// <summary>
        /// Shared by every caller in the process and empty until Caption is set, so setting it once
        /// changes the title of all later boxes.
        /// </summary>
        private static string title = "";

        public static string Caption
        {
            get { return title; }
            set { title = value; }
        }

        public static DialogResult DisplayMessage(string title, string text, MessageBoxButtons buttons, MessageBoxIcon icons)
        {
            return MessageBox.Show(text, title, buttons, icons);
        }

        public static DialogResult DisplayMessage(string message)
        {
            // Only this overload and AskYesNo return the user's choice; the others drop it.
            return DisplayMessage(title, message, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void DisplayWarning(string warning)
        {
            DisplayMessage(title, warning, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult AskYesNo(string question)
        {
            // Returns DialogResult.Yes or DialogResult.No for the caller to test.
            return DisplayMessage(title, question, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static void DisplayError(String error)
        {
            DisplayMessage(title, error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        public static void DisplayError(Exception ex)
        {
            DisplayError(ex.Message);
        }
        public static void DisplayError(string error, Exception ex)
        {
            // The caller's text comes first, then a blank line, then the text GetExceptionMessage
            // builds from the exception.
            DisplayError(error + "\r\n\r\n" + NETCommon.Utils.GetExceptionMessage(ex));
        }
         
    }
}
