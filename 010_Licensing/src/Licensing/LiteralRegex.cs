/*
 * Builds a regex that matches a whole string against a wildcard pattern, where * matches any run
 * of characters and ? matches one character. For example, "a*.txt" becomes ^a.*\.txt$.
 */
using System;
using System.Text.RegularExpressions;

namespace Licensing
{
    class LiteralRegex : Regex
    {
        internal LiteralRegex(string pattern)
            : base(EscapeLiteral(pattern))
        { }

        internal LiteralRegex(string pattern, RegexOptions options)
            : base(EscapeLiteral(pattern), options)
        { }

        internal static string EscapeLiteral(string input)
        {
            return "^" + Regex.Escape(input).Replace(@"\*", @".*").Replace(@"\?", @".") + "$";
        }
    }
}
