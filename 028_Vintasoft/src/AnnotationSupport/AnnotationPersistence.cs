using System;
using System.Collections.Generic;
using System.Text;

using System.IO;
using System.Drawing;
using System.Security;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Annotation.Formatters;
using Vintasoft.Imaging.Metadata;

namespace AnnotationSupport
{
    /// <summary>
    /// Serializes and deserializes annotations of the image.
    /// </summary>
    internal partial class AnnotationPersistence
    {
        #region Fields

        /// <summary>
        /// The options.
        /// </summary>
        private int options;

        /// <summary>
        /// Handlers that are called, when de—serialization operation fails.
        /// </summary>
        private EventHandler<AnnotationDataDeserializationExceptionEventArgs> annotationDataDeserializationException;

        #endregion



        #region Methods

        /// <summary>
        /// Returns the options.
        /// </summary>
        /// <returns>The options.</returns>
        internal int GetOptions()
        {
            // The options value is only stored and returned here.
            return options;
        }

        /// <summary>
        /// Sets the options.
        /// </summary>
        /// <param name="value">The options.</param>
        internal void SetOptions(int value)
        {
            // Options are kept as a raw int and not checked here.
            options = value;
        }

        /// <summary>
        /// Deserializes image annotations from stream, which represents serialized image.
        /// </summary>
        /// <param name="annotations">Collection to which the annotations should be added.</param>
        /// <param name="imageFileStream">A stream, which represents serialized TIFF image.</param>
        /// <param name="resolution">The resolution of image.</param>
        /// <exception cref="NotSupportedException">Annotation format is not supported.</exception>
        internal void LoadFromStream(AnnotationDataCollection annotations, Stream imageFileStream,
            Resolution resolution)
        {
            // The collection is cleared before reading, so if ReadAnnotations throws, the
            // collection is left empty.
            annotations.Clear();

            // Throws NotSupportedException when no format is recognized, including for an empty
            // stream.
            AnnotationData[] annotationsArray = ReadAnnotations(imageFileStream, resolution);
            // Annotations are added in the order the formatter returned them.
            annotations.AddRange(annotationsArray);
        }

