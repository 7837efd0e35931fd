/*
 * Holds one decoded barcode with its page, position, size and scores; the constructor cleans the
 * text and stores it as Base64 of its UTF-8 bytes.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace BceLib
{
    public class BarCode
    {
        public string Type = "";
        public string Content = "";
        public int Page;
        public int PosX;
        public int PosY;
        public int Width;
        public int Height;
        public double Quality;
        public double Confidence;

        public BarCode(string type, string content)
        {
            Type = type;
            content = content.Replace("\0", Environment.NewLine);
            content = content.Replace("\x7F", string.Empty);
            // Inside the character class '.' is literal, so this drops one '.', CR or LF found at
            // the start of any line.
            content = Regex.Replace(content, "^[.\r\n]", string.Empty, RegexOptions.Multiline);

            var bytes = Encoding.UTF8.GetBytes(content);
            Content = Convert.ToBase64String(bytes);
        }
    }
}
