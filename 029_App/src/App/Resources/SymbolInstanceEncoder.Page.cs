namespace App.Resources
{
    /// <summary>
    /// The instances of the symbols found on a page, in the form the page encoder adds them.
    /// </summary>
    internal partial class SymbolInstanceEncoder
    {
        // the strip size the page encoder asks for; the strips of this encoder are 8 pixels high
        int stripSize;

        internal void SetStripSize(int value)
        {
            stripSize = value;
        }

        internal void AddInstance(SymbolRef symbol, int x, int y)
        {
            AddSegment(symbol, x, y);
        }

        internal int GetInstanceCount()
        {
            return GetSegmentCount();
        }

        /// <summary>
        /// Orders the instances by strips of 8 rows and by place in the strip, and groups them into strips.
        /// </summary>
        internal void Encode(BinaryBitmap region)
        {
            segments.Sort(delegate (SymbolPlacement a, SymbolPlacement b)
            {
                int result = (a.GetY() >> 3).CompareTo(b.GetY() >> 3);
                return result != 0 ? result : a.GetX().CompareTo(b.GetX());
            });
            Build(region);
        }
    }
}
