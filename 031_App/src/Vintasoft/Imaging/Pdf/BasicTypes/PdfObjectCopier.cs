using System.Collections.Generic;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// Copies basic objects into a document: direct objects are copied, indirect objects of another
    /// document are copied as new indirect objects of the target.
    /// </summary>
    internal static class PdfObjectCopier
    {
        /// <summary>
        /// copied maps each source indirect object to its target reference. Pass the same map
        /// across calls so that shared objects are copied once.
        /// </summary>
        internal static PdfBasicObject Copy(PdfBasicObject source, PdfDocument target, Dictionary<PdfIndirectObject, PdfIndirectReference> copied)
        {
            if (source == null)
                return null;
            PdfIndirectReference reference = source as PdfIndirectReference;
            if (reference != null)
            {
                // References already in the target are kept, not duplicated.
                if (reference.Document == target)
                    return reference;
                PdfIndirectObject indirectObject = PdfIndirectObject.GetByReference(reference);
                // A reference to a missing object becomes PdfNull.
                if (indirectObject == null)
                    return PdfNull.Null;
                PdfIndirectReference result;
                if (copied.TryGetValue(indirectObject, out result))
                    return result;
                // The target object is created and recorded before its value is copied. A cycle,
                // such as a page and its parent, then ends at the recorded reference instead of
                // recursing forever.
                PdfIndirectObject newObject = target.CreateIndirectObject(null);
                result = newObject.Reference;
                copied[indirectObject] = result;
                newObject.Value = Copy(indirectObject.Value, target, copied);
                return result;
            }
            PdfStream stream = source as PdfStream;
            if (stream != null)
            {
                PdfStream streamCopy = new PdfStream(target);
                CopyEntries(stream, streamCopy, target, copied);
                // The data stays encoded. Filter and DecodeParms were copied as entries, so it
                // decodes the same way.
                streamCopy.EncodedData = (byte[])stream.EncodedData.Clone();
                return streamCopy;
            }
            PdfDictionary dictionary = source as PdfDictionary;
            if (dictionary != null)
            {
                PdfDictionary dictionaryCopy = new PdfDictionary(target);
                CopyEntries(dictionary, dictionaryCopy, target, copied);
                return dictionaryCopy;
            }
            PdfArray array = source as PdfArray;
            if (array != null)
            {
                PdfArray arrayCopy = new PdfArray(target);
                for (int i = 0; i < array.Count; i++)
                    arrayCopy.Add(Copy(array[i], target, copied));
                return arrayCopy;
            }
            PdfString text = source as PdfString;
            if (text != null)
            {
                PdfString textCopy = new PdfString((byte[])text.ValueAsBytes.Clone());
                textCopy.IsHexadecimal = text.IsHexadecimal;
                return textCopy;
            }
            // Names and numbers get new instances.
            if (source is PdfName)
                return new PdfName(((PdfName)source).Value);
            if (source is PdfIntegerNumber)
                return new PdfIntegerNumber(((PdfIntegerNumber)source).Value);
            if (source is PdfRealNumber)
                return new PdfRealNumber(((PdfRealNumber)source).Value);
            if (source is PdfBoolean)
                return new PdfBoolean(((PdfBoolean)source).Value);
            // Other types, such as PdfNull, are returned as the same object.
            return source;
        }

        /// <summary>
        /// Copies the direct objects of a value (dictionaries and arrays nested directly); indirect
        /// references are kept as they are.
        /// </summary>
        internal static PdfBasicObject CopyDirect(PdfBasicObject source, PdfDocument document)
        {
            PdfDictionary dictionary = source as PdfDictionary;
            // A stream is returned as the same object, not copied.
            if (dictionary != null && !(dictionary is PdfStream))
            {
                PdfDictionary result = new PdfDictionary(document);
                foreach (string key in dictionary.Keys)
                    result[key] = CopyDirect(dictionary[key], document);
                return result;
            }
            PdfArray array = source as PdfArray;
            if (array != null)
            {
                PdfArray result = new PdfArray(document);
                for (int i = 0; i < array.Count; i++)
                    result.Add(CopyDirect(array[i], document));
                return result;
            }
            return source;
        }

        static void CopyEntries(PdfDictionary source, PdfDictionary target, PdfDocument document, Dictionary<PdfIndirectObject, PdfIndirectReference> copied)
        {
            foreach (string key in source.Keys)
                target[key] = Copy(source[key], document, copied);
        }
    }
}
