/*
 * Declares static fields for this partial class: an object and two dictionaries mapping strings
 * and uint ids in opposite directions.
 */
using System.Collections.Generic;

namespace App.Text
{
    internal static partial class GlyphTable
    {
        private static object syncRoot;
        private static Dictionary<string, uint> nameToId;
        private static Dictionary<uint, string> idToName;
    }
}
