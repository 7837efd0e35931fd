using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Vintasoft.Imaging.Annotation.Formatters
{
    /// <summary>
    /// Writes annotations as an XMP packet and reads them back.
    /// </summary>
    /// <remarks>
    /// The packet holds one property, VintasoftTiffXmp:Annotations, with the annotations in the
    /// binary format (<see cref="AnnotationVintasoftBinaryFormatter"/>) as base64, and the
    /// padding that XMP packets carry.
    /// </remarks>
    public class AnnotationVintasoftXmpFormatter : AnnotationFormatter
    {

        const string Prefix = "VintasoftTiffXmp";
        const string NamespaceUri = "urn:VintasoftTiffXmp/";
        const string RdfUri = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationVintasoftXmpFormatter"/> class.
        /// </summary>
        public AnnotationVintasoftXmpFormatter()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationVintasoftXmpFormatter"/> class.
        /// </summary>
        public AnnotationVintasoftXmpFormatter(Resolution imageResolution)
            : base(imageResolution)
        {
        }

        /// <summary>
        /// Reads annotations.
        /// </summary>
        public override object Deserialize(Stream serializationStream)
        {
            XmlDocument document = new XmlDocument();
            document.Load(serializationStream);
            XmlNamespaceManager namespaces = new XmlNamespaceManager(document.NameTable);
            namespaces.AddNamespace(Prefix, NamespaceUri);
            XmlNode node = document.SelectSingleNode("//" + Prefix + ":Annotations", namespaces);
            if (node == null)
                return new AnnotationData[0];
            AnnotationVintasoftBinaryFormatter binaryFormatter = new AnnotationVintasoftBinaryFormatter(ImageResolution);
            binaryFormatter.AnnotationDataDeserializationException += (sender, e) => OnAnnotationDataDeserializationException(e);
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(node.InnerText)))
                return binaryFormatter.Deserialize(stream);
        }

        /// <summary>
        /// Writes annotations (an <see cref="AnnotationDataCollection"/>, an array or one annotation).
        /// </summary>
        public override void Serialize(Stream serializationStream, object graph)
        {
            string data;
            using (MemoryStream stream = new MemoryStream())
            {
                new AnnotationVintasoftBinaryFormatter(ImageResolution).Serialize(stream, GetAnnotations(graph));
                data = Convert.ToBase64String(stream.ToArray());
            }
            StringBuilder xmp = new StringBuilder();
            xmp.Append("<?xpacket begin=\"\uFEFF\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>\n");
            xmp.Append("<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">\n");
            xmp.Append("<rdf:RDF xmlns:rdf=\"" + RdfUri + "\">\n");
            xmp.Append("<rdf:Description rdf:about=\"\" xmlns:" + Prefix + "=\"" + NamespaceUri + "\">\n");
            xmp.Append("<" + Prefix + ":Annotations>" + data + "</" + Prefix + ":Annotations>\n");
            xmp.Append("</rdf:Description>\n</rdf:RDF>\n</x:xmpmeta>\n");
            xmp.Append(' ', 2048);
            xmp.Append("\n<?xpacket end=\"w\"?>");
            byte[] bytes = new UTF8Encoding(false).GetBytes(xmp.ToString());
            serializationStream.Write(bytes, 0, bytes.Length);
        }

    }
}
