/*
 * Wraps a private dictionary from integer keys to strings, created empty.
 */
using System.Collections.Generic;

namespace App.Text
{
    internal class StringTable2
    {
        private Dictionary<int, string> m_strings = new Dictionary<int, string>();

        internal StringTable2()
        {
        }
    }
}
