/*
 * Wraps XmlSerializer to turn objects into XML strings and back, using UTF-8 in both directions
 * through in-memory streams.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace DocuWareConnectorSvc.XML
{
    class XS
    {

        public static Object DeSerialize(Type type, String Xml)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            // ASCIIEncoding.UTF8 is the inherited Encoding.UTF8, so the input is read as UTF-8 and
            // not as ASCII; malformed XML makes Deserialize throw InvalidOperationException.
            MemoryStream mem = new MemoryStream(ASCIIEncoding.UTF8.GetBytes(Xml));
            return serializer.Deserialize(mem);

        }

        public static String Serialize(Type type, Object o)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            MemoryStream memoryStream = new MemoryStream();
            serializer.Serialize(memoryStream, o);
            byte[] array = memoryStream.ToArray();
            memoryStream.Close();
            return Encoding.UTF8.GetString(array, 0, array.Length);
        }

        

    }
}
