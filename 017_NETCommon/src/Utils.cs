using System;
using System.Text;

namespace NETCommon
{
    /// <summary>
    /// General helpers.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The message of the exception followed by those of its inner exceptions, one a line.
        /// </summary>
        public static string GetExceptionMessage(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (sb.Length > 0)
                    sb.Append("\r\n");
                sb.Append(e.Message);
            }
            return sb.ToString();
        }
    }
}
