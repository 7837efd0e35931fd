/*
 * A source-to-destination string pair for XML serialization; the Space field writes
 * xml:space="preserve", so whitespace in the values is kept.
 */
using System.Xml.Serialization;

namespace BarcodeOCR.Contracts.Models
{
    public class Replacement
    {
        [XmlAttribute(AttributeName = "xml:space", Namespace = "http://www.w3.org/XML/1998/namespace")]
        public string Space = "preserve";

        public string Source { get; set; }
        public string Destination { get; set; }
    }
}