        /// <summary>
        /// Deserializes annotations from the image.
        /// </summary>
        /// <param name="annotations">Collection to which the annotations should be added.</param>
        /// <param name="image">The image.</param>
        internal void LoadFromImage(AnnotationDataCollection annotations, VintasoftImage image)
        {
            // The collection is cleared first, so an image with no annotation metadata ends with
            // an empty collection.
            annotations.Clear();
            VintasoftImageMetadata imageMetadata = image.Metadata;

            // read VintasoftTiff binary metadata
            byte[] annotationBuffer = imageMetadata.VintasoftBinaryAnnotations;
            // Binary metadata wins over XMP, and XMP wins over Wang; only the first non-null
            // buffer is read.
            if (annotationBuffer == null)
            {
                // read VintasoftTiff XMP metadata
                annotationBuffer = imageMetadata.VintasoftXmpAnnotations;
                // XMP is read only when there are no binary annotations.
                if (annotationBuffer == null)
                {
                    // read Wang metadata
                    annotationBuffer = imageMetadata.WangAnnotations;
                }
            }

            // A null buffer means the image has no annotation metadata, and the collection stays
            // empty.
            if (annotationBuffer != null)
            {
                // Any exception, including an unsupported format, is swallowed, so loading never
                // fails the image; the collection may stay empty or only partly filled.
                try
                {
                    // The stream starts at position 0, which is where format detection begins
                    // reading.
                    using (MemoryStream annotationStream = new MemoryStream(annotationBuffer))
                    {
                        // deserialize annotations
                        LoadFromStream(annotations, annotationStream, image.Resolution);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Serializes annotations to the image.
        /// </summary>
        /// <param name="annotations">The image annotations.</param>
        /// <param name="image">Image to which the annotations should be serialized.</param>
        /// <param name="metadata">The metadata.</param>
        internal void SaveToMetadata(AnnotationDataCollection annotations, VintasoftImage image, MetadataNode metadata)
        {
            // image metadata
            VintasoftImageMetadata imageMetadata = image.Metadata;

            // find metadata node, where annotations should be saved
            VintasoftBinaryAnnotationsMetadata vtiffBinaryMetadata = metadata.FindChildNode<VintasoftBinaryAnnotationsMetadata>();
            // The three nodes are looked up independently, so every format present in the
            // destination is written.
            VintasoftXmpAnnotationsMetadata vtiffXmpMetadata = metadata.FindChildNode<VintasoftXmpAnnotationsMetadata>();
            // A null node means the format is not in the destination and is skipped.
            WangAnnotationsMetadata wangMetadata = metadata.FindChildNode<WangAnnotationsMetadata>();
            
            // The flags are combined with OR, so several formats can be written in one save.
            AnnotationsFormat saveAnnotationsFormat = AnnotationsFormat.None;

            // A null node leaves its flag unset, and that node is never dereferenced below.
            if (vtiffXmpMetadata != null)
                saveAnnotationsFormat |= AnnotationsFormat.VintasoftTiffXmp;
            // The flag is set only when the node exists, which keeps the dereference in the binary
            // block below from being null.
            if (vtiffBinaryMetadata != null)
                saveAnnotationsFormat |= AnnotationsFormat.VintasoftTiffBinary;
            // The flag is set only when the node exists, which keeps the dereference in the Wang
            // block below from being null.
            if (wangMetadata != null)
                saveAnnotationsFormat |= AnnotationsFormat.Wang;

            // A null or empty collection clears every present annotation node instead of writing
            // an empty payload.
            bool annotationsByImageShouldBeSaved = annotations != null && annotations.Count > 0;

            // update VintasoftBinaryAnnotationsMetadata
            if ((saveAnnotationsFormat & AnnotationsFormat.VintasoftTiffBinary) != 0)
            {
                // if annotations should be saved
                if (annotationsByImageShouldBeSaved)
                {
                    // create formatter for image annotations
                    AnnotationVintasoftBinaryFormatter formatter = new AnnotationVintasoftBinaryFormatter();

                    // create stream for saving image annotations
                    using (Stream stream = new MemoryStream())
                    {
                        // serialize annotation objects
                        formatter.Serialize(stream, annotations);

                        // create stream for annotations data
                        byte[] data = new byte[stream.Length];

                        // go to start position of stream
                        stream.Position = 0;
                        // read data from stream
                        stream.Read(data, 0, data.Length);

                        // set data for metadata
                        vtiffBinaryMetadata.ValueAsByteArray = data;
                    }
                }
                // if annotations should not be saved
                else
                {
                    // Setting null removes stale annotations from the saved image when the image
                    // now has none.
                    vtiffBinaryMetadata.ValueAsByteArray = null;
                }
            }

            // update VintasoftXmpAnnotationsMetadata
            if ((saveAnnotationsFormat & AnnotationsFormat.VintasoftTiffXmp) != 0)
            {
                // if annotations should be saved
                if (annotationsByImageShouldBeSaved)
                {
                    // create formatter for image annotations
                    AnnotationVintasoftXmpFormatter formatter = new AnnotationVintasoftXmpFormatter();

                    // create stream for saving image annotations
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // serialize annotation objects
                        formatter.Serialize(stream, annotations);

                        // create buffer for annotations data
                        byte[] data = new byte[stream.Length];

                        // go to start position of stream
                        stream.Position = 0;
                        // read data from stream
                        stream.Read(data, 0, data.Length);

                        // set data for metadata
                        vtiffXmpMetadata.ValueAsByteArray = data;
                    }
                }
                // if annotations should not be saved
                else
                {
                    // Setting null removes stale XMP annotations when the image has none.
                    vtiffXmpMetadata.ValueAsByteArray = null;
                }
            }

            // update WangAnnotationsMetadata
            if ((saveAnnotationsFormat & AnnotationsFormat.Wang) != 0)
            {
                // if annotations should be saved
                if (annotationsByImageShouldBeSaved)
                {
                    // create formatter for image annotations
                    AnnotationWangFormatter formatter = new AnnotationWangFormatter(image.Resolution);

                    // create stream for saving image annotations
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // serialize annotation objects
                        formatter.Serialize(stream, annotations);

                        // create buffer for annotations data
                        byte[] data = new byte[stream.Length];
                        
                        // go to start position of stream
                        stream.Position = 0;
                        // read data from stream
                        stream.Read(data, 0, data.Length);

                        // set data for metadata
                        wangMetadata.ValueAsByteArray = data;
                    }
                }
                // if annotations should not be saved
                else
                {
                    // Setting null removes stale Wang annotations when the image has none.
                    wangMetadata.ValueAsByteArray = null;
                }
            }
        }

        /// <summary>
        /// Deserializes image annotations from stream, which represents annotations data.
        /// </summary>
        /// <param name="annotationStream">A stream, which represents annotation data.</param>
        /// <param name="resolution">The resolution of image.</param>
        /// <returns>
        /// Array of de—serialized annotations.
        /// </returns>
        /// <exception cref="NotSupportedException">Unsupported annotation format.</exception>
        internal AnnotationData[] ReadAnnotations(Stream annotationStream, Resolution resolution)
        {
            // detect annotation format
            AnnotationsFormat annotationsFormat = DetectAnnotationFormat(annotationStream);

            // if annotation format is not detected
            if (annotationsFormat != AnnotationsFormat.Wang && annotationsFormat != AnnotationsFormat.VintasoftTiffBinary &&
                annotationsFormat != AnnotationsFormat.VintasoftTiffXmp)
            {
                // Both None (empty data) and Unknown end here.
                throw new NotSupportedException(Tools.GetString("Ex_AnnotationFormatIsNotSupported2"));
            }

            // The check above guarantees that one of the cases below assigns the formatter before
            // it is used.
            AnnotationFormatter annotationFormatter = null;

            // Each formatter gets the image resolution so it can convert between stored units and
            // annotation units.
            switch (annotationsFormat)
            {
                // if WANG annotations
                case AnnotationsFormat.Wang:
                    annotationFormatter = new AnnotationWangFormatter(resolution);
                    break;

                // if VintasoftTiff binary annotations
                case AnnotationsFormat.VintasoftTiffBinary:
                    annotationFormatter = new AnnotationVintasoftBinaryFormatter(resolution);
                    break;

                // if VintasoftTiff XMP annotations
                case AnnotationsFormat.VintasoftTiffXmp:
                    annotationFormatter = new AnnotationVintasoftXmpFormatter(resolution);
                    break;
            }

            // subscribe to event of deserialization error
            annotationFormatter.AnnotationDataDeserializationException += OnAnnotationDataDeserializationExceptionHandler;

            // Detection restored the stream position, so deserialization reads from the same start
            // point.
            AnnotationData[] annotations = (AnnotationData[])annotationFormatter.Deserialize(annotationStream);

            // This is the array returned by the formatter, cast to AnnotationData[]; a different
            // runtime type throws InvalidCastException.
            return annotations;
        }

        /// <summary>
        /// Adds a handler that is called, when de—serialization operation fails.
        /// </summary>
        /// <param name="handler">The handler.</param>
        internal void AddDeserializationExceptionHandler(EventHandler<AnnotationDataDeserializationExceptionEventArgs> handler)
        {
            // Handlers are combined, so adding the same handler twice calls it twice.
            annotationDataDeserializationException += handler;
        }

        #region PRIVATE

        /// <summary>
        /// Detects the annotation format.
        /// </summary>
        /// <param name="annotationStream">The stream containing the annotation data.</param>
        /// <returns>The annotation format.</returns>
        private AnnotationsFormat DetectAnnotationFormat(Stream annotationStream)
        {
            // Only the bytes from the current position onward are counted, so a stream that is
            // already part-read is measured from where it stands.
            long length = annotationStream.Length - annotationStream.Position;

            // if no annotation data
            if (length == 0)
                return AnnotationsFormat.None;

            // if length of annotation data is too small
            if (length < 8)
                return AnnotationsFormat.Unknown;

            // create buffer for getting data from stream
            byte[] buffer = new byte[Math.Min(length, 0x310)];
            // get position in the stream
            long currPos = annotationStream.Position;
            // read data from the stream
            annotationStream.Read(buffer, 0, buffer.Length);
            // restore stream position
            annotationStream.Position = currPos;

            // The order matters: the binary signature is tested first, then XMP, then Wang, and
            // Wang is the loosest test, so it is tried last.
            if (DetectAnnotationFormat(AnnotationsFormat.VintasoftTiffBinary, buffer))
                return AnnotationsFormat.VintasoftTiffBinary;

            // XMP is tried second, only after the binary signature has failed.
            if (DetectAnnotationFormat(AnnotationsFormat.VintasoftTiffXmp, buffer))
                return AnnotationsFormat.VintasoftTiffXmp;

            // Wang is tried last because its check accepts many two-word headers.
            if (DetectAnnotationFormat(AnnotationsFormat.Wang, buffer))
                return AnnotationsFormat.Wang;

            // Unknown is returned for data of 8 or more bytes that matches no signature.
            return AnnotationsFormat.Unknown;
        }

        /// <summary>
        /// Detects the annotation format in the specified annotation data.
        /// </summary>
        /// <param name="annotationsFormat">The annotation format.</param>
        /// <param name="annotationData">The annotation data.</param>
        /// <returns><b>True</b> - specified annotation data has specified annotation format; <b>false</b> - otherwise.</returns>
        private bool DetectAnnotationFormat(AnnotationsFormat annotationsFormat, byte[] annotationData)
        {
            // Each check sees at most the first 0x310 bytes read by the caller.
            switch (annotationsFormat)
            {
                // Needs at least 27 bytes, then a fixed ASCII tag at bytes 0-3 and another at
                // bytes 7-12; bytes 4-6 are not checked.
                case AnnotationsFormat.VintasoftTiffBinary:
                    // <Stream generated by AnnotationVintasoftBinaryFormatter>
                    //   Bytes:
                    //   0-3   - 'VSBS'
                    //   7-12  - 'ANNOTS'
                    if (annotationData.Length >= 27)
                    {
                        // 'VSBS'
                        if (annotationData[0] == (byte)'V' && annotationData[1] == (byte)'S' && annotationData[2] == (byte)'B' && annotationData[3] == (byte)'S' &&
                            // 'ANNOTS'
                            annotationData[7] == (byte)'A' && annotationData[8] == (byte)'N' && annotationData[9] == (byte)'N' && annotationData[10] == (byte)'O' && annotationData[11] == (byte)'T' && annotationData[12] == (byte)'S')
                        {
                            // Only the two ASCII tags are matched; the rest of the stream is not
                            // checked.
                            return true;
                        }
                    }
                    // Data shorter than 27 bytes is never detected as binary.
                    return false;

                // XMP needs at least 0x1F4 (500) bytes, so a short XMP packet is not detected.
                case AnnotationsFormat.VintasoftTiffXmp:
                    // <Stream generated by AnnotationVintasoftXmpFormatter>
                    if (annotationData.Length >= 0x1f4)
                    {
                        // The encoding is chosen from the first two bytes; FF FE is the UTF-16
                        // little-endian byte order mark.
                        string annotationDataString;

                        // Unicode
                        if (annotationData[0] == 255 && annotationData[1] == 254)
                            annotationDataString = Encoding.Unicode.GetString(annotationData);
                        // Default
                        else
                            annotationDataString = Encoding.Default.GetString(annotationData);

                        // The marker text and an XMP root element must both be present, so plain
                        // XMP from other tools is not taken as annotations.
                        if (annotationDataString.Contains("VintasoftTiffXmp"))
                        {
                            // Either element is accepted, so packets with or without the xmpmeta
                            // wrapper both match.
                            if (annotationDataString.Contains("<x:xmpmeta") || annotationDataString.Contains("<rdf:RDF"))
                                return true;
                        }
                    }
                    // The buffer holds at most 0x310 bytes, so markers after that point are not
                    // seen.
                    return false;

                // Wang detection reads little-endian 32-bit integers, as BinaryReader does.
                case AnnotationsFormat.Wang:
                    // <Stream generated by AnnotationWangFormatter>
                    if (annotationData.Length >= 8)
                    {
                        // The reader is not disposed on its own, but disposing the MemoryStream is
                        // enough here.
                        using (MemoryStream ann = new MemoryStream(annotationData))
                        {
                            // The reader works on the partial buffer, so reading past its end
                            // would throw; the length checks below guard this.
                            BinaryReader bReader = new BinaryReader(ann);

                            // skip the first integer
                            bReader.ReadInt32();
                            // The second integer must be 0 or 1 for the data to count as Wang.
                            int tmp = bReader.ReadInt32();

                            // Any other value rejects the data as Wang.
                            if (tmp == 0 || tmp == 1)
                            {
                                // A header of exactly 8 bytes, with no blocks, is accepted.
                                if (annotationData.Length == 8)
                                {
                                    // Only the bare 8-byte header takes this path.
                                    return true;
                                }

                                // More than 12 bytes are required before the third integer is
                                // read. Lengths 9 to 12 fall through and are rejected.
                                if (annotationData.Length > 0xC)
                                {
                                    // The third integer must be 2 or 5 for the data to count as
                                    // Wang.
                                    tmp = bReader.ReadInt32();
                                    // Only these two values are accepted; no other value is
                                    // treated as Wang.
                                    if (tmp == 2 || tmp == 5)
                                    {
                                        // True here rests only on the first three integers.
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    // Data shorter than 8 bytes, or with unmatched values, is rejected.
                    return false;

                // Only the three formats above can be tested; any other value is a usage error.
                default:
                    // No message is given with this exception.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Calls the handlers that are called, when de—serialization operation fails.
        /// </summary>
        /// <param name="args">Instance of the <see cref="AnnotationDataDeserializationExceptionEventArgs"/> class containing event data.</param>
        private void OnAnnotationDataDeserializationException(AnnotationDataDeserializationExceptionEventArgs args)
        {
            // Reading the field into the if and calling it here is not atomic; a handler removed
            // between the two steps could leave the call null.
            if (annotationDataDeserializationException != null)
                annotationDataDeserializationException(this, args);
        }

        #endregion

        #endregion
    }
}
