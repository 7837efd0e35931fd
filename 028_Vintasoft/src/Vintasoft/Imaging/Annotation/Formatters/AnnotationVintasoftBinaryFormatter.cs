using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Vintasoft.Imaging.Annotation.Formatters
{
    /// <summary>
    /// Writes annotations in the library's binary format and reads them back.
    /// </summary>
    /// <remarks>
    /// Layout: "VSBS", 3 reserved bytes, "ANNOTS", the serialization options (int), the number of
    /// annotations (int), 6 reserved bytes (27 bytes), then each annotation as its length (int)
    /// and its .NET binary serialization.
    /// </remarks>
    public class AnnotationVintasoftBinaryFormatter : AnnotationFormatter
    {

        const int SerializationOptions = 70;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationVintasoftBinaryFormatter"/> class.
        /// </summary>
        public AnnotationVintasoftBinaryFormatter()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationVintasoftBinaryFormatter"/> class.
        /// </summary>
        public AnnotationVintasoftBinaryFormatter(Resolution imageResolution)
            : base(imageResolution)
        {
        }

        /// <summary>
        /// Reads annotations; an annotation that cannot be read is reported through
        /// <see cref="AnnotationFormatter.AnnotationDataDeserializationException"/> and skipped.
        /// </summary>
        public override object Deserialize(Stream serializationStream)
        {
            BinaryReader reader = new BinaryReader(serializationStream);
            byte[] header = reader.ReadBytes(27);
            if (header.Length < 27 || Encoding.ASCII.GetString(header, 0, 4) != "VSBS" || Encoding.ASCII.GetString(header, 7, 6) != "ANNOTS")
                throw new SerializationException();
            int options = BitConverter.ToInt32(header, 13);
            int count = BitConverter.ToInt32(header, 17);
            BinaryFormatter formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All, options));
            List<AnnotationData> result = new List<AnnotationData>(count);
            for (int i = 0; i < count; i++)
            {
                byte[] data = reader.ReadBytes(reader.ReadInt32());
                try
                {
                    using (MemoryStream stream = new MemoryStream(data))
                        result.Add((AnnotationData)formatter.Deserialize(stream));
                }
                catch (Exception ex)
                {
                    OnAnnotationDataDeserializationException(new AnnotationDataDeserializationExceptionEventArgs(ex));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Writes annotations (an <see cref="AnnotationDataCollection"/>, an array or one annotation).
        /// </summary>
        public override void Serialize(Stream serializationStream, object graph)
        {
            AnnotationData[] annotations = GetAnnotations(graph);
            BinaryWriter writer = new BinaryWriter(serializationStream);
            writer.Write(Encoding.ASCII.GetBytes("VSBS"));
            writer.Write(new byte[3]);
            writer.Write(Encoding.ASCII.GetBytes("ANNOTS"));
            writer.Write(SerializationOptions);
            writer.Write(annotations.Length);
            writer.Write(new byte[6]);
            BinaryFormatter formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All, SerializationOptions));
            foreach (AnnotationData annotation in annotations)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    formatter.Serialize(stream, annotation);
                    writer.Write((int)stream.Length);
                    writer.Write(stream.ToArray());
                }
            }
            writer.Flush();
        }

    }
}
