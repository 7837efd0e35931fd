using System.Collections.Generic;

namespace App.Resources
{
    /// <summary>
    /// The state of JBIG2 encoding: the segments of the file, the number of the next segment and the number
    /// of the current symbol dictionary segment.
    /// </summary>
    internal sealed class Jbig2EncodingState
    {
        private List<Jbig2Segment> segments = new List<Jbig2Segment>();
        private int nextSegmentNumber;
        private int symbolDictionarySegmentNumber = -1;

        internal List<Jbig2Segment> GetSegments()
        {
            return segments;
        }

        internal void ClearSegments()
        {
            segments.Clear();
        }

        internal int GetSegmentIndex(Jbig2Segment segment)
        {
            return segments.IndexOf(segment);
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
    }
}
