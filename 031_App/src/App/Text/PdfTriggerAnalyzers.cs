using System;
using System.Collections.Generic;
using System.Drawing;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
    // The small analyzers and getters the PDF triggers are built from. Each one reads a PDF
    // object or tree node and answers one question of ISO 19005 (PDF/A). Keys they receive from
    // the callers are used as given; keys they spell out themselves are PDF format names.

    /// <summary>
    /// A predicate whose name is its type name.
    /// </summary>
    internal abstract class PdfPredicate<T> : PredicateAnalyzer<T>
    {
        protected PdfPredicate() : base(null) { }
        public override string Name { get { return GetType().Name; } }
    }

    /// <summary>
    /// A getter whose name is its type name; the value is missing when Get returns false.
    /// </summary>
    internal abstract class PdfGetter<T, TValue> : PropertyGetter<T, TValue>
    {
        protected PdfGetter() : base(null) { }
        public override string Name { get { return GetType().Name; } }
    }

    /// <summary>
    /// A getter that reads one entry of the dictionary of its target.
    /// </summary>
    internal abstract class EntryGetter<T, TValue> : PdfGetter<T, TValue>
    {
        protected readonly string key;
        protected EntryGetter(string key) { this.key = key; }
        protected abstract bool Convert(PdfBasicObject entry, out TValue value);
        public override bool TryGetPropertyValue(T target, out TValue value)
        {
            value = default(TValue);
            PdfBasicObject entry = PdfAnalyzers.GetEntry(target, key);
            return entry != null && Convert(entry, out value);
        }
    }

    // ---------------- generic entry analyzers and getters ----------------

    internal class HasEntryAnalyzer<T> : PdfPredicate<T>
    {
        string key;
        internal HasEntryAnalyzer(string key) { this.key = key; }
        protected override bool Analyze(T target) { return PdfAnalyzers.GetEntry(target, key) != null; }
    }

    internal class StreamHasEntryAnalyzer : HasEntryAnalyzer<PdfStream>
    {
        internal StreamHasEntryAnalyzer(string key) : base(key) { }
    }

    internal class DictionaryHasKeyAnalyzer : HasEntryAnalyzer<PdfDictionary>
    {
        internal DictionaryHasKeyAnalyzer(string key) : base(key) { }
    }

    internal class EntryTypeAnalyzer<T, TEntry> : PdfPredicate<T> where TEntry : PdfBasicObject
    {
        string key;
        internal EntryTypeAnalyzer(string key) { this.key = key; }
        protected override bool Analyze(T target) { return PdfAnalyzers.GetEntry(target, key) is TEntry; }
    }

    /// <summary>True when all keys of the dictionary are in the allowed set.</summary>
    internal class AllowedKeysAnalyzer : PdfPredicate<PdfDictionary>
    {
        string[] allowedKeys;
        internal AllowedKeysAnalyzer(string[] allowedKeys) { this.allowedKeys = allowedKeys; }
        protected override bool Analyze(PdfDictionary target)
        {
            foreach (string key in target.Keys)
                if (Array.IndexOf(allowedKeys, key) < 0)
                    return false;
            return true;
        }
    }

    internal class DictionaryEntryGetter<T> : EntryGetter<T, PdfDictionary>
    {
        internal DictionaryEntryGetter(string key) : base(key) { }
        protected override bool Convert(PdfBasicObject entry, out PdfDictionary value) { value = entry as PdfDictionary; return value != null; }
    }

    internal class DictionaryValueGetter<TValue> : EntryGetter<PdfDictionary, TValue> where TValue : PdfBasicObject
    {
        internal DictionaryValueGetter(string key) : base(key) { }
        protected override bool Convert(PdfBasicObject entry, out TValue value) { value = entry as TValue; return value != null; }
    }

    internal class NameEntryGetter<T> : EntryGetter<T, string>
    {
        internal NameEntryGetter(string key) : base(key) { }
        protected override bool Convert(PdfBasicObject entry, out string value) { value = entry is PdfName ? ((PdfName)entry).Value : null; return value != null; }
    }

    internal class DictionaryNameGetter : NameEntryGetter<PdfDictionary>
    {
        internal DictionaryNameGetter(string key) : base(key) { }
    }

    internal class NumberEntryGetter<T> : EntryGetter<T, float>
    {
        internal NumberEntryGetter(string key) : base(key) { }
        protected override bool Convert(PdfBasicObject entry, out float value) { value = entry is PdfNumber ? ((PdfNumber)entry).ValueAsFloat : 0; return entry is PdfNumber; }
    }

    internal class IntegerEntryGetter<T> : EntryGetter<T, int>
    {
        internal IntegerEntryGetter(string key) : base(key) { }
        protected override bool Convert(PdfBasicObject entry, out int value) { value = entry is PdfNumber ? ((PdfNumber)entry).ValueAsInt : 0; return entry is PdfNumber; }
    }

    internal class DictionaryIntegerGetter : IntegerEntryGetter<PdfDictionary>
    {
        internal DictionaryIntegerGetter(string key) : base(key) { }
    }

    internal class BooleanEntryGetter<T> : EntryGetter<T, bool>
    {
        internal BooleanEntryGetter(string key) : base(key) { }
        protected override bool Convert(PdfBasicObject entry, out bool value) { value = entry is PdfBoolean && ((PdfBoolean)entry).Value; return entry is PdfBoolean; }
    }

    internal class RectangleWidthGetter<T> : EntryGetter<T, float>
    {
        internal RectangleWidthGetter(string key) : base(key) { }
        protected override bool Convert(PdfBasicObject entry, out float value) { value = entry is PdfArray ? Math.Abs(((PdfArray)entry).ToRectangle().Width) : 0; return entry is PdfArray; }
    }

    internal class RectangleHeightGetter<T> : EntryGetter<T, float>
    {
        internal RectangleHeightGetter(string key) : base(key) { }
        protected override bool Convert(PdfBasicObject entry, out float value) { value = entry is PdfArray ? Math.Abs(((PdfArray)entry).ToRectangle().Height) : 0; return entry is PdfArray; }
    }

    /// <summary>Returns the dictionary of the target as TValue.</summary>
    internal class DictionaryGetter<T, TValue> : PdfGetter<T, TValue> where TValue : PdfDictionary
    {
        public override bool TryGetPropertyValue(T target, out TValue value) { value = PdfAnalyzers.GetDictionary(target) as TValue; return value != null; }
    }

    /// <summary>Casts a basic object (references followed) to TValue.</summary>
    internal class BasicObjectCast<TValue> : PdfGetter<PdfBasicObject, TValue> where TValue : PdfBasicObject
    {
        public override bool TryGetPropertyValue(PdfBasicObject target, out TValue value) { value = PdfBasicObject.Extract(target) as TValue; return value != null; }
    }

    internal class BasicObjectTypeGetter : PdfGetter<PdfBasicObject, PdfBasicObjectType>
    {
        public override bool TryGetPropertyValue(PdfBasicObject target, out PdfBasicObjectType value) { value = PdfBasicObject.Extract(target).ObjectType; return true; }
    }

    internal class NameValueGetter : PdfGetter<PdfName, string>
    {
        public override bool TryGetPropertyValue(PdfName target, out string value) { value = target.Value; return true; }
    }

    /// <summary>The stream is compressed with the specified filter (among its filters).</summary>
    internal class CompressionAnalyzer<T> : PdfPredicate<T>
    {
        string filterName;
        internal CompressionAnalyzer(PdfCompression compression) { filterName = PdfAnalyzers.GetFilterName(compression); }
        protected override bool Analyze(T target) { return Array.IndexOf(PdfAnalyzers.GetFilterNames(PdfAnalyzers.GetDictionary(target)), filterName) >= 0; }
    }

    internal class StreamFilterAnalyzer : CompressionAnalyzer<PdfStream>
    {
        internal StreamFilterAnalyzer(PdfCompression compression) : base(compression) { }
    }

    /// <summary>The stream uses a filter that is not in the PDF/A-2 list (ISO 19005-2, 6.1.7.2).</summary>
    internal class StreamFilterNameAnalyzer : PdfPredicate<PdfStream>
    {
        static readonly string[] allowedFilters = { "ASCIIHexDecode", "ASCII85Decode", "FlateDecode", "RunLengthDecode", "CCITTFaxDecode", "JBIG2Decode", "DCTDecode", "JPXDecode", "Crypt" };
        internal StreamFilterNameAnalyzer(string filterName) { }
        protected override bool Analyze(PdfStream target)
        {
            foreach (string name in PdfAnalyzers.GetFilterNames(target))
                if (Array.IndexOf(allowedFilters, name) < 0)
                    return true;
            return false;
        }
    }

    /// <summary>The metadata stream has a Filter entry (ISO 19005-1, 6.7.2).</summary>
    internal class FilteredResourceAnalyzer<T> : PdfPredicate<T>
    {
        protected override bool Analyze(T target) { return PdfAnalyzers.GetFilterNames(PdfAnalyzers.GetDictionary(target)).Length > 0; }
    }

    /// <summary>The Length entry of the stream is not the number of its encoded bytes.</summary>
    internal class StreamLengthAnalyzer : PdfPredicate<PdfStream>
    {
        protected override bool Analyze(PdfStream target)
        {
            PdfNumber length = PdfBasicObject.Extract(target.Get("Length")) as PdfNumber;
            return length == null || (target.EncodedData != null && length.ValueAsInt != target.EncodedData.Length);
        }
    }

    // ---------------- basic objects ----------------

    /// <summary>True when the hexadecimal string is well formed (ISO 19005-1, 6.1.6).</summary>
    internal class PdfStringHexAnalyzer : PdfPredicate<PdfString>
    {
        protected override bool Analyze(PdfString target) { return !target.IsHexadecimal || target.ValueAsBytes != null; }
    }

    internal class StringLengthGetter : PdfGetter<PdfString, int>
    {
        public override bool TryGetPropertyValue(PdfString target, out int value) { value = target.ValueAsBytes == null ? 0 : target.ValueAsBytes.Length; return true; }
    }

    internal class NameLengthGetter : PdfGetter<PdfName, int>
    {
        public override bool TryGetPropertyValue(PdfName target, out int value) { value = System.Text.Encoding.UTF8.GetByteCount(target.Value ?? string.Empty); return true; }
    }

    /// <summary>True when the name is a valid UTF-8 sequence (ISO 19005-2, 6.1.8).</summary>
    internal class NameCharacterAnalyzer : PdfPredicate<PdfName>
    {
        internal NameCharacterAnalyzer(string encodingName) { }
        static readonly System.Text.Encoding strictUtf8 = new System.Text.UTF8Encoding(false, true);
        protected override bool Analyze(PdfName target)
        {
            // the name holds its bytes as characters 0-255
            byte[] bytes = new byte[target.Value == null ? 0 : target.Value.Length];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = (byte)target.Value[i];
            try { strictUtf8.GetString(bytes); return true; }
            catch (ArgumentException) { return false; }
        }
    }

    internal class IntegerValueGetter : PdfGetter<PdfIntegerNumber, long>
    {
        public override bool TryGetPropertyValue(PdfIntegerNumber target, out long value) { value = target.LongValue; return true; }
    }

    internal class RealValueGetter : PdfGetter<PdfRealNumber, double>
    {
        public override bool TryGetPropertyValue(PdfRealNumber target, out double value) { value = target.Value; return true; }
    }

    internal class ArrayLengthGetter : PdfGetter<PdfArray, int>
    {
        public override bool TryGetPropertyValue(PdfArray target, out int value) { value = target.Count; return true; }
    }

    internal class DictionaryEntryCountGetter : PdfGetter<PdfDictionary, int>
    {
        public override bool TryGetPropertyValue(PdfDictionary target, out int value) { value = target.Count; return true; }
    }

    // ---------------- annotations ----------------

    internal class AnnotationTypeGetter : PdfGetter<PdfAnnotation, PdfAnnotationType>
    {
        public override bool TryGetPropertyValue(PdfAnnotation target, out PdfAnnotationType value)
        {
            string subtype = target.GetDictionary().GetName("Subtype");
            if (subtype == "3D") subtype = "ThreeD";
            return Enum.TryParse(subtype, out value) && Enum.IsDefined(typeof(PdfAnnotationType), value);
        }
    }

    internal class AnnotationAppearancesGetter : PdfGetter<PdfAnnotation, PdfAnnotationAppearances>
    {
        public override bool TryGetPropertyValue(PdfAnnotation target, out PdfAnnotationAppearances value) { value = target.Appearances; return value != null; }
    }

    /// <summary>The flag is set in the F entry of the annotation.</summary>
    internal class AnnotationFlagAnalyzer : PdfPredicate<PdfAnnotation>
    {
        PdfAnnotationFlags flag;
        internal AnnotationFlagAnalyzer(PdfAnnotationFlags flag) { this.flag = flag; }
        protected override bool Analyze(PdfAnnotation target) { return (PdfAnalyzers.GetInt(target.GetDictionary(), "F") & (int)flag) != 0; }
    }

    /// <summary>The annotation uses transparency: a CA or ca entry other than 1, or a blend mode other than Normal (ISO 19005-1, 6.4).</summary>
    internal class AnnotationAnalyzer : PdfPredicate<PdfAnnotation>
    {
        protected override bool Analyze(PdfAnnotation target)
        {
            PdfDictionary dictionary = target.GetDictionary();
            string blendMode = dictionary.GetName("BM");
            return dictionary.GetFloat("CA", 1) != 1 || dictionary.GetFloat("ca", 1) != 1 || (blendMode != null && blendMode != "Normal" && blendMode != "Compatible");
        }
    }

    /// <summary>The N entry of the appearance dictionary is a stream (or a dictionary of streams for widgets with states).</summary>
    internal class AppearanceStateAnalyzer : PdfPredicate<PdfAnnotation>
    {
        protected override bool Analyze(PdfAnnotation target)
        {
            PdfDictionary appearances = PdfAnalyzers.GetEntry(target, "AP") as PdfDictionary;
            if (appearances == null)
                return true;
            PdfBasicObject normal = PdfBasicObject.Extract(appearances.Get("N"));
            return normal == null || normal is PdfStream || target.GetDictionary().GetName("FT") == "Btn" || PdfAnalyzers.GetEntry(target, "AS") != null;
        }
    }

    /// <summary>A button field's N entry is a dictionary of appearance streams (ISO 19005-2, 6.3.3).</summary>
    internal class AppearanceSubdictionaryAnalyzer : PdfPredicate<PdfAnnotation>
    {
        protected override bool Analyze(PdfAnnotation target)
        {
            PdfDictionary appearances = PdfAnalyzers.GetEntry(target, "AP") as PdfDictionary;
            if (appearances == null)
                return true;
            PdfBasicObject normal = PdfBasicObject.Extract(appearances.Get("N"));
            if (normal is PdfStream || normal == null)
                return true;
            PdfDictionary states = normal as PdfDictionary;
            if (states == null)
                return false;
            foreach (string state in states.Keys)
                if (!(PdfBasicObject.Extract(states.Get(state)) is PdfStream))
                    return false;
            return true;
        }
    }

    /// <summary>The appearance dictionary holds R or D appearances (ISO 19005-1, 6.5.3).</summary>
    internal class AnnotationStatesAnalyzer : PdfPredicate<PdfAnnotation>
    {
        protected override bool Analyze(PdfAnnotation target)
        {
            PdfDictionary appearances = PdfAnalyzers.GetEntry(target, "AP") as PdfDictionary;
            return appearances != null && (appearances.ContainsKey("R") || appearances.ContainsKey("D"));
        }
    }

    // ---------------- pages ----------------

    /// <summary>The page has a transparency group but the document has no PDF/A output intent (ISO 19005-2, 6.2.10).</summary>
    internal class PageTransparencyAnalyzer : PdfPredicate<PdfPage>
    {
        protected override bool Analyze(PdfPage target)
        {
            PdfDictionary group = PdfAnalyzers.GetEntry(target, "Group") as PdfDictionary;
            return group != null && group.GetName("S") == "Transparency" && PdfAnalyzers.GetPdfAOutputIntent(target.Document.Catalog) == null;
        }
    }
}
