/*
 * Gives the partial Gs1Lookup class a public constructor that does nothing.
 */
using System.Xml.XPath;

namespace App.Strings
{
    internal partial class Gs1Lookup
    {
        public Gs1Lookup()
        {
        }
    } 
}
