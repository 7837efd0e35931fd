/*
 * Converts between UTF-8 text and Base64, with no key involved despite the method names. The
 * static fields keep the last call's bytes and string and are shared by all callers.
 */
using System;
using System.Text;

namespace BceLib
{
    public class Base64Text
    {
        static string s;

        static byte[] _decryted;
        static byte[] _encryted;
        public static string DecryptedString(string str)
        {
            // FromBase64String throws FormatException when the input is not valid Base64.
            _decryted = Convert.FromBase64String(str);
            s = Encoding.UTF8.GetString(_decryted, 0, _decryted.Length);
            return s;
        }
        public static string EncryptedString(string str)
        {
            _encryted = Encoding.UTF8.GetBytes(str);
            s = Convert.ToBase64String(_encryted);
            return s;
        }
    }
}
