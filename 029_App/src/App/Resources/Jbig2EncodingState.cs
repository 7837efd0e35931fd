using System.Collections.Generic;

using Vintasoft.Imaging.Codecs.Jbig2;

namespace App.Resources
{
    /// <summary>
    /// The state of JBIG2 encoding: the segments of the file, the number of the next segment and the number
    /// of the current symbol dictionary segment. It also decodes the segments of the pages.
    /// </summary>
    internal sealed class Jbig2EncodingState
    {
        private List<Jbig2Segment> segments = new List<Jbig2Segment>();
        private List<Jbig2Segment> currentSegments;
        private List<Jbig2Segment> reloadedSegments;
        private int nextSegmentNumber;
        private int symbolDictionarySegmentNumber = -1;
        private SymbolDictionary symbolDictionary;
        private PhaseCode encodingMode;
        private Dictionary<string, string> comments;
        private bool updateGlobalSegments;

        internal List<Jbig2Segment> GetSegments()
        {
            return segments;
        }

        internal void SetSegments(List<Jbig2Segment> value)
        {
            segments = value;
        }

        /// <summary>
        /// Gets the segments the pages are decoded from.
        /// </summary>
        internal List<Jbig2Segment> GetCurrentSegments()
        {
            return currentSegments;
        }

        internal void SetCurrentSegments(List<Jbig2Segment> value)
        {
            currentSegments = value;
        }

        internal List<Jbig2Segment> GetReloadedSegments()
        {
            return reloadedSegments;
        }

        internal void SetReloadedSegments(List<Jbig2Segment> value)
        {
            reloadedSegments = value;
        }

        internal void ClearSegments()
        {
            segments.Clear();
        }

        internal int GetSegmentIndex(Jbig2Segment segment)
        {
            return segments.IndexOf(segment);
        }

