namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// A range of grid rectangles, from a left-top index to a right-bottom index.
    /// </summary>
    internal struct TileRange
    {
        int _start;
        int _end;

        internal TileRange(int index)
            : this(index, index)
        {
        }

        internal TileRange(int start, int end)
        {
            _start = start;
            _end = end;
        }

        internal int GetStart()
        {
            return _start;
        }

        internal int GetEnd()
        {
            return _end;
        }

        internal bool IsSingle()
        {
            return _start == _end;
        }
    }
}