        /// <summary>
        /// Returns the index of the segment with the specified number, or -1.
        /// </summary>
        internal int GetSegmentIndex(int segmentNumber)
        {
            for (int i = 0; i < segments.Count; i++)
            {
                if (segments[i].GetHeader().GetSegmentNumber() == segmentNumber)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns the index, among the segments the pages are decoded from, of the segment with the specified number, or -1.
        /// </summary>
        internal int GetPageSegmentIndex(int segmentNumber)
        {
            for (int i = 0; i < currentSegments.Count; i++)
            {
                if (currentSegments[i].GetHeader().GetSegmentNumber() == segmentNumber)
                    return i;
            }
            return -1;
        }

        internal int GetNextSegmentNumber()
        {
            return nextSegmentNumber;
        }

        internal void SetNextSegmentNumber(int value)
        {
            nextSegmentNumber = value;
        }

        internal int GetSymbolDictionarySegmentNumber()
        {
            return symbolDictionarySegmentNumber;
        }

        internal void SetSymbolDictionarySegmentNumber(int value)
        {
            symbolDictionarySegmentNumber = value;
        }

        internal SymbolDictionary GetSymbolDictionary()
        {
            return symbolDictionary;
        }

        internal void SetSymbolDictionary(SymbolDictionary value)
        {
            symbolDictionary = value;
        }

        internal void SetEncodingMode(PhaseCode value)
        {
            encodingMode = value;
        }

        internal void SetComments(Dictionary<string, string> value)
        {
            comments = value;
        }

        internal bool GetUpdateGlobalSegments()
        {
            return updateGlobalSegments;
        }

        internal void SetUpdateGlobalSegments(bool value)
        {
            updateGlobalSegments = value;
        }

        /// <summary>
        /// Starts a new page: the pages are decoded from the segments being encoded.
        /// </summary>
        internal void CreateNewPage()
        {
            currentSegments = segments;
        }

        /// <summary>
        /// Drops the segments that belong to no page and that no other segment refers to.
        /// </summary>
        internal void Pack()
        {
            bool removed = true;
            while (removed)
            {
                removed = false;
                HashSet<int> referred = new HashSet<int>();
                foreach (Jbig2Segment segment in segments)
                    referred.UnionWith(segment.GetHeader().GetReferredSegments());
                for (int i = segments.Count - 1; i >= 0; i--)
                {
                    SegmentHeader header = segments[i].GetHeader();
                    if (header.GetPageAssociation() == 0 && !referred.Contains(header.GetSegmentNumber()))
                    {
                        segments.RemoveAt(i);
                        removed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the data length in each segment header match the data the segment writes.
        /// </summary>
        internal void UpdateDataLengths()
        {
            foreach (Jbig2Segment segment in segments)
                segment.GetHeader().SetDataLength(segment.GetDataLength());
        }

        /// <summary>
        /// Decodes the specified segment into the image of the specified page.
        /// </summary>
        internal void GetSegment(Jbig2Segment segment, Jbig2Page page)
        {
            GenericRegionSegment genericRegion = segment as GenericRegionSegment;
            if (genericRegion != null)
            {
                BinaryBitmap region = genericRegion.Decode();
                RecordTag type = segment.GetHeader().GetSegmentType();
                if (type == RecordTag.ImmediateGenericRegion || type == RecordTag.ImmediateLosslessGenericRegion)
                    page.PageImage.Compose(region, genericRegion.GetX(), genericRegion.GetY(), genericRegion.GetCombinationOperator());
                return;
            }
            TextRegionSegment textRegion = segment as TextRegionSegment;
            if (textRegion != null)
            {
                BinaryBitmap region = textRegion.Decode(this);
                if (segment.GetHeader().GetSegmentType() != RecordTag.IntermediateTextRegion)
                    page.PageImage.Compose(region, textRegion.GetX(), textRegion.GetY(), textRegion.GetCombinationOperator());
                return;
            }
            HalftoneRegionSegment halftoneRegion = segment as HalftoneRegionSegment;
            if (halftoneRegion != null)
            {
                BinaryBitmap region = halftoneRegion.Decode(this);
                if (segment.GetHeader().GetSegmentType() != RecordTag.IntermediateHalftoneRegion)
                    page.PageImage.Compose(region, halftoneRegion.GetX(), halftoneRegion.GetY(), halftoneRegion.GetCombinationOperator());
                return;
            }
            RefinementRegionSegment refinementRegion = segment as RefinementRegionSegment;
            if (refinementRegion != null)
            {
                // the reference is the region of the segment referred to or, if none, the part of the page the region covers
                BinaryBitmap reference = null;
                foreach (int number in segment.GetHeader().GetReferredSegments())
                {
                    int index = GetPageSegmentIndex(number);
                    if (index >= 0 && currentSegments[index] is RegionSegment)
                        reference = ((RegionSegment)currentSegments[index]).GetRegion();
                }
                if (reference == null)
                    reference = page.PageImage.GetRegion(refinementRegion.GetX(), refinementRegion.GetY(), refinementRegion.GetWidth(), refinementRegion.GetHeight());
                BinaryBitmap region = refinementRegion.Decode(reference);
                if (segment.GetHeader().GetSegmentType() != RecordTag.IntermediateGenericRefinementRegion)
                    page.PageImage.Compose(region, refinementRegion.GetX(), refinementRegion.GetY(), refinementRegion.GetCombinationOperator());
                return;
            }
            SymbolDictionarySegment symbolDictionary = segment as SymbolDictionarySegment;
            if (symbolDictionary != null)
                symbolDictionary.GetExportedSymbols(this);
        }

        /// <summary>
        /// Returns the tables of the code table segments the specified segment refers to, in order.
        /// </summary>
        internal List<HuffmanTable> GetReferredTables(Jbig2Segment segment)
        {
            List<HuffmanTable> tables = new List<HuffmanTable>();
            foreach (int number in segment.GetHeader().GetReferredSegments())
            {
                int index = GetPageSegmentIndex(number);
                CodeTableSegment table = index < 0 ? null : currentSegments[index] as CodeTableSegment;
                if (table != null)
                    tables.Add(table.GetHuffmanTable());
            }
            return tables;
        }

        /// <summary>
        /// Returns the symbols exported by the symbol dictionaries the specified segment refers to, in order.
        /// </summary>
        internal List<BinaryBitmap> GetReferredSymbols(Jbig2Segment segment)
        {
            List<BinaryBitmap> symbols = new List<BinaryBitmap>();
            foreach (int number in segment.GetHeader().GetReferredSegments())
            {
                int index = GetPageSegmentIndex(number);
                SymbolDictionarySegment dictionary = index < 0 ? null : currentSegments[index] as SymbolDictionarySegment;
                if (dictionary != null)
                    symbols.AddRange(dictionary.GetExportedSymbols(this));
            }
            return symbols;
        }
    }
}
